/*
 * Positional record pairing a file name with its raw byte content.
 */
namespace Core.obdaVia.Contracts
{
    public record ObdaViaFileEntry(string FileName, byte[] Content);
}
