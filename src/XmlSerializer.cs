/*
 * Implements the serializer interface with System.Xml.Serialization, writing through a
 * StringWriter and reading through a StringReader. DeepCopy round-trips an object through that XML
 * text. A new XmlSerializer is built on every call, and the static overload takes any runtime
 * type, while the generic one casts the result to T.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class XmlSerializer<T> : ISerializer<T> where T : class
{
    public string Ext
    {
        get { return ".xml"; }
    }

    public string SerializeToString(T objectToSerialize)
    {
        using (var stringWriter = new StringWriter())
        {
            ToXml(objectToSerialize, stringWriter);
            return stringWriter.ToString();
        }
    }

    public T DeserializeFromString(string objectData)
    {
        return (T) DeserializeFromString(objectData, typeof (T));
    }

    public static object DeserializeFromString(string objectData, Type type)
    {
        // This is the non-generic System.Xml.Serialization.XmlSerializer; its arity keeps it apart
        // from this generic class.
        var serializer = new XmlSerializer(type);
        object result;
        using (TextReader reader = new StringReader(objectData))
        {
            result = serializer.Deserialize(reader);
        }

        return result;
    }

    private void ToXml(T objectToSerialize, Stream stream)
    {
        new XmlSerializer(typeof (T)).Serialize(stream, objectToSerialize);
    }

    private void ToXml(T objectToSerialize, StringWriter writer)
    {
        new XmlSerializer(typeof (T)).Serialize(writer, objectToSerialize);
    }

    public T DeepCopy(T objectToCopy)
    {
        return DeserializeFromString(SerializeToString(objectToCopy));
    }
}
