// This is a workaround to improve Autofac speed, see https://github.com/autofac/Autofac/issues/1194


using Autofac.Core.Registration;

namespace Autofac;

internal static class FastModuleExtensions
{
    /// <summary>
    /// UnsafeAccessor binds to Autofac's non-public UpdateRegistry by name. If that method is
    /// missing, calling Update throws MissingMethodException.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Method, Name = "UpdateRegistry")]
    internal extern static void Update(this ContainerBuilder builder, IComponentRegistryBuilder componentRegistry);
}
