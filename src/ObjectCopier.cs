using Newtonsoft.Json;

public static class ObjectCopier
{
    /// <summary>
    /// A deep copy made by a JSON round trip, so only serialized state (public fields and
    /// properties) is copied; null gives null.
    /// </summary>
    public static T Clone<T>(this T source)
    {
        if (source == null)
        {
            return default;
        }

        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }
}
