using System.IO;

namespace Core.Framework.Extension.Extensions
{
	public static class StreamExtensions
	{
		/// <summary>
		/// Set stream position to position 0, resetting the stream to it's starting state where possible.
		/// </summary>
		/// <param name="stream">Stream to reset.</param>
		/// <returns>Same stream, with the position reset.</returns>
		public static Stream ResetPosition(this Stream stream)
		{
			// Non-seekable streams such as network streams are returned unchanged, so callers
			// cannot assume position 0 afterwards.
			if (stream.CanSeek)
				stream.Position = 0;

			return stream;
		}
	}
}
