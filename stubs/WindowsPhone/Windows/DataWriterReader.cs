// Stand-in of Windows.Storage.Streams' DataWriter and DataReader: bytes written into a buffer and read back out of one.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;

namespace Windows.Storage.Streams
{
    public enum UnicodeEncoding { Utf8 = 0, Utf16LE = 1, Utf16BE = 2 }

    public sealed class DataWriter
    {
        private readonly List<byte> bytes = new List<byte>();

        public UnicodeEncoding UnicodeEncoding { get; set; }

        public void WriteBytes(byte[] value) { bytes.AddRange(value); }

        /// <summary>The bytes written so far, as a buffer; the writer starts empty again.</summary>
        public IBuffer DetachBuffer()
        {
            byte[] data = bytes.ToArray();
            bytes.Clear();
            return data.AsBuffer();
        }
    }

    public sealed class DataReader
    {
        private readonly byte[] data;
        private int position;

        private DataReader(byte[] data) { this.data = data; }

        public UnicodeEncoding UnicodeEncoding { get; set; }
        public uint UnconsumedBufferLength { get { return (uint)(data.Length - position); } }

        public static DataReader FromBuffer(IBuffer buffer) { return new DataReader(buffer.ToArray()); }

        public void ReadBytes(byte[] value)
        {
            if (value.Length > data.Length - position) throw new IndexOutOfRangeException("Not enough bytes in the buffer.");
            Array.Copy(data, position, value, 0, value.Length);
            position += value.Length;
        }
    }
}
