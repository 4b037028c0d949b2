/*
 * A distinct exception type that callers can catch separately, carrying only what the base
 * Exception holds, with the usual four constructors.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class NoLoggedInUserException : Exception
{
    public NoLoggedInUserException()
    {
    }

    public NoLoggedInUserException(string message) : base(message)
    {
    }

    public NoLoggedInUserException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Runtime serialization uses this to rebuild the exception from stored data.
    /// </summary>
    protected NoLoggedInUserException(SerializationInfo info,
        StreamingContext context) : base(info, context)
    {
    }
}
