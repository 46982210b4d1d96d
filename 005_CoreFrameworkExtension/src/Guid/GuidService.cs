/*
 * Produces new random GUIDs through System.Guid.NewGuid, returned as the value itself, as a
 * hyphenated string, or as 32 plain hex digits.
 */
using Core.Autofac.Extension;

namespace Core.Framework.Extension.Guid;

[Export(typeof(IGuidService))]
public class GuidService : IGuidService
{
    public string CreateNewGuidString()
    {
        return System.Guid.NewGuid().ToString();
    }

    public string CreateNewGuidStringWithoutHyphens()
    {
        return System.Guid.NewGuid().ToString("N");
    }

    public System.Guid CreateNewGuid()
    {
        return System.Guid.NewGuid();
    }
}
