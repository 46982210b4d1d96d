/*
 * Registers a file association described by an AlgoFileAssociationOptions value.
 */
namespace miriNex.Setup.Registry
{
    public interface IAlgoFileAssociationService
    {
        void Register(AlgoFileAssociationOptions options);
    }
}
