using System.Reflection;

public static class TestUtil
{
    /// <summary>
    /// Sets a serialized field (private ones included) as Unity's serializer does before Awake.
    /// </summary>
    public static T Set<T>(this T target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
