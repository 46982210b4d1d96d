/*
 * Defines zip contracts: an entry made of a file name plus encoded bytes, and a service that
 * either builds a whole zip at once or hands out a disposable archive to fill piece by piece.
 */
namespace Core.obdaVia.Contracts.Internal
{
	using System;
	using System.Text;

	public class ZipArchiverEntry
	{
		public ZipArchiverEntry(string fileName, string text, Encoding encoding)
		{
			FileName = fileName;
			// The text is converted to bytes once, here, so Data holds only the encoded bytes and
			// not the string.
			Data = encoding.GetBytes(text);
		}

		public string FileName { get; }
		public byte[] Data { get; }
	}

	public interface IObdaViaZipArchiverService
	{
		bool IsEnabled { get; }
		byte[] CreateZipFile(params ZipArchiverEntry[] entries);
		IObdaViaInMemoryZipArchive CreateInMemoryZipArchive();
	}

	public interface IObdaViaInMemoryZipArchive : IDisposable
	{
		void AddStringData(string entryName, string data, Encoding encoding);
		void AddFile(string entryName, byte[] data);
		byte[] CloseAndGetBuffer();
	}
}
