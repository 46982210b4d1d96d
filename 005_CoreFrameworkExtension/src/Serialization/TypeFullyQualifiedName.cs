using System;
using System.Collections.Generic;

namespace Core.Framework.Extension.Serialization
{
    /// <summary>
    /// A parsed assembly-qualified type name: the type name, an optional assembly name, and the
    /// direct generic arguments, each parsed recursively.
    /// </summary>
    public class TypeFullyQualifiedName
    {
        private TypeFullyQualifiedName(string typeName)
        {
            TypeName = typeName;
            GenericParameters = new List<TypeFullyQualifiedName>();
        }

        private TypeFullyQualifiedName(string typeName, List<TypeFullyQualifiedName> genericParameters)
        {
            TypeName = typeName;
            GenericParameters = genericParameters;
        }

        public string TypeName { get; }
        public string AssemblyFullName { get; private set; }
        public List<TypeFullyQualifiedName> GenericParameters { get; }

        /// <summary>
        ///     Try parse FullName of type.
        /// </summary>
        /// <param name="value">Type fully qualified name.</param>
        /// <param name="result">Parse result.</param>
        /// <returns>true - successful, else false.</returns>
        public static bool TryParse(string value, out TypeFullyQualifiedName result)
        {
            if (value == null)
            {
                result = null;
                return false;
            }

            try
            {
                var genericParameters = new List<TypeFullyQualifiedName>();
                var assemblyIndex = -1;

                // depth counts open generic brackets; array "[]" pairs are skipped and never
                // change it.
                var depth = 0;
                var currentBlock = new Block();
                var isFullNameOfTypeWithGenericParameters = false;

                for (var i = 0; i < value.Length; ++i)
                {
                    var c = value[i];
                    if (c == '[')
                    {
                        // The generic argument list starts here. If no top-level comma follows,
                        // TypeName ends just before this bracket.
                        if (depth == 0 && value[i + 1] != ']')
                        {
                            // if depth == 0 then this open bracket is to generic parameter, unless it opens an array
                            assemblyIndex = i;
                            isFullNameOfTypeWithGenericParameters = true;
                        }

                        if (value[i + 1] == ']')
                        {
                            // if next char is close bracket then this block is array not generic parameter
                            ++i;
                        }
                        else
                        {
                            ++depth;
                            currentBlock = new Block
                            {
                                StartIndex = i + 1,
                                ParentBlock = currentBlock
                            };
                        }
                    }
                    else if (c == ']')
                    {
                        // if first symbol of block is open bracket then this block is array not generic parameter
                        if (value[currentBlock.StartIndex] != '[' && TryParse(value.Substring(currentBlock.StartIndex, i - currentBlock.StartIndex), out var genericParameter))
                        {
                            // if depth == 2 then this is direct parent block of last closed block (we don't need other blocks)
                            if (depth == 2)
                            {
                                genericParameters.Add(genericParameter);
                            }
                        }

                        currentBlock = currentBlock.ParentBlock;
                        --depth;
                    }
                    else if (depth == 0 && c == ',')
                    {
                        // A top-level comma splits the type from the assembly. TypeName then keeps
                        // the bracketed generic arguments; for example, "List`1[[System.Int32,
                        // mscorlib]], mscorlib" gives TypeName "List`1[[System.Int32, mscorlib]]"
                        // and assembly "mscorlib".
                        assemblyIndex = i;
                        isFullNameOfTypeWithGenericParameters = false;
                        break;
                    }
                }

                // No generic brackets and no comma: the whole string is the type name, with no
                // assembly and no arguments.
                if (assemblyIndex < 0)
                {
                    result = new TypeFullyQualifiedName(value);
                    return true;
                }

                if (assemblyIndex == 0)
                {
                    // FullName should not starts with comma
                    result = null;
                    return false;
                }

                result = new TypeFullyQualifiedName(value.Substring(0, assemblyIndex), genericParameters);
                // Generic arguments without an assembly part: "List`1[[System.Int32, mscorlib]]"
                // gives TypeName "List`1" and a null AssemblyFullName.
                if (!isFullNameOfTypeWithGenericParameters)
                {
                    result.AssemblyFullName = value.Substring(assemblyIndex + 1).TrimStart();
                }

                return true;
            }
            catch
            {
                // A trailing '[' indexes past the end and throws. Any exception means the parse
                // failed.
                result = null;
                return false;
            }
        }

        private class Block
        {
            /// <summary>
            /// The index of the first character inside the bracket; ParentBlock is the enclosing
            /// block.
            /// </summary>
            internal int StartIndex;
            internal Block ParentBlock;
        }
    }
}
