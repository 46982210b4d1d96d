/*
 * Immutable pair of a type and a count of its instances.
 */
using System;

namespace Core.Framework.Extension.MemoryProfiling;

public class TypeSummary
{
    public TypeSummary(Type type, int count)
    {
        this.Type = type;
        this.Count = count;
    }

    public Type Type { get; }
    public int Count { get; }
}
