// Stand-in for the NDEF library used by the phone apps: the phone's LaunchApp record, the Android application record and the Nokia accessories record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Launch an app: external type "windows.com:LaunchApp". Payload: number of platforms (2 bytes
    /// big-endian), for each platform its name (1 byte length + UTF-8) and app ID (2 bytes big-endian
    /// length + UTF-8), then the arguments (2 bytes big-endian length + UTF-8).
    /// </summary>
    public class NdefLaunchAppRecord : NdefRecord
    {
        private static readonly byte[] LaunchAppType = Encoding.ASCII.GetBytes("windows.com:LaunchApp");
        private readonly Dictionary<string, string> _platformIds = new Dictionary<string, string>();
        private string _arguments;

        public NdefLaunchAppRecord() : base(TypeNameFormatType.ExtRtd, NdefTools.Copy(LaunchAppType))
        {
        }

        public NdefLaunchAppRecord(NdefRecord other) : base(other)
        {
            if (!IsLaunchAppType(other)) throw new NdefException("The record is not a LaunchApp record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public string Arguments
        {
            get { return _arguments; }
            set { _arguments = value; }
        }

        /// <summary>Platform name to app ID; a platform added again replaces its app ID.</summary>
        [IgnoreDataMember]
        public Dictionary<string, string> PlatformIds
        {
            get { return _platformIds; }
        }

        public void AddPlatformAppId(string platform, string appId)
        {
            if (string.IsNullOrEmpty(platform)) throw new NdefException("The platform name is missing.");
            _platformIds[platform] = appId ?? string.Empty;
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    WriteLength(stream, _platformIds.Count, 2);
                    foreach (var platform in _platformIds)
                    {
                        WriteText(stream, platform.Key, 1);
                        WriteText(stream, platform.Value, 2);
                    }
                    WriteText(stream, _arguments, 2);
                    return stream.ToArray();
                }
            }
            set
            {
                _platformIds.Clear();
                _arguments = null;
                if (value == null || value.Length == 0) return;
                int pos = 0;
                int count = ReadLength(value, ref pos, 2);
                for (int i = 0; i < count; i++)
                {
                    string platform = ReadText(value, ref pos, 1);
                    _platformIds[platform] = ReadText(value, ref pos, 2);
                }
                _arguments = pos < value.Length ? ReadText(value, ref pos, 2) : string.Empty;
            }
        }

        public override bool CheckIfValid()
        {
            if (_platformIds.Count == 0) throw new NdefException("A LaunchApp record needs at least one platform and app ID.");
            return base.CheckIfValid();
        }

        internal static bool IsLaunchAppType(NdefRecord record)
        {
            return NdefTools.HasTypeIgnoreCase(record, TypeNameFormatType.ExtRtd, "windows.com:LaunchApp");
        }

        private static void WriteLength(Stream stream, int length, int size)
        {
            if (length >= (1 << (8 * size))) throw new NdefException("A LaunchApp text is too long.");
            if (size == 2) stream.WriteByte((byte)(length >> 8));
            stream.WriteByte((byte)length);
        }

        private static void WriteText(Stream stream, string text, int lengthSize)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            WriteLength(stream, bytes.Length, lengthSize);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static int ReadLength(byte[] data, ref int pos, int size)
        {
            if (pos + size > data.Length) throw new NdefException("The LaunchApp payload is too short.");
            int length = size == 2 ? (data[pos] << 8) | data[pos + 1] : data[pos];
            pos += size;
            return length;
        }

        private static string ReadText(byte[] data, ref int pos, int lengthSize)
        {
            int length = ReadLength(data, ref pos, lengthSize);
            if (pos + length > data.Length) throw new NdefException("The LaunchApp payload is too short.");
            string text = Encoding.UTF8.GetString(data, pos, length);
            pos += length;
            return text;
        }
    }

    /// <summary>Android application record: external type "android.com:pkg", the package name in UTF-8.</summary>
    public class NdefAndroidAppRecord : NdefRecord
    {
        private static readonly byte[] AndroidAppType = Encoding.ASCII.GetBytes("android.com:pkg");
        private string _packageName;

        public NdefAndroidAppRecord() : base(TypeNameFormatType.ExtRtd, NdefTools.Copy(AndroidAppType))
        {
        }

        public NdefAndroidAppRecord(NdefRecord other) : base(other)
        {
            if (!IsAndroidAppType(other)) throw new NdefException("The record is not an Android application record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public string PackageName
        {
            get { return _packageName; }
            set { _packageName = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return _packageName == null ? null : Encoding.UTF8.GetBytes(_packageName); }
            set { _packageName = value == null ? null : Encoding.UTF8.GetString(value); }
        }

        public override bool CheckIfValid()
        {
            if (string.IsNullOrEmpty(_packageName)) throw new NdefException("The package name is missing.");
            return base.CheckIfValid();
        }

        internal static bool IsAndroidAppType(NdefRecord record)
        {
            return NdefTools.HasTypeIgnoreCase(record, TypeNameFormatType.ExtRtd, "android.com:pkg");
        }
    }

    /// <summary>
    /// Nokia accessory tag. The layout is chosen here, from what the reading app shows: external type
    /// "nokia.com:accessories", payload the product name and then the serial number, each as 1 byte
    /// length + UTF-8.
    /// </summary>
    public class NdefNokiaAccessoriesRecord : NdefRecord
    {
        private static readonly byte[] AccessoriesType = Encoding.ASCII.GetBytes("nokia.com:accessories");
        private string _productName, _serialNumber;

        public NdefNokiaAccessoriesRecord() : base(TypeNameFormatType.ExtRtd, NdefTools.Copy(AccessoriesType))
        {
        }

        public NdefNokiaAccessoriesRecord(NdefRecord other) : base(other)
        {
            if (!IsNokiaAccessoriesType(other)) throw new NdefException("The record is not a Nokia accessories record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        [IgnoreDataMember]
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get
            {
                byte[] product = Encoding.UTF8.GetBytes(_productName ?? string.Empty);
                byte[] serial = Encoding.UTF8.GetBytes(_serialNumber ?? string.Empty);
                if (product.Length > 255 || serial.Length > 255) throw new NdefException("Product name and serial number are limited to 255 bytes.");
                var payload = new byte[2 + product.Length + serial.Length];
                payload[0] = (byte)product.Length;
                Array.Copy(product, 0, payload, 1, product.Length);
                payload[1 + product.Length] = (byte)serial.Length;
                Array.Copy(serial, 0, payload, 2 + product.Length, serial.Length);
                return payload;
            }
            set
            {
                _productName = _serialNumber = null;
                if (value == null || value.Length == 0) return;
                int productLength = value[0];
                if (1 + productLength > value.Length)
                    throw new NdefException("The accessories payload is too short.");
                _productName = Encoding.UTF8.GetString(value, 1, productLength);
                int pos = 1 + productLength;
                if (pos >= value.Length) return;
                int serialLength = value[pos];
                if (pos + 1 + serialLength > value.Length) throw new NdefException("The accessories payload is too short.");
                _serialNumber = Encoding.UTF8.GetString(value, pos + 1, serialLength);
            }
        }

        internal static bool IsNokiaAccessoriesType(NdefRecord record)
        {
            return NdefTools.HasTypeIgnoreCase(record, TypeNameFormatType.ExtRtd, "nokia.com:accessories");
        }
    }
}
