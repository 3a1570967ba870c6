// Stand-in of Windows.Storage.Streams buffers and the WindowsRuntime buffer extensions for the phone apps.
using System;
using Windows.Storage.Streams;

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    /// <summary>A buffer over a byte array.</summary>
    internal sealed class ArrayBuffer : IBuffer
    {
        internal readonly byte[] Data;
        internal ArrayBuffer(byte[] data) { Data = data; Length = (uint)data.Length; }
        public uint Capacity { get { return (uint)Data.Length; } }
        public uint Length { get; set; }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) { return new ArrayBuffer(source); }

        public static byte[] ToArray(this IBuffer source)
        {
            byte[] copy = new byte[source.Length];
            // This casts to ArrayBuffer, so only buffers from AsBuffer work; the library copies
            // from any IBuffer.
            Array.Copy(((ArrayBuffer)source).Data, copy, copy.Length);
            return copy;
        }
    }
}
