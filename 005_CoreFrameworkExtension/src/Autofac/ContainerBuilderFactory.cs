/*
 * Creates ContainerBuilder instances through a non-public constructor that takes a
 * string-to-object dictionary. It passes that constructor the Properties of the given component
 * registry, and looks the constructor up once, when the class is first used.
 */
using System;
using System.Collections.Generic;
using Autofac;
using Autofac.Core.Registration;

namespace Core.Framework.Extension.Autofac
{
    internal static class ContainerBuilderFactory
    {
        internal static ContainerBuilder Create(IComponentRegistryBuilder componentRegistry)
        {
            ArgumentNullException.ThrowIfNull(componentRegistry);

            return (ContainerBuilder)Ctor.Invoke(new object[] { componentRegistry.Properties });
        }

        /// <summary>
        /// If no such constructor exists, static initialization throws, and every Create call then
        /// fails with a TypeInitializationException.
        /// </summary>
        private static readonly System.Reflection.ConstructorInfo Ctor = typeof(ContainerBuilder)
            .GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[] { typeof(IDictionary<string, object>) }, null)
            ?? throw new MissingMethodException(typeof(ContainerBuilder).FullName, ".ctor(IDictionary<string, object>)");
    }
}
