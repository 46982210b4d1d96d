/*
 * Searches a file for text asynchronously, returning the matching lines and accepting a
 * cancellation token.
 */
using System.Threading.Tasks;

using Core.Framework.Extension.Cancellation;

namespace Core.Framework.Extension.Implementation.FileManagement
{
    public interface IFileSearchTextService
    {
        Task<string[]> FindMatchedLinesAsync(string filePath, string searchText, IPublicCancellationToken cancellationToken);
    }
}
