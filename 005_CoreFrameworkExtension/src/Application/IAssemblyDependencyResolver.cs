using System.Collections.Generic;

namespace Core.Framework.Extension.Application
{
    public interface IAssemblyDependencyResolver
    {
        /// <summary>
        /// The paths of the assemblies that the given one references, directly or through others,
        /// found beside it.
        /// </summary>
        IEnumerable<string> GetReferencedAssemblies(string assemblyFilePath);
    }
}
