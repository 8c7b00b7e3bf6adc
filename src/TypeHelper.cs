using System;

public static class TypeHelper
{
    /// <summary>
    /// The member of T named by the text (any case) or by its number; default(T), the enum's
    /// first member, for an empty or unknown text.
    /// </summary>
    public static T GetEnum<T>(string value) where T : struct
    {
        T result;
        return Enum.TryParse(value, true, out result) ? result : default(T);
    }

    public static T GetEnum<T>(this int value) where T : struct
    {
        return (T)Enum.ToObject(typeof(T), value);
    }
}
