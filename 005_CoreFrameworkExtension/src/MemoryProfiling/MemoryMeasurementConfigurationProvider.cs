/*
 * Shared process-wide switch that turns memory tracking on or off, exposed through one singleton
 * instance.
 */
namespace Core.Framework.Extension.MemoryProfiling;

public class MemoryMeasurementConfigurationProvider
{
    private MemoryMeasurementConfigurationProvider()
    {
    }

    public bool IsEnabled { get; set; }

    public static MemoryMeasurementConfigurationProvider Instance { get; } = new ();
}
