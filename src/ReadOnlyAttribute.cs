using System;

/// <summary>
/// Marks a field as shown but not editable in the editor.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
}
