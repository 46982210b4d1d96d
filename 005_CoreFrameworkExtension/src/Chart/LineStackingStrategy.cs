/*
 * Chart line stacking choices, BlockLineHeight as 0 and MaxHeight as 1, serialized with matching
 * proto names.
 */
using System;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;

namespace Core.Framework.Extension.Chart
{
    [Serializable]
    [ProtoContract()]
    public enum LineStackingStrategy
    {
        [ProtoEnum(Name = "BlockLineHeight")]
        BlockLineHeight = 0,
        [ProtoEnum(Name = "MaxHeight")]
        MaxHeight = 1,
    }
}
