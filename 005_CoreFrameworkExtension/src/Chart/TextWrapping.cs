/*
 * Chart text wrapping modes valued 0 to 2, where WrapWithOverflow, as 0, is default(TextWrapping),
 * each with a matching proto name.
 */
using System;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;

namespace Core.Framework.Extension.Chart
{
    [Serializable]
    [ProtoContract()]
    public enum TextWrapping
    {
        [ProtoEnum(Name = "WrapWithOverflow")]
        WrapWithOverflow = 0,
        [ProtoEnum(Name = "NoWrap")]
        NoWrap = 1,
        [ProtoEnum(Name = "Wrap")]
        Wrap = 2,
    }
}
