/*
 * Creates new GUIDs, either as strings with or without hyphens or as values.
 */
namespace Core.Framework.Extension.Guid;

public interface IGuidService
{
    string CreateNewGuidString();

    string CreateNewGuidStringWithoutHyphens();

    System.Guid CreateNewGuid();
}
