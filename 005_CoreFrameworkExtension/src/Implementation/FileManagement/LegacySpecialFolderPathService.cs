/*
 * Returns the current user's personal folder path from Environment.SpecialFolder.Personal for
 * ILegacySpecialFolderPathService callers.
 */
namespace Core.Framework.Extension.Implementation.FileManagement
{
    using Core.Framework.Extension.FileManagement;
    using System;

    public class LegacySpecialFolderPathService : ILegacySpecialFolderPathService
    {
        public string GetPersonalFolder() => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    }
}
