// Stand-in of Windows.Storage.Streams' DataWriter: bytes written into a buffer.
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
}
