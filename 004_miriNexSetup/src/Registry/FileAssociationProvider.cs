/*
 * Hands out fresh registry sections for an extension or a ProgId, and each new section reads its
 * current registry state as it is built.
 */
namespace miriNex.Setup.Registry
{
    public class FileAssociationProvider : IFileAssociationProvider
    {
        public IFileAssociationSection ResolveFileAssociation(string extension)
        {
            // Passes itself so the section can resolve the ProgId named by the extension's default
            // value.
            return new FileAssociationSection(extension, this);
        }

        public IProgIdSection ResolveProgId(string progId)
        {
            return new ProgIdSection(progId);
        }
    }
}
