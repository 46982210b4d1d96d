/*
 * Chart font styles with the fixed serialized values 0 to 2, where each proto name repeats its
 * member name.
 */
using System;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;

namespace Core.Framework.Extension.Chart
{
    [Serializable]
    [ProtoContract()]
    public enum FontStyle
    {
        [ProtoEnum(Name = "Normal")]
        Normal = 0,
        [ProtoEnum(Name = "Oblique")]
        Oblique = 1,
        [ProtoEnum(Name = "Italic")]
        Italic = 2,
    }
}
