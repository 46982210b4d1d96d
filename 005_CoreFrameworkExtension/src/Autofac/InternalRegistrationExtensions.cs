/*
 * Extension methods on Autofac's ContainerBuilder that register a concrete type, a ready object or
 * a factory under explicitly named service types, in three lifetimes: per dependency, single
 * instance and per lifetime scope. Per-dependency registrations are marked ExternallyOwned, so the
 * container neither tracks nor disposes those instances and each consumer owns disposal of what it
 * receives. Single-instance and per-lifetime-scope registrations leave disposal to the container.
 * Overloads that return the registration builder let callers chain further configuration, while
 * the void ones end the chain.
 */
using System;
using Autofac;
using Autofac.Builder;
using Core.Framework.Extension.Exceptions;

namespace Core.Framework.Extension.Autofac;

/// <summary>
/// Extension methods to encourage using classes instead of interfaces.
/// Use the new Autofac API explicitly instead of the obsoleted one.
/// </summary>
public static class InternalRegistrationExtensions
{
    /// <summary>
    /// Exposed only as its own concrete type, so resolving any interface it implements fails unless
    /// registered elsewhere; every resolve builds a fresh instance.
    /// </summary>
    public static void RegisterInstancePerDependencyAsSelf<TImplementor>(this ContainerBuilder builder)
    {
        builder.RegisterType<TImplementor>().AsSelf().InstancePerDependency().ExternallyOwned();
    }

    /// <summary>
    /// The constraint TImplementor : TInterface turns a mismatched pair into a compile error; the
    /// returned builder accepts further configuration such as parameters.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
        RegisterInstancePerDependency<TImplementor, TInterface>(this ContainerBuilder builder)
        where TImplementor : TInterface
    {
        return builder.RegisterType<TImplementor>().As<TInterface>().InstancePerDependency().ExternallyOwned();
    }

    /// <summary>
    /// Each resolve, through either interface, creates a separate new instance, because
    /// per-dependency lifetime shares nothing between requests or service types.
    /// </summary>
    public static void RegisterInstancePerDependency<TImplementor, TInterface1, TInterface2>(
        this ContainerBuilder builder)
        where TImplementor : TInterface1, TInterface2
    {
        builder.RegisterType<TImplementor>().As<TInterface1>().As<TInterface2>().InstancePerDependency()
            .ExternallyOwned();
    }

    public static void RegisterInstancePerDependency<TImplementor, TInterface1, TInterface2, TInterface3>(
        this ContainerBuilder builder)
        where TImplementor : TInterface1, TInterface2, TInterface3
    {
        builder.RegisterType<TImplementor>()
            .As<TInterface1>().As<TInterface2>().As<TInterface3>()
            .InstancePerDependency()
            .ExternallyOwned();
    }

    /// <summary>
    /// One instance for the whole container, reachable only by its concrete type; interfaces it
    /// implements are exposed only if chained on the returned builder.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
        RegisterSingleInstanceAsSelf<TImplementor>(this ContainerBuilder builder)
    {
        return builder.RegisterType<TImplementor>().AsSelf().SingleInstance();
    }

    /// <summary>
    /// The object is already built, so the container never constructs it; TInterface is not
    /// constrained against its type, so the object must itself implement TInterface.
    /// </summary>
    public static void RegisterSingleInstance<TInterface>(this ContainerBuilder builder, object service)
    {
        builder.RegisterInstance(service).As<TInterface>().SingleInstance();
    }

    /// <summary>
    /// The factory runs once, on the first resolve, and its result is then returned to every later
    /// resolve.
    /// </summary>
    public static void RegisterSingleInstance<TInterface>(this ContainerBuilder builder, Func<IComponentContext, object> factoryFunction)
    {
        builder.Register(factoryFunction).As<TInterface>().SingleInstance();
    }

    /// <summary>
    /// Both services map to one registration, so resolving either returns the same object made by a
    /// single factory call; the wider overloads below follow the same rule.
    /// </summary>
    public static void RegisterSingleInstance<TInterface1, TInterface2>(this ContainerBuilder builder, Func<IComponentContext, object> factoryFunction)
    {
        builder.Register(factoryFunction).As<TInterface1>().As<TInterface2>().SingleInstance();
    }

    public static void RegisterSingleInstance<TInterface1, TInterface2, TInterface3>(this ContainerBuilder builder, Func<IComponentContext, object> factoryFunction)
    {
        builder.Register(factoryFunction).As<TInterface1>().As<TInterface2>().As<TInterface3>().SingleInstance();
    }

