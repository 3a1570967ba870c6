// Stand-in of the Windows.Storage.Streams input streams and of System.IO.WindowsRuntimeStreamExtensions.AsInputStream for the phone apps.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Storage.Streams
{
    public enum InputStreamOptions
    {
        None = 0
    }

    public interface IInputStream
    {
        Task<IBuffer> ReadAsync(IBuffer buffer, uint count, InputStreamOptions options);
    }

    public interface IRandomAccessStream : IInputStream
    {
        ulong Size { get; }
    }

    /// <summary>A random access stream over a .NET stream: a read fills the caller's buffer and sets its length.</summary>
    internal sealed class StreamAdapter : IRandomAccessStream
    {
        private readonly Stream stream;
        internal StreamAdapter(Stream stream) { this.stream = stream; }

        public ulong Size { get { return (ulong)stream.Length; } }

        public Task<IBuffer> ReadAsync(IBuffer buffer, uint count, InputStreamOptions options)
        {
            int wanted = (int)Math.Min(count, buffer.Capacity);
            buffer.Length = (uint)stream.ReadAtLeast(((ArrayBuffer)buffer).Data.AsSpan(0, wanted), wanted, false);
            return Task.FromResult(buffer);
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static IInputStream AsInputStream(this Stream stream) { return new StreamAdapter(stream); }
    }
}
