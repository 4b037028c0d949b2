/*
 * Implements the serializer interface with Newtonsoft JSON, writing indented text; DeepCopy
 * round-trips an object through that text, so only what the JSON serializer writes survives the
 * copy.
 */
using Newtonsoft.Json;

public class JsonSerializer<T> : ISerializer<T> where T : class
{
    public string Ext
    {
        get { return ".json"; }
    }

    public string SerializeToString(T objectToSerialize)
    {
        return JsonConvert.SerializeObject(objectToSerialize,
            Formatting.Indented);
    }

    public T DeserializeFromString(string objectData)
    {
        return JsonConvert.DeserializeObject<T>(objectData);
    }

    public T DeepCopy(T objectToCopy)
    {
        return DeserializeFromString(SerializeToString(objectToCopy));
    }
}
