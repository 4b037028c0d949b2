/// <summary>
/// Contract for a serializer of T: a text round trip, a file extension and deep copies.
/// </summary>
public interface ISerializer<T>
{
    string Ext { get; }

    string SerializeToString(T objectToSerialize);

    T DeserializeFromString(string objectData);

    T DeepCopy(T objectToCopy);
}
