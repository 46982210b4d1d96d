/*
 * Creates a linked cancellation source from any number of public tokens.
 */
namespace Core.Framework.Extension.Cancellation;

public interface IPublicCancellationLinkedTokenSourceFactory
{
    IPublicCancellationLinkedTokenSource Create(params IPublicCancellationToken[] tokens);
}
