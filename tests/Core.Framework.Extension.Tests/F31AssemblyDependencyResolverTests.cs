using Core.Framework.Extension.Implementation.Application;

namespace Core.Framework.Extension.Tests;

public sealed class F31AssemblyDependencyResolverTests
{
    // Assembly.ReflectionOnlyLoadFrom exists only on .NET Framework; .NET 10 refuses it, so the walk
    // stops at its first load.
    [Fact]
    public void TheWalkStopsAtTheReflectionOnlyLoadOnDotNet10()
    {
        var resolver = new AssemblyDependencyResolver();

        Assert.Throws<PlatformNotSupportedException>(() => resolver.GetReferencedAssemblies(typeof(AssemblyDependencyResolver).Assembly.Location));
    }
}
