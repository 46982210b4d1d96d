/*
 * Tags a type with a numeric payload type. Inherited = false, so derived types do not get the tag,
 * and each type carries at most one.
 */
using System;

namespace Core.Framework.Extension.Serialization.Proto
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, Inherited = false)]
    public class ProtoMessagePayloadTypeAttribute : Attribute
    {
        public ProtoMessagePayloadTypeAttribute(uint payloadType)
        {
            PayloadType = payloadType;
        }

        public uint PayloadType { get; }
    }
}
