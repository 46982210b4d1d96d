/*
 * Models registry sections that can be checked for existence, written, removed and reloaded.
 * File-extension and ProgId sections build on that base, and a provider resolves them by extension
 * or by ProgId.
 */
using Microsoft.Win32;

namespace miriNex.Setup.Registry
{
    public interface IFileAssociationProvider
    {
        IFileAssociationSection ResolveFileAssociation(string extension);
        
        IProgIdSection ResolveProgId(string progId);
    }

    public interface IFileAssociationSection : IRegistrySection
    {
        IProgIdSection? DefaultProgId { get; set; }

        /// <summary>
        /// Open-with entries are added, removed and tested one ProgId section at a time.
        /// </summary>
        bool ContainsOpenWith(IProgIdSection progIdSection);

        void AddOpenWith(IProgIdSection progIdSection);

        void RemoveOpenWith(IProgIdSection progIdSection);
    }

    public interface IProgIdSection : IRegistrySection
    {
        string ProgId { get; }

        string? OpenCommand { get; set; }

        string? DefaultIcon { get; set; }
    }

    public interface IRegistrySection
    {
        bool Exists { get; }

        void Write();

        void Remove();

        void Reload();
    }
}
