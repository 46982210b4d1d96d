/*
 * Exported as a single instance, this returns a MemoryStream's backing array itself; the array can
 * be longer than the stream's Length, so callers should read only Length bytes.
 */
namespace Core.Framework.Extension.Implementation.FileManagement
{
    using Core.Autofac.Extension;
    using Core.Framework.Extension.FileManagement;
    using System;
    using System.IO;

    [ExportAttribute(InstanceKind.Singleton, new Type[] { typeof(IMemoryStreamService) })]
    public class MemoryStreamService : IMemoryStreamService
    {
        public byte[] GetBuffer(MemoryStream memoryStream) =>  memoryStream.GetBuffer();
    }
}
