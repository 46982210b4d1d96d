/*
 * Builds Autofac containers from modules on two FastModule base classes and from a plain IModule,
 * then checks lifetimes, interface mapping, generic factories and module properties.
 * ServicesModule and RandomModule go into one builder together. PropertyModule reads a builder
 * property that the test sets before registering the module. ExpressionUpdateModule makes its own
 * builder over the component registry and pushes its registrations back into it with Update.
 */
using System.Reflection;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Core.Autofac.Extension;
using Core.Framework.Extension.Application;
using Core.Framework.Extension.Application.Configuration;
using Core.Framework.Extension.Autofac;
using Core.Framework.Extension.Cancellation;
using Core.Framework.Extension.Factories;
using Core.Framework.Extension.Guid;
using Core.Framework.Extension.Implementation.Autofac;
using Core.Framework.Extension.Localization;
using Core.Framework.Extension.Random;
using Core.Framework.Extension.Random.Collection;
using Core.Framework.Extension.Threading.Asserts;

namespace Core.Framework.Extension.Tests;

public class F01DependencyInjectionTests
{
    /// <summary>
    /// This module derives from the FastModule in Core.Framework.Extension.Autofac, while the
    /// others derive from the one in the global Autofac namespace, so one container is built from
    /// both.
    /// </summary>
    private sealed class ServicesModule : Core.Framework.Extension.Autofac.FastModule
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Registered from the [Export] contracts, as the program that loads the library does.
            foreach (var type in new[] { typeof(GuidService), typeof(CurrentCultureProvider) })
            {
                // The null-forgiving operator assumes both types carry ExportAttribute; a type
                // without one fails here with NullReferenceException. Each type is registered
                // under every contract it exports.
                builder.RegisterType(type).As(type.GetCustomAttribute<ExportAttribute>()!.ContractTypes);
            }

            // One instance serves both interfaces, which the test relies on when it sets a flag
            // through IVerboseLoggingService and reads it back through IVerboseLoggingProvider.
            builder.RegisterSingleInstance<VerboseLoggingService, IVerboseLoggingProvider, IVerboseLoggingService>();
            builder.RegisterInstancePerDependency<LocalizationService, ILocalizationService>();
            // LocalizationService is also registered as itself, the type that the two-argument
            // factory in the test creates.
            builder.RegisterInstancePerDependencyAsSelf<LocalizationService>();
            builder.RegisterInstancePerDependencyAsSelf<PrivateCancellationTokenManager>();
            builder.RegisterSingleInstance<IPrivateCancellationTokenFactory>(_ => new PrivateCancellationTokenFactory());
            // Each open generic Factory serves both its eager and its lazy interface for any type
            // arguments; the three registrations cover one, two and three type parameters.
            builder.RegisterGeneric(typeof(Factory<>)).As(typeof(IFactory<>), typeof(ILazyFactory<>));
            builder.RegisterGeneric(typeof(Factory<,>)).As(typeof(IFactory<,>), typeof(ILazyFactory<,>));
            builder.RegisterGeneric(typeof(Factory<,,>)).As(typeof(IFactory<,,>), typeof(ILazyFactory<,,>));
        }
    }

    private sealed class RandomModule : global::Autofac.FastModule
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterSingleInstance<RandomNumbersService, IRandomNumbersService>();
            // Per lifetime scope: the same instance within one scope, and a different one from the
            // root container, as the test checks.
            builder.RegisterInstancePerLifetimeScope<RandomValuesService, IRandomValuesService>();
#pragma warning disable CS0612
            builder.RegisterSingleInstance<IndexRandomizationService>();
#pragma warning restore CS0612
        }
    }

    [Fact]
    public void ContainerBuiltFromBothFastModulesResolvesTheirRegistrationsAndFactories()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule(new ServicesModule());
        builder.RegisterModule(new RandomModule());
        // Disposing the container at the end of the test also disposes the instances it created.
        using var container = builder.Build();

        Assert.True(System.Guid.TryParse(container.Resolve<IGuidService>().CreateNewGuidString(), out _));
        container.Resolve<IVerboseLoggingService>().IsFullLogEnabled = true;
        Assert.True(container.Resolve<IVerboseLoggingProvider>().IsFullLogEnabled);
        // Per-dependency registrations give a new object on each resolve, while the single
        // instance gives the same object both times.
        Assert.NotSame(container.Resolve<ILocalizationService>(), container.Resolve<ILocalizationService>());
        Assert.Same(container.Resolve<IIndexRandomizationService>(), container.Resolve<IIndexRandomizationService>());
        using (var scope = container.BeginLifetimeScope())
        {
            Assert.Same(scope.Resolve<IRandomValuesService>(), scope.Resolve<IRandomValuesService>());
            // The root container and the scope each keep their own per-scope instance.
            Assert.NotSame(container.Resolve<IRandomValuesService>(), scope.Resolve<IRandomValuesService>());
        }

        var provider = new CurrentCultureProvider();
        // The created LocalizationService is expected to report the very culture object held by
        // the provider that was passed to Create.
        Assert.Same(provider.CurrentCulture, container.Resolve<IFactory<ICurrentCultureProvider, LocalizationService>>().Create(provider).CurrentCulture);
        var lazy = container.Resolve<ILazyFactory<IGuidService>>().CreateLazy();
        // CreateLazy must not build the service until Value is read.
        Assert.False(lazy.IsValueCreated);
        Assert.IsType<GuidService>(lazy.Value);
        Assert.IsType<GuidService>(container.Resolve<IFactory<IGuidService>>().Create());
        var threadAssert = new DummyThreadAssert();
        // The three-argument factory takes the thread assert and the token factory as arguments of
        // Create, and the manager it returns starts with an uncancelled token.
        var manager = container.Resolve<IFactory<IThreadAssert, IPrivateCancellationTokenFactory, PrivateCancellationTokenManager>>()
            .Create(threadAssert, new PrivateCancellationTokenFactory());
        Assert.False(manager.Token.IsCanceled);
    }

    [Fact]
    public void FastModuleKeepsTheContainerBuilderProperties()
    {
        var builder = new ContainerBuilder();
        // The property is set on the outer builder before the module loads. Resolving string
        // therefore shows whether Load saw that builder's properties.
        builder.Properties["seen"] = "outer";
        builder.RegisterModule(new PropertyModule());
        using var container = builder.Build();

        Assert.Equal("outer", container.Resolve<string>());
    }

    [Fact]
    public void ContainerBuilderExtensionsUpdateAppliesRegistrationsToTheRegistry()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule(new ExpressionUpdateModule());
        using var container = builder.Build();

        Assert.IsType<GuidService>(container.Resolve<IGuidService>());
    }

    private sealed class PropertyModule : global::Autofac.FastModule
    {
        protected override void Load(ContainerBuilder builder)
        {
            // A missing key gives "none", so an "outer" result can only come from the outer
            // builder.
            var seen = builder.Properties.TryGetValue("seen", out var value) ? (string)value! : "none";
            builder.RegisterInstance(seen);
        }
    }

    private sealed class ExpressionUpdateModule : IModule
    {
        public void Configure(IComponentRegistryBuilder componentRegistry)
        {
            // Update applies the registrations of this separate builder to the given registry,
            // which is how a plain IModule's registrations reach the container.
            var builder = ContainerBuilderFactory.Create(componentRegistry);
            builder.RegisterType<GuidService>().As<IGuidService>();
            ContainerBuilderExtensions.Update(builder, componentRegistry);
        }
    }
}
