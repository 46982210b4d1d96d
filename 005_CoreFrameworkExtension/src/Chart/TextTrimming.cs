/*
 * Chart text trimming modes valued 0 to 2, where None, as 0, is default(TextTrimming), each with a
 * matching proto name.
 */
using System;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;

namespace Core.Framework.Extension.Chart
{
    [Serializable]
    [ProtoContract()]
    public enum TextTrimming
    {
        [ProtoEnum(Name = "None")]
        None = 0,
        [ProtoEnum(Name = "CharacterEllipsis")]
        CharacterEllipsis = 1,
        [ProtoEnum(Name = "WordEllipsis")]
        WordEllipsis = 2,
    }
}
