/*
 * Exception for API-level failures, with the standard constructors; the parameterless one uses an
 * empty message and the protected one restores serialized instances.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class ApiException : Exception
{
    public ApiException() : base( string.Empty ) { }

    public ApiException( string message ) : base( message ) { }

    public ApiException( string message, Exception inner ) : base( message, inner ) { }

    protected ApiException( 
        SerializationInfo info, 
        StreamingContext context ) 
        : base ( info, context ) { }
}
