/*
 * Checks that walking an assembly's references yields dependency files in the assembly's own
 * directory. Known dependencies are listed, each listed path exists beside the assembly, and the
 * assembly itself is left out. A missing start file throws FileNotFoundException.
 */
using Core.Framework.Extension.Implementation.Application;

namespace Core.Framework.Extension.Tests;

public sealed class F31AssemblyDependencyResolverTests
{
    [Fact]
    public void TheWalkReturnsTheLocalDependenciesBesideTheAssembly()
    {
        var resolver = new AssemblyDependencyResolver();
        var assemblyPath = typeof(AssemblyDependencyResolver).Assembly.Location;
        var directory = Path.GetDirectoryName(assemblyPath);

        // ToList runs the walk once, so all checks below look at the same list.
        var dependencies = resolver.GetReferencedAssemblies(assemblyPath).ToList();

        Assert.Contains(Path.Combine(directory, "Core.Domain.Primitives.dll"), dependencies);
        Assert.Contains(Path.Combine(directory, "Autofac.dll"), dependencies);
        Assert.All(dependencies, path => Assert.True(File.Exists(path) && Path.GetDirectoryName(path) == directory, path));
        Assert.DoesNotContain(assemblyPath, dependencies);
        Assert.Throws<FileNotFoundException>(() => resolver.GetReferencedAssemblies(Path.Combine(directory, "Missing.dll")));
    }
}
