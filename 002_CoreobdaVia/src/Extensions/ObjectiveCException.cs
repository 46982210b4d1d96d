using System;

namespace Core.obdaVia.Extensions;

/// <summary>
/// Represents an Objective-C exception that was caught and transformed into a C# exception. The Name property is the name of the exception provided by the underlying platform.
/// </summary>
public class ObjectiveCException : Exception
{
    /// <summary>
    /// These fields stay null after the serialization constructor runs. The properties then fall
    /// back to an empty name, the base message and no stack trace.
    /// </summary>
    private readonly string? _message;
    private readonly string? _stackTrace;
    private readonly string? _name;

    /// <summary>
    /// Creates a new instance of the type.
    /// </summary>
    /// <param name="name">Name of the exception provided by the underlying platform.</param>
    /// <param name="message">A string representation of the exception.</param>
    /// <param name="stackTrace">An optional string representation of the stack trace.</param>
    public ObjectiveCException(string name, string? message, string? stackTrace)
    {
        _name = name;
        _message = message;
        // StackTrace returns only this native trace, even after the exception is thrown in .NET.
        _stackTrace = stackTrace;
    }

    #pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    // Constructor for implementing ISerializable
    protected ObjectiveCException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
    #pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    
    /// <summary>
    /// Represents the name of the exception. It should be exactly the underlying Objective-C/Swift exception name.
    /// </summary>
    public string Name => _name ?? string.Empty;

    /// <summary>
    /// A string message about the exception.
    /// </summary>
    public override string Message => _message ?? base.Message;

    /// <summary>
    /// The stack taken from the objective-c native exception.
    /// </summary>
    public override string? StackTrace => _stackTrace;

    /// <summary>
    /// Creates a string representation of the object.
    /// </summary>
    /// <returns>The exception message and the stack trace.</returns>
    public override string ToString()
    {
        // Null parts concatenate as empty strings, so the result is never null. Unlike the base
        // ToString, it includes no type name or inner exception.
        return _message + Environment.NewLine + _stackTrace;
    }
}
