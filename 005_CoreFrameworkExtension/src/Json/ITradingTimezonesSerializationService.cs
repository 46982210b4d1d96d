/*
 * Declares reading an object of a caller-chosen type from a stream.
 */
using System.IO;

namespace Core.Framework.Extension.Json
{
    public interface ITradingTimezonesSerializationService
    {
        T Deserialize<T>(Stream stream);
    }
}
