/*
 * Contract for one upload parameter: a key plus content written to a stream.
 */
using System.IO;

namespace Core.obdaVia.Contracts.Internal
{
    public interface IObdaViaUploadParameter
    {
        string Key { get; }
        void Write(Stream stream);
    }
}