    public static void RegisterSingleInstance<TInterface1, TInterface2, TInterface3, TInterface4>(this ContainerBuilder builder, Func<IComponentContext, object> factoryFunction)
    {
        builder.Register(factoryFunction).As<TInterface1>().As<TInterface2>().As<TInterface3>().As<TInterface4>().SingleInstance();
    }

    public static void RegisterSingleInstance<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5>(this ContainerBuilder builder, Func<IComponentContext, object> factoryFunction)
    {
        builder.Register(factoryFunction).As<TInterface1>().As<TInterface2>().As<TInterface3>().As<TInterface4>().As<TInterface5>().SingleInstance();
    }

    /// <summary>
    /// Container-wide singleton of the concrete type under one interface; the returned builder can
    /// add more services or configuration.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleInstance<TImplementor, TInterface>(
        this ContainerBuilder builder) where TImplementor : TInterface
    {
        return builder.RegisterType<TImplementor>().As<TInterface>().SingleInstance();
    }

    /// <summary>
    /// The class constraint limits these overloads to reference types; every listed interface
    /// resolves to the same single instance.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleInstance<TImplementor, TInterface1, TInterface2>(
        this ContainerBuilder builder) where TImplementor : class, TInterface1, TInterface2
    {
        return builder.RegisterType<TImplementor>().As<TInterface1>().As<TInterface2>()
            .SingleInstance();
    }

    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleInstance<TImplementor, TInterface1, TInterface2, TInterface3>(
        this ContainerBuilder builder) where TImplementor : class, TInterface1, TInterface2, TInterface3
    {
        return builder.RegisterType<TImplementor>()
            .As<TInterface1>().As<TInterface2>().As<TInterface3>()
            .SingleInstance();
    }
    
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleInstance<TImplementor, TInterface1, TInterface2, TInterface3, TInterface4>(
        this ContainerBuilder builder) where TImplementor : class, TInterface1, TInterface2, TInterface3, TInterface4
    {
        return builder.RegisterType<TImplementor>()
            .As<TInterface1>().As<TInterface2>().As<TInterface3>().As<TInterface4>()
            .SingleInstance();
    }

    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterSingleInstance<TImplementor, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5>(
        this ContainerBuilder builder) where TImplementor : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5
    {
        return builder.RegisterType<TImplementor>()
            .As<TInterface1>().As<TInterface2>().As<TInterface3>().As<TInterface4>().As<TInterface5>()
            .SingleInstance();
    }

    /// <summary>
    /// Use only for top-level services such as a UI service that needs to be resolved
    /// and started at a given point of program execution. Most service objects shouldn't be
    /// resolved explicitly this way.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
        RegisterInstancePerLifetimeScope<TImplementor, TInterface>(this ContainerBuilder builder)
        where TImplementor : TInterface
    {
        // Each lifetime scope gets its own instance, shared within that scope and disposed with
        // it; resolving from the root container yields an instance that lives as long as the
        // container.
        return builder.RegisterType<TImplementor>().As<TInterface>().InstancePerLifetimeScope();
    }

    /// <summary>
    /// Use only for top-level services such as a UI service that needs to be resolved
    /// and started at a given point of program execution. Most service objects shouldn't be
    /// resolved explicitly this way.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
        RegisterInstancePerLifetimeScope<TImplementor, TInterface1, TInterface2>(this ContainerBuilder builder)
        where TImplementor : TInterface1, TInterface2
    {
        // Within one scope both interfaces return the same instance; a different scope returns a
        // different one.
        return builder.RegisterType<TImplementor>().As<TInterface1>().As<TInterface2>()
            .InstancePerLifetimeScope();
    }

    /// <summary>
    /// Use only for top-level services such as a UI service that needs to be resolved
    /// and started at a given point of program execution. Most service objects shouldn't be
    /// resolved explicitly this way.
    /// </summary>
    public static IRegistrationBuilder<TImplementor, ConcreteReflectionActivatorData, SingleRegistrationStyle>
        RegisterInstancePerLifetimeScope<TImplementor, TInterface1, TInterface2, TInterface3>(
            this ContainerBuilder builder) where TImplementor : TInterface1, TInterface2, TInterface3
    {
        return builder.RegisterType<TImplementor>().As<TInterface1>().As<TInterface2>().As<TInterface3>()
            .InstancePerLifetimeScope();
    }
}
