/*
 * Exposes one flag, IsLegacy, describing the kind of build being set up.
 */
namespace miriNex.Setup.Configuration
{
    public interface IBuildTypeProvider
    {
        bool IsLegacy { get; }
    }
}
