/*
 * Holds a colour as four byte channels, built only through the factory methods because the
 * constructor is private.
 */
namespace Core.Domain.Primitives;

/// <summary>
/// An ARGB colour, one byte a channel.
/// </summary>
public readonly struct Color
{
    private Color(byte a, byte r, byte g, byte b)
    {
        A = a;
        R = r;
        G = g;
        B = b;
    }

    public byte A { get; }

    public byte R { get; }

    public byte G { get; }

    public byte B { get; }

    public static Color FromArgb(byte a, byte r, byte g, byte b) => new(a, r, g, b);

    /// <summary>
    /// Alpha is set to 255, so the colour is fully opaque.
    /// </summary>
    public static Color FromRgb(byte r, byte g, byte b) => new(byte.MaxValue, r, g, b);
}
