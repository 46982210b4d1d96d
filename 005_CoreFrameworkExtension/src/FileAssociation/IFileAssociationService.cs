/*
 * Registers or removes a file association by ProgId and extension, where each method's false
 * result comes with a non-null exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.FileAssociation
{
    public interface IFileAssociationService
    {
        bool TryRegister(FileAssociationArgs args, [NotNullWhen(false)] out Exception? exception);

        bool TryRemove(string progId, string extension, [NotNullWhen(false)] out Exception? exception);
    }
}
