using System;

/// <summary>
/// A reference to a prefab by its resource path. It is invalid while it names none.
/// </summary>
[Serializable]
public class GameObjectRef
{
    public string resourcePath;

    public bool isValid => !string.IsNullOrEmpty(resourcePath);
}
