/*
 * Registers each instance for memory tracking when it is constructed and unregisters it in its
 * finalizer.
 */
using Core.Framework.Extension.MemoryProfiling;

namespace Core.Framework.Extension.TestInstrumentation;

public class MemoryTrackingObject
{
    public MemoryTrackingObject()
    {
        MemoryMonitorService.Add(this);
    }

    ~MemoryTrackingObject()
    {
        MemoryMonitorService.Remove(this);
    }
}
