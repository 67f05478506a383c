// Stand-in for Windows.Storage.Streams IInputStream and DataReader (WinRT): a reader that loads
// bytes from an input stream and hands them out.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage.Streams
{
    public interface IInputStream : IDisposable
    {
    }

    /// <summary>The bytes behind an input stream of this assembly.</summary>
    internal interface IStreamSource
    {
        Stream Stream { get; }
    }

    public sealed class DataReader : IDisposable
    {
        private readonly Stream _stream;
        private readonly MemoryStream _loaded = new MemoryStream();

        public DataReader(IInputStream inputStream)
        {
            _stream = ((IStreamSource)inputStream).Stream;
        }

        /// <summary>Loads up to count more bytes; gives the number loaded.</summary>
        public async Task<uint> LoadAsync(uint count)
        {
            var buffer = new byte[count];
            var total = 0;
            int read;
            while (total < buffer.Length && (read = await _stream.ReadAsync(buffer, total, buffer.Length - total)) > 0)
            {
                total += read;
            }
            var position = _loaded.Position;
            _loaded.Seek(0, SeekOrigin.End);
            _loaded.Write(buffer, 0, total);
            _loaded.Position = position;
            return (uint)total;
        }

        /// <summary>Fills value with loaded bytes; throws when fewer are loaded.</summary>
        public void ReadBytes(byte[] value)
        {
            if (_loaded.Length - _loaded.Position < value.Length)
            {
                throw new InvalidOperationException("Not enough bytes loaded.");
            }
            _loaded.Read(value, 0, value.Length);
        }

        public void Dispose()
        {
            _loaded.Dispose();
        }
    }
}
