/*
 * Keeps recent log lines in a bounded in-memory buffer and returns them as one UTF-8 file entry
 * for reports. Push makes room by dropping the oldest text before appending, so the buffer keeps
 * the newest lines within its maximum capacity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Core.obdaVia.Contracts;

namespace miriNex.Setup.Diagnostic.Targets
{
    public class SetupLoggerMemoryTarget : ISetupLoggerTarget, IObdaViaLogProvider
    {
        private const int DefaultChunkSize = 1000;
        private const int DefaultMaxChunkCount = 1000;
        private const int DefaultInitialChunkCount = 3;
        private static readonly int NewLineLength = Environment.NewLine.Length;
        private readonly StringBuilder _stringBuilder;
        private readonly int _chunkSize;

        public SetupLoggerMemoryTarget()
            : this(DefaultChunkSize, DefaultMaxChunkCount, DefaultInitialChunkCount)
        {
        }

        public SetupLoggerMemoryTarget(int chunkSize, int maxChunkCount, int initialChunkCount)
        {
            _chunkSize = chunkSize;
            // With the defaults, the buffer starts at 3,000 characters and may grow to 1,000,000.
            // The checked keyword makes an overflowing product throw instead of wrapping.
            _stringBuilder = new StringBuilder(initialChunkCount * chunkSize, checked(maxChunkCount * chunkSize));
        }

        public void Push(string message)
        {
            // The size includes the newline that AppendLine adds. A message longer than the whole
            // buffer is dropped silently.
            if (EnsureEnoughBuffer(checked(message.Length + NewLineLength)))
                _stringBuilder.AppendLine(message);
        }

        private bool EnsureEnoughBuffer(int expectedSize)
        {
            if (expectedSize > _stringBuilder.MaxCapacity)
                return false;

            var emptyBuffer = checked(_stringBuilder.MaxCapacity - _stringBuilder.Length);
            // Evicts text from the front until the free space fits the new line.
            while (emptyBuffer < expectedSize)
            {
                RemoveAtLeastFirstChunk();

                emptyBuffer = checked(_stringBuilder.MaxCapacity - _stringBuilder.Length);
            }

            return true;
        }

        public List<ObdaViaFileEntry> GetLogs()
        {
            var logBytes = Encoding.UTF8.GetBytes(_stringBuilder.ToString());

            return new List<ObdaViaFileEntry> { new ObdaViaFileEntry("setup-log.txt", logBytes) };
        }

        private void RemoveAtLeastFirstChunk()
        {
            // Searches for a newline starting at index chunkSize-1, so each eviction drops at
            // least one chunk and ends on a line boundary. With a chunk size of 1000 and the first
            // such newline at 1040, 1041 characters are removed.
            var foundIndex = IndexOf(_stringBuilder, checked(_chunkSize - 1), '\n');
            if (foundIndex > 0 && foundIndex < checked(_stringBuilder.Length - 1))
            {
                _stringBuilder.Remove(0, checked(foundIndex + 1));
                return;
            }

            // If no newline follows, or it is the buffer's last character, the whole buffer is
            // cleared.
            _stringBuilder.Clear();
        }

        private static int IndexOf(StringBuilder builder, int startIndex, char c)
        {
            for (var i = startIndex; i < builder.Length; i = checked(i + 1))
            {
                if (builder[i] == c)
                    return i;
            }

            return -1;
        }
    }
}
