// Stand-in for the NDEF library used by the phone apps: the NFC Forum URI record ("U") with its prefix table.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// URI record, TNF NfcRtd, type "U". Payload: one prefix code byte (an index into the 36 entry
    /// table of the URI RTD) and the rest of the URI in UTF-8.
    /// </summary>
    public class NdefUriRecord : NdefRecord
    {
        internal static readonly byte[] UriType = { (byte)'U' };

        private static readonly string[] UriPrefixes =
        {
            "",
            "http://www.",
            "https://www.",
            "http://",
            "https://",
            "tel:",
            "mailto:",
            "ftp://anonymous:anonymous@",
            "ftp://ftp.",
            "ftps://",
            "sftp://",
            "smb://",
            "nfs://",
            "ftp://",
            "dav://",
            "news:",
            "telnet://",
            "imap:",
            "rtsp://",
            "urn:",
            "pop:",
            "sip:",
            "sips:",
            "tftp:",
            "btspp://",
            "btl2cap://",
            "btgoep://",
            "tcpobex://",
            "irdaobex://",
            "file://",
            "urn:epc:id:",
            "urn:epc:tag:",
            "urn:epc:pat:",
            "urn:epc:raw:",
            "urn:epc:",
            "urn:nfc:"
        };

        private string _uri;

        public NdefUriRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(UriType))
        {
        }

        public NdefUriRecord(NdefRecord other) : base(other)
        {
            if (!IsRecordType(other)) throw new NdefException("The record is not a URI record.");
            _uri = DecodeUri(other.Payload);
        }

        [IgnoreDataMember]
        public string Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return EncodeUri(_uri); }
            set { _uri = DecodeUri(value); }
        }

        public static bool IsRecordType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, UriType);
        }

        public override bool CheckIfValid()
        {
            if (string.IsNullOrEmpty(_uri)) throw new NdefException("The URI is missing.");
            return base.CheckIfValid();
        }

        /// <summary>The longest matching prefix of the table is replaced by its code.</summary>
        internal static byte[] EncodeUri(string uri)
        {
            if (uri == null) return null;
            int best = 0;
            for (int i = 1; i < UriPrefixes.Length; i++)
            {
                if (uri.StartsWith(UriPrefixes[i], StringComparison.Ordinal) && UriPrefixes[i].Length > UriPrefixes[best].Length)
                    best = i;
            }
            byte[] rest = Encoding.UTF8.GetBytes(uri.Substring(UriPrefixes[best].Length));
            var payload = new byte[rest.Length + 1];
            payload[0] = (byte)best;
            Array.Copy(rest, 0, payload, 1, rest.Length);
            return payload;
        }

        /// <summary>Codes beyond the table are reserved and read as "no prefix".</summary>
        internal static string DecodeUri(byte[] payload)
        {
            if (payload == null || payload.Length == 0) return null;
            string prefix = payload[0] < UriPrefixes.Length ? UriPrefixes[payload[0]] : string.Empty;
            return prefix + Encoding.UTF8.GetString(payload, 1, payload.Length - 1);
        }
    }
}
