/*
 * Checks that Pointer copies a struct into unmanaged memory and reads it back: the first four
 * bytes hold X, and the whole struct returns intact.
 */
using System.Runtime.InteropServices;
using Core.Framework.Extension.Marshalling;

namespace Core.Framework.Extension.Tests;

public sealed class F32PointerTests
{
    /// <summary>
    /// Sequential layout puts X at offset 0, which is why ReadInt32 at the pointer itself reads 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct Point
    {
        public int X;
        public double Y;
    }

    [Fact]
    public void PointerMarshalsAStructToUnmanagedMemoryAndBack()
    {
        using var pointer = Pointer.FromStruct(new Point { X = 3, Y = 4.5 });

        Assert.NotEqual(IntPtr.Zero, pointer.Value);
        Assert.Equal(3, Marshal.ReadInt32(pointer.Value));
        var back = pointer.AsStruct<Point>();
        // Y reads back as 4.5, so the padding between X and Y matches on both sides.
        Assert.Equal((3, 4.5), (back.X, back.Y));
    }
}
