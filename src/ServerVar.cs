using System;

/// <summary>
/// Marks a static field as a setting of the server's console.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ServerVar : Attribute
{
    public string Help;
}
