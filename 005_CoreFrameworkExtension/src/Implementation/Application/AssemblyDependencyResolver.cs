/*
 * Collects file paths of the assemblies a given assembly references, following references
 * transitively only where a matching .dll exists in the referencing assembly's own directory.
 * References with no such file are loaded by full name instead, so one that cannot be resolved
 * throws. One shared set records visited paths, which stops cycles and repeat visits. The starting
 * assembly appears in the result only if something references it back. Deriving from
 * MarshalByRefObject lets it be called across application domains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Framework.Extension.Application;

namespace Core.Framework.Extension.Implementation.Application
{
    public class AssemblyDependencyResolver : MarshalByRefObject, IAssemblyDependencyResolver
    {
        public IEnumerable<string> GetReferencedAssemblies(string assemblyFilePath)
        {
            // ToList runs the whole walk now, so load errors surface at this call.
            return GetReferencedAssembliesInternal(assemblyFilePath).ToList();
        }

        private IEnumerable<string> GetReferencedAssembliesInternal(string assemblyFilePath, HashSet<string> assemblies = null)
        {
            if (assemblies == null)
            {
                // Ordinal comparison, so paths differing only in letter case count as different
                // entries.
                assemblies = new HashSet<string>(StringComparer.Ordinal);
            }

            var assemblyDirectory = Path.GetDirectoryName(assemblyFilePath);
            // A missing or invalid file throws.
            var assembly = Assembly.LoadFrom(assemblyFilePath);
            var referencedAssemblies = assembly.GetReferencedAssemblies();
            foreach (var referencedAssembly in referencedAssemblies)
            {
                // The file name comes from the simple name, e.g. "Foo.Bar" maps to
                // "<dir>\Foo.Bar.dll".
                var assemblyFileName = referencedAssembly.Name + ".dll";
                var referencedAssemblyPath = Path.Combine(assemblyDirectory, assemblyFileName);

                if (File.Exists(referencedAssemblyPath))
                {
                    // Add returns false for a path already seen, so each file is recursed into
                    // once.
                    if (assemblies.Add(referencedAssemblyPath))
                    {
                        foreach (var recursiveRef in GetReferencedAssembliesInternal(referencedAssemblyPath, assemblies))
                        {
                            // The recursive call returns this same set, so every item is already
                            // present and these Adds change nothing.
                            assemblies.Add(recursiveRef);
                        }
                    }
                }
                else
                {
                    // Make sure that assembly can be loaded
                    Assembly.Load(referencedAssembly.FullName);
                }
            }
            return assemblies;
        }
    }
}
