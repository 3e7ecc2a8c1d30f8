using System.Collections.Generic;

/// <summary>
/// Gives each string its own number, the same one every time. 0 is never given out.
/// </summary>
public static class StringPool
{
    private static Dictionary<string, uint> numbers = new Dictionary<string, uint>();

    public static uint Get(string str)
    {
        if (!numbers.TryGetValue(str, out var number))
        {
            number = (uint)numbers.Count + 1;
            numbers.Add(str, number);
        }
        return number;
    }
}
