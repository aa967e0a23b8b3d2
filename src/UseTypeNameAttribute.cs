using System;

/// <summary>
/// Marks a field that the UI script generator fills from the child object named after the field's type
/// (Popup_MessageBox's title, comment and buttons); the field keeps whatever the prefab sets.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UseTypeNameAttribute : Attribute
{
}
