using System;

namespace Core.Autofac.Extension;

/// <summary>
/// How the container keeps an exported implementation. Several names stand for one lifetime, as
/// the exporting files use them.
/// </summary>
public enum InstanceKind
{
    Default,
    Single,
    SingleInstance,
    Singleton,
    PerDependency,
    InstancePerDependency,
    Transient,
    Instance,
    Factory,
    SingletonPerLifetimeScope,
    DependencyInjectionFrameworkManaged
}

/// <summary>
/// Marks a class as the implementation of the given service types.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
public sealed class ExportAttribute : Attribute
{
    public ExportAttribute(params Type[] contractTypes)
        : this(InstanceKind.Default, contractTypes)
    {
    }

    public ExportAttribute(InstanceKind instanceKind, params Type[] contractTypes)
    {
        InstanceKind = instanceKind;
        ContractTypes = contractTypes;
    }

    public InstanceKind InstanceKind { get; }

    public Type[] ContractTypes { get; }
}
