using System;

namespace Core.Domain.Primitives.Compatibilities.Proto;

/// <summary>
/// Marks a type as a serialization contract. Nothing reads these attributes here; they keep the
/// contract's tags beside the members.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
public sealed class ProtoContractAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class ProtoEnumAttribute : Attribute
{
    public string Name { get; set; }
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class ProtoMemberAttribute : Attribute
{
    public ProtoMemberAttribute(int tag)
    {
        Tag = tag;
    }

    public int Tag { get; }

    public bool IsRequired { get; set; }
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class ProtoIgnoreAttribute : Attribute
{
}
