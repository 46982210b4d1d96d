/*
 * Two origins for a native process: Started, the default zero value, or Attached.
 */
namespace Core.Framework.Extension.ExternalProcess
{
    public enum NativeProcessOrigin
    {
        Started,
        Attached
    }
}
