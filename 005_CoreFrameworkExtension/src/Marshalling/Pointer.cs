/*
 * Owns a block of unmanaged COM task memory sized for a struct; Dispose frees it. FromStruct with
 * a value copies that value in. FromStruct with no argument only allocates, with contents not set,
 * for native code to fill. AsStruct reads the current contents back as a managed copy. Value must
 * not be used after Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace Core.Framework.Extension.Marshalling
{
    public class Pointer : IDisposable
    {
        private Pointer(IntPtr ptr)
        {
            Value = ptr;
        }

        public IntPtr Value { get; }

        public void Dispose()
        {
            Marshal.FreeCoTaskMem(Value);
        }

        public TStruct AsStruct<TStruct>() where TStruct : struct
        {
            return (TStruct) Marshal.PtrToStructure(Value, typeof(TStruct));
        }

        public static Pointer FromStruct<TStruct>(TStruct val) where TStruct : struct
        {
            var ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TStruct)));
            // fDeleteOld is false because the new block holds no earlier structure to release.
            Marshal.StructureToPtr(val, ptr, false);
            return new Pointer(ptr);
        }

        public static Pointer FromStruct<TStruct>() where TStruct : struct
        {
            var ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(TStruct)));
            return new Pointer(ptr);
        }
    }
}
