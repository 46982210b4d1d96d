/*
 * Supplies one process-wide pooled stream manager that keeps at most 32 MiB of idle small blocks
 * and 64 MiB of idle large buffers.
 */
using Microsoft.IO;

namespace Core.Framework.Extension.Serialization;

public static class SharedMemoryStreamManager
{
	public static RecyclableMemoryStreamManager Instance { get; } = new(new RecyclableMemoryStreamManager.Options
	{
		MaximumSmallPoolFreeBytes = MaximumSmallPoolFreeBytes,
		MaximumLargePoolFreeBytes = MaximumLargePoolFreeBytes
	});

	private const long MaximumSmallPoolFreeBytes = 32 * 1024 * 1024;
	private const long MaximumLargePoolFreeBytes = 64 * 1024 * 1024;
}
