/*
 * Produces a display string for an enum value. GetDescription finds the enum field matching the
 * value's name and returns the text of its EnumDescriptionAttribute. When the field or the
 * attribute is absent, it returns the name itself.
 */
using System;

//自定义Description属性
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class EnumDescriptionAttribute : Attribute
{
    private string description;
    public EnumDescriptionAttribute(string description)
    {
        this.description = description;
    }

    public string Description
    {
        get
        {
            return this.description;
        }
    }
}

public static class EnumHelper {

    public static string GetDescription(Enum value)
    {
        if (value == null)
        {
            throw new ArgumentException("value");
        }
        // The result starts as the ToString name. For a combined flags value or a number with no
        // named member, the name matches no field, GetField returns null, and this name is
        // returned unchanged.
        string description = value.ToString();
        System.Reflection.FieldInfo fieldInfo = value.GetType().GetField(description);
        //获取描述属性
        EnumDescriptionAttribute[] attributes = fieldInfo == null ? null : (EnumDescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
        // AllowMultiple is false, so a field carries at most one attribute, and index zero is that
        // attribute.
        if (attributes != null && attributes.Length > 0)
        {
            description = attributes[0].Description;
        }
        return description;
    }
}
