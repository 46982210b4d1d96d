/*
 * Anything that is identified by a single long Id.
 */
namespace Core.Framework.Extension.Connection
{
    public interface IId
    {
        long Id { get; }
    }
}
