using System;
using Autofac;
using Autofac.Builder;
using Core.Framework.Extension.Exceptions;

namespace Core.Framework.Extension.Autofac;

/// <summary>
/// Older helpers that register every implemented interface at once.
/// </summary>
public static class RegistrationExtensions
{
    /// <remark>
    /// .ExternallyOwned() is so the object won't be added to some
    /// needless list of dependencies that will never get disposed anyway. This is a technique
    /// that allows you to only enumerate the set of things that really need/deserve to be disposed while
    /// excluding those instances that don't. In other containers - such as StructureMap - 
    /// you get a default dependency tracking behavior that could easily lead to memory leaks
    /// in industrial-strength applications if you don't take the time to configure the container
    /// more correctly. Here in Autofac, an object will only be disposed
    /// as a "Disposable Dependency" if you:
    /// (1) Enable one of the default dependency management scopes before resolving a dependency
    /// instance, or
    /// (2) Configure a custom dependency management scope
    /// </remark>
    [Obsolete]
    public static global::Autofac.Builder.IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
        RegisterInstancePerDependency<TImplementor>(this ContainerBuilder builder) 
    {
        // Exposes all implemented interfaces, not the concrete type itself, and the container
        // never disposes the result.
        return builder.RegisterType<TImplementor>().AsImplementedInterfaces().InstancePerDependency().ExternallyOwned();
    }

    [Obsolete]
    public static global::Autofac.Builder.IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
       RegisterSingleInstance<TImplementor>(this ContainerBuilder builder)
    {
        // Every implemented interface resolves to the same container-wide instance.
        return builder.RegisterType<TImplementor>().AsImplementedInterfaces().SingleInstance();
    }
}
