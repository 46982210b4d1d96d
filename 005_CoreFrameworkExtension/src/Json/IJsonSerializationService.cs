using System.Threading.Tasks;

using System.IO;

using Core.Autofac.Extension;

using System.Text.Json.Serialization.Metadata;

namespace Core.Framework.Extension.Json
{
    /// <summary>
    /// Represents object that supports serialization and deserialization
    /// </summary>
    public interface IJsonSerializationService
    {
        /// <summary>
        /// Serializes provided content into JSON.
        /// </summary>
        /// <typeparam name="T">Type of the content to serialize</typeparam>
        /// <param name="content">Object to serialize</param>
        /// <returns>Serialized object in JSON format</returns>
        string Serialize<T>(T content);

        /// <summary>
        /// Serializes provided content into JSON using the provided <see cref="JsonTypeInfo{T}"/>.
        /// </summary>
        /// <typeparam name="T">Type of the content to serialize</typeparam>
        /// <param name="content">Object to serialize</param>
        /// <param name="context"><see cref="JsonTypeInfo{T}"/> to use explicitly</param>
        /// <returns>Serialized object in JSON format</returns>
        string Serialize<T>(T content, JsonTypeInfo<T> context);

        /// <summary>
        /// Serializes provided content into JSON using the provided <see cref="JsonTypeInfo{T}"/>.
        /// </summary>
        /// <typeparam name="T">Type of the content to serialize</typeparam>
        /// <param name="content">Object to serialize</param>
        /// <param name="context"><see cref="JsonTypeInfo{T}"/> to use explicitly</param>
        /// <returns>Serialized object in JSON format as an awaitable <see cref="Task{TResult}"/></returns>
        Task<string> SerializeAsync<T>(T content, JsonTypeInfo<T> context);

        /// <summary>
        /// Serializes provided content into JSON and writes the result to a <see cref="Stream"/>.
        /// </summary>
        /// <typeparam name="T">Type of the content to serialize</typeparam>
        /// <param name="stream"><see cref="Stream"/> to write the serialized JSON to</param>
        /// <param name="content">Object to serialize</param>
        /// <param name="context"><see cref="JsonTypeInfo{T}"/> to use explicitly</param>
        void Serialize<T>(Stream stream, T content, JsonTypeInfo<T> context);

        /// <summary>
        /// Deserializes provided content from JSON.
        /// </summary>
        /// <typeparam name="T">Type of the result</typeparam>
        /// <param name="serializedContent">String representing JSON content</param>
        /// <param name="context"><see cref="JsonTypeInfo{T}"/> to use explicitly</param>
        /// <returns>Deserialized object</returns>
        T Deserialize<T>(string serializedContent, JsonTypeInfo<T> context);

        /// <summary>
        /// Deserializes provided content from JSON.
        /// </summary>
        /// <typeparam name="T">Type of the result</typeparam>
        /// <param name="serializedContent">String representing JSON content</param>
        /// <returns>Deserialized object</returns>
        T Deserialize<T>(string serializedContent);

        /// <summary>
        /// Deserializes provided content from a <see cref="Stream"/>.
        /// </summary>
        /// <typeparam name="T">Type of the result</typeparam>
        /// <param name="stream"><see cref="Stream"/> containing JSON content</param>
        /// <returns>Deserialized object</returns>
        T Deserialize<T>(Stream stream);
    }
}
