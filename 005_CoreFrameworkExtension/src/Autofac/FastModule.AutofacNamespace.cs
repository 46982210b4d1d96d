/*
 * Runs the subclass's Load against a builder created for the registry Autofac passes in, then
 * applies that builder's registrations to the same registry.
 */
using Autofac.Core;
using Autofac.Core.Registration;

namespace Autofac;

public abstract class FastModule : IModule {
    public void Configure(IComponentRegistryBuilder componentRegistry) {
        var builder = global::Core.Framework.Extension.Autofac.ContainerBuilderFactory.Create(componentRegistry);
        Load(builder);
        builder.Update(componentRegistry);
    }

    protected virtual void Load(ContainerBuilder builder) { }
}
