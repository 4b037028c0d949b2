/*
 * A distinct exception type with the standard constructor set; it adds no data beyond the base
 * Exception.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class ServerException : Exception
{
    public ServerException()
    {
    }

    public ServerException(string message) : base(message)
    {
    }

    public ServerException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Runtime serialization uses this to rebuild the exception.
    /// </summary>
    protected ServerException(SerializationInfo info,
        StreamingContext context) : base(info, context)
    {
    }
}
