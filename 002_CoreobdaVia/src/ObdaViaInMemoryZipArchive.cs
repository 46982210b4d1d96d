/*
 * Implements the in-memory zip archive contract as a stub: every add and close call throws
 * PlatformNotSupportedException, and Dispose has nothing to release.
 */
namespace Core.obdaVia
{
	using System;
	using System.IO.Compression;
	using System.Text;
	using Contracts.Internal;

	public class ObdaViaInMemoryZipArchive : IObdaViaInMemoryZipArchive
	{
		public ObdaViaInMemoryZipArchive()
		{
		}

		public void AddStringData(string entryName, string data, Encoding encoding)
		{
			throw new PlatformNotSupportedException();
		}

		public void AddFile(string entryName, byte[] data)
		{
			throw new PlatformNotSupportedException();
		}

		public byte[] CloseAndGetBuffer()
		{
			throw new PlatformNotSupportedException();
		}

		public void Dispose()
		{
		}
	}
}
