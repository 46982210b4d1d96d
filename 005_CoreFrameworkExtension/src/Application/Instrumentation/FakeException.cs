using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Core.Framework.Extension.Application.Instrumentation;

[SuppressMessage("Usage", "CA1032:Implement standard exception constructors",
    Justification = "It does, just read the code")]
[Serializable]
// ReSharper disable once UnusedType.Global
public class FakeException : Exception
{
    /// <summary>
    /// The message embeds magicWord as given; a null value leaves an empty pair of quotes.
    /// </summary>
    public FakeException(string magicWord) : base(
        "This is a fake exception, that was thrown when user put the \"" + magicWord + "\"")
    {
       
    }

    #region Serializable

    // Constructor should be protected for unsealed classes, private for sealed classes.
    protected FakeException(SerializationInfo info, StreamingContext context)
        : base(info.GetString("Message"))
    {
    }

    #endregion
}
