using System.Buffers;
using System.Text;

namespace Core.Framework.Extension.Sockets;

public readonly record struct NetworkBuffer(IMemoryOwner<byte> Bytes, int Length) : IDisposable
{
    /// <summary>
    /// Only the first Length bytes are valid; a pooled buffer may be longer. A default instance is empty.
    /// </summary>
    public ReadOnlySpan<byte> Span => Bytes is null ? default : Bytes.Memory.Span[..Length];
    
    /// <summary>
    /// Disposing a default instance does nothing, since Bytes is null.
    /// </summary>
    public void Dispose() => Bytes?.Dispose();

    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Bytes = ");
        builder.Append(Bytes);
        builder.Append(", Length = ");
        builder.Append(Length.ToString());
        builder.Append(", Span = ");
        // For a span of bytes this prints the type and length, not the contents.
        builder.Append(Span.ToString());
        
        return true;
    }
}
