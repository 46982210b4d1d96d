/*
 * Implements the zip archiver service as a disabled stub: IsEnabled is false, and every member
 * that builds an archive throws PlatformNotSupportedException.
 */
namespace Core.obdaVia
{
	using System;
	using System.Security;
	using Contracts.Internal;

	public class ObdaViaZipArchiverService : IObdaViaZipArchiverService
	{
		// https://github.com/dotnet/coreclr/blob/c5ebf038ed1be2ba702f4c5996f9175974e95805/src/mscorlib/shared/System/Text/ASCIIEncoding.cs#L787
		// https://msdn.microsoft.com/en-us/library/windows/desktop/cc161901.aspx
		private const int EnableUtf8Encoding = 0x00000800;

		public byte[] CreateZipFile(ZipArchiverEntry[] entries)
		{
			throw new PlatformNotSupportedException();
		}

		private byte[] CreateZipFileInternal(ZipArchiverEntry[] entries)
		{
			throw new PlatformNotSupportedException();
		}

		public IObdaViaInMemoryZipArchive CreateInMemoryZipArchive()
		{
			throw new PlatformNotSupportedException();
		}

		/// <summary>
		/// Fixed at false, so a caller that checks it first never reaches the members that throw.
		/// </summary>
		public bool IsEnabled => false;
	}
}
