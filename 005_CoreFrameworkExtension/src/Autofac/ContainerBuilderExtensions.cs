/*
 * Makes the non-public ContainerBuilder.UpdateRegistry(IComponentRegistryBuilder) instance method
 * callable as an extension method. A delegate to it is compiled once, when the class is first
 * used. Update checks both arguments for null and then calls that cached delegate.
 */
using System;
using Autofac;
using Autofac.Core.Registration;
using System.Linq.Expressions;

namespace Core.Framework.Extension.Autofac
{
    internal static class ContainerBuilderExtensions
    {
        internal static void Update(this ContainerBuilder builder, IComponentRegistryBuilder componentRegistry)
        {
            ArgumentNullException.ThrowIfNull(builder);
            ArgumentNullException.ThrowIfNull(componentRegistry);

            UpdateRegistry(builder, componentRegistry);
        }

        private static Action<ContainerBuilder, IComponentRegistryBuilder> CreateUpdateRegistryDelegate()
        {
            // The lookup matches the exact parameter list, so a missing or changed signature fails
            // here rather than on a later call.
            var updateRegistry = typeof(ContainerBuilder)
                .GetMethod("UpdateRegistry", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(IComponentRegistryBuilder) }, null)
                ?? throw new MissingMethodException(typeof(ContainerBuilder).FullName, "UpdateRegistry(IComponentRegistryBuilder)");

            var builderArg = Expression.Parameter(typeof(ContainerBuilder), "builder");
            var componentRegistryArg = Expression.Parameter(typeof(IComponentRegistryBuilder), "componentRegistry");

            // Compiling an expression tree gives a typed delegate, so calls skip MethodInfo.Invoke
            // and its argument array.
            return Expression.Lambda<Action<ContainerBuilder, IComponentRegistryBuilder>>(
                    Expression.Call(builderArg, updateRegistry, componentRegistryArg),
                    builderArg,
                    componentRegistryArg
                ).Compile();
        }

        /// <summary>
        /// Set in the static initializer, so a MissingMethodException here reaches callers of
        /// Update as a TypeInitializationException.
        /// </summary>
        private static readonly Action<ContainerBuilder, IComponentRegistryBuilder> UpdateRegistry = CreateUpdateRegistryDelegate();
    }
}
