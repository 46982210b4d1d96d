/*
 * Four docking sides for chart elements, serialized with the explicit values 0 to 3 and a proto
 * name matching each member.
 */
using System;
using Core.Domain.Primitives;
using Core.Domain.Primitives.Compatibilities.Proto;

namespace Core.Framework.Extension.Chart
{
    [Serializable]
    [ProtoContract()]
    public enum Dock
    {
        [ProtoEnum(Name = "Left")]
        Left = 0,
        [ProtoEnum(Name = "Top")]
        Top = 1,
        [ProtoEnum(Name = "Right")]
        Right = 2,
        [ProtoEnum(Name = "Bottom")]
        Bottom = 3,
    }
}
