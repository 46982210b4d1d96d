/*
 * Serializes object graphs with BinaryFormatter, either to byte arrays or straight to streams. It
 * is reachable through the static Instance as well as through Export registration. Each call
 * creates its own formatter, so calls share no formatter state. Only the byte-array deserialize
 * path accepts a custom SerializationBinder.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Serialization
{
    [Export(typeof(IBinarySerializer))]
    public class BinarySerializer : IBinarySerializer
    {
        public static readonly BinarySerializer Instance = new BinarySerializer();

        /// <summary>
        ///     Serializes an object into a byte array
        /// </summary>
        public byte[] Serialize(object content)
        {
            // Only this byte-array form checks for null; the stream form passes content straight
            // to the formatter.
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            var formatter = new BinaryFormatter();
            using (var memStream = new MemoryStream())
            {
                formatter.Serialize(memStream, content);
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when the stored object is not a T.
        /// </summary>
        public T Deserialize<T>(byte[] serializedContent, SerializationBinder serializationBinder = null)
        {
            return (T) Deserialize(serializedContent, serializationBinder);
        }

        /// <summary>
        /// The stream is left open, with its position after the written data.
        /// </summary>
        public void Serialize(Stream stream, object content)
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, content);
        }

        public object Deserialize(Stream stream)
        {
            var formatter = new BinaryFormatter();
            return formatter.Deserialize(stream);
        }

        private static object Deserialize(byte[] serializedContent, SerializationBinder serializationBinder = null)
        {
            var formatter = new BinaryFormatter();
            // Without a binder, the formatter resolves types by its default rules.
            if (serializationBinder != null)
            {
                formatter.Binder = serializationBinder;
            }

            using (var memStream = new MemoryStream(serializedContent))
            {
                return formatter.Deserialize(memStream);
            }
        }
    }
}
