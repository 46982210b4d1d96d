/*
 * Converts objects to and from binary form, either as byte arrays or through streams. The generic
 * deserializer takes an optional SerializationBinder that defaults to null.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Core.Framework.Extension.Serialization
{
    public interface IBinarySerializer
    {
        byte[] Serialize(object content);

        T Deserialize<T>(byte[] serializedContent, SerializationBinder serializationBinder = null);

        void Serialize(Stream stream, object content);

        object Deserialize(Stream stream);
    }
}
