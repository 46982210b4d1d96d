/*
 * Chart font weights as a serializable enum of sixteen members valued 0 through 15 in declaration
 * order, each with a proto name equal to its member name. Near-synonyms such as ExtraLight and
 * UltraLight, Normal and Regular, or Black and Heavy each get a distinct value, so code that maps
 * these weights must handle every member on its own.
 */
using System;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;

namespace Core.Framework.Extension.Chart
{
    [Serializable]
    [ProtoContract()]
    public enum FontWeight
    {
        [ProtoEnum(Name = "Thin")]
        Thin = 0,
        [ProtoEnum(Name = "ExtraLight")]
        ExtraLight = 1,
        [ProtoEnum(Name = "UltraLight")]
        UltraLight = 2,
        [ProtoEnum(Name = "Light")]
        Light = 3,
        [ProtoEnum(Name = "Normal")]
        Normal = 4,
        [ProtoEnum(Name = "Regular")]
        Regular = 5,
        [ProtoEnum(Name = "Medium")]
        Medium = 6,
        [ProtoEnum(Name = "DemiBold")]
        DemiBold = 7,
        [ProtoEnum(Name = "SemiBold")]
        SemiBold = 8,
        [ProtoEnum(Name = "Bold")]
        Bold = 9,
        [ProtoEnum(Name = "ExtraBold")]
        ExtraBold = 10,
        [ProtoEnum(Name = "UltraBold")]
        UltraBold = 11,
        [ProtoEnum(Name = "Black")]
        Black = 12,
        [ProtoEnum(Name = "Heavy")]
        Heavy = 13,
        [ProtoEnum(Name = "ExtraBlack")]
        ExtraBlack = 14,
        [ProtoEnum(Name = "UltraBlack")]
        UltraBlack = 15,
    }
}
