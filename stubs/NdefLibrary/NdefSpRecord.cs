// Stand-in for the NDEF library used by the phone apps: the NFC Forum Smart Poster record ("Sp") and its action, size and type records.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Smart Poster, TNF NfcRtd, type "Sp". Its payload is itself an NDEF message: one URI record,
    /// any number of Text records as titles, and at most one each of the action ("act"), size ("s")
    /// and type ("t") records. Other records found inside (an icon, for instance) are kept and
    /// written back after these.
    /// </summary>
    public class NdefSpRecord : NdefRecord
    {
        private static readonly byte[] SpType = { (byte)'S', (byte)'p' };

        public static byte[] SmartPosterType
        {
            get { return NdefTools.Copy(SpType); }
        }

        private NdefUriRecord _uriRecord;
        private readonly List<NdefTextRecord> _titles = new List<NdefTextRecord>();
        private NdefSpActRecord _actRecord;
        private NdefSpSizeRecord _sizeRecord;
        private NdefSpMimeTypeRecord _mimeTypeRecord;
        private readonly List<NdefRecord> _otherRecords = new List<NdefRecord>();

        public NdefSpRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(SpType))
        {
        }

        public NdefSpRecord(NdefRecord other) : base(other)
        {
            if (!IsSpType(other)) throw new NdefException("The record is not a smart poster record.");
            ParseSpPayload(other.Payload);
        }

        /// <summary>For the smart URI record, which also takes a plain URI record.</summary>
        internal NdefSpRecord(NdefRecord other, bool acceptUriRecord) : base(other)
        {
            if (acceptUriRecord && NdefUriRecord.IsRecordType(other))
            {
                _uriRecord = new NdefUriRecord(other);
                _uriRecord.Id = null;
                return;
            }
            if (!IsSpType(other)) throw new NdefException("The record is neither a smart poster nor a URI record.");
            ParseSpPayload(other.Payload);
        }

        [IgnoreDataMember]
        public string Uri
        {
            get { return _uriRecord == null ? null : _uriRecord.Uri; }
            set
            {
                if (_uriRecord == null) _uriRecord = new NdefUriRecord();
                _uriRecord.Uri = value;
            }
        }

        public void SetUri(NdefUriRecord uri)
        {
            _uriRecord = uri;
        }

        public void AddTitle(NdefTextRecord title)
        {
            if (title == null) throw new NdefException("A title must not be null.");
            _titles.Add(title);
        }

        public int TitleCount()
        {
            return _titles.Count;
        }

        [IgnoreDataMember]
        public IEnumerable<NdefTextRecord> Titles
        {
            get { return _titles; }
        }

        public bool ActionInUse()
        {
            return _actRecord != null;
        }

        /// <summary>Setting the action adds the action record; without one the poster reads as DoAction.</summary>
        [IgnoreDataMember]
        public NdefSpActRecord.NfcActionType NfcAction
        {
            get { return _actRecord == null ? NdefSpActRecord.NfcActionType.DoAction : _actRecord.NfcAction; }
            set
            {
                if (_actRecord == null) _actRecord = new NdefSpActRecord();
                _actRecord.NfcAction = value;
            }
        }

        public bool SizeInUse()
        {
            return _sizeRecord != null;
        }

        [IgnoreDataMember]
        public uint NfcSize
        {
            get { return _sizeRecord == null ? 0 : _sizeRecord.NfcSize; }
            set
            {
                if (_sizeRecord == null) _sizeRecord = new NdefSpSizeRecord();
                _sizeRecord.NfcSize = value;
            }
        }

        public bool MimeTypeInUse()
        {
            return _mimeTypeRecord != null;
        }

        /// <summary>An empty or null type removes the type record.</summary>
        [IgnoreDataMember]
        public string NfcMimeType
        {
            get { return _mimeTypeRecord == null ? null : _mimeTypeRecord.NfcMimeType; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _mimeTypeRecord = null;
                    return;
                }
                if (_mimeTypeRecord == null) _mimeTypeRecord = new NdefSpMimeTypeRecord();
                _mimeTypeRecord.NfcMimeType = value;
            }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return BuildSpPayload(); }
            set { ParseSpPayload(value); }
        }

        public override bool CheckIfValid()
        {
            if (_uriRecord == null || string.IsNullOrEmpty(_uriRecord.Uri))
                throw new NdefException("A smart poster needs a URI.");
            _uriRecord.CheckIfValid();
            foreach (NdefTextRecord title in _titles) title.CheckIfValid();
            return base.CheckIfValid();
        }

        internal static bool IsSpType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, SpType);
        }

        /// <summary>True when anything beyond the URI is set, so that only a smart poster can hold it.</summary>
        internal bool HasSmartPosterContent
        {
            get
            {
                return _titles.Count > 0 || _actRecord != null || _sizeRecord != null || _mimeTypeRecord != null
                       || _otherRecords.Count > 0 || (_uriRecord != null && _uriRecord.Id != null && _uriRecord.Id.Length > 0);
            }
        }

        internal byte[] UriPayload
        {
            get { return _uriRecord == null ? null : _uriRecord.Payload; }
        }

        internal byte[] BuildSpPayload()
        {
            var message = new NdefMessage();
            if (_uriRecord != null) message.Add(_uriRecord);
            message.AddRange(_titles);
            if (_actRecord != null) message.Add(_actRecord);
            if (_sizeRecord != null) message.Add(_sizeRecord);
            if (_mimeTypeRecord != null) message.Add(_mimeTypeRecord);
            message.AddRange(_otherRecords);
            return message.ToByteArray();
        }

        internal void ParseSpPayload(byte[] payload)
        {
            _uriRecord = null;
            _titles.Clear();
            _actRecord = null;
            _sizeRecord = null;
            _mimeTypeRecord = null;
            _otherRecords.Clear();
            if (payload == null || payload.Length == 0) return;

            foreach (NdefRecord record in NdefMessage.FromByteArray(payload))
            {
                if (_uriRecord == null && NdefUriRecord.IsRecordType(record)) _uriRecord = new NdefUriRecord(record);
                else if (NdefTextRecord.IsTextType(record)) _titles.Add(new NdefTextRecord(record));
                else if (_actRecord == null && NdefSpActRecord.IsActType(record)) _actRecord = new NdefSpActRecord(record);
                else if (_sizeRecord == null && NdefSpSizeRecord.IsSizeType(record)) _sizeRecord = new NdefSpSizeRecord(record);
                else if (_mimeTypeRecord == null && NdefSpMimeTypeRecord.IsMimeTypeType(record)) _mimeTypeRecord = new NdefSpMimeTypeRecord(record);
                else if (record.TypeNameFormat != TypeNameFormatType.Empty) _otherRecords.Add(record);
            }
        }
    }

    /// <summary>
    /// A URI that is written as a plain URI record ("U") while it has nothing else, and as a smart
    /// poster ("Sp") as soon as a title, an action, a size or a type is added. It reads both.
    /// </summary>
    public class NdefSmartUriRecord : NdefSpRecord
    {
        private static readonly byte[] SpTypeBytes = { (byte)'S', (byte)'p' };

        public NdefSmartUriRecord()
        {
        }

        public NdefSmartUriRecord(NdefRecord other) : base(other, true)
        {
        }

        [IgnoreDataMember]
        public override byte[] Type
        {
            get { return HasSmartPosterContent ? NdefTools.Copy(SpTypeBytes) : NdefTools.Copy(NdefUriRecord.UriType); }
            set { }
        }

        /// <summary>A smart poster payload starts with a record header (MB set); a URI payload with a prefix code.</summary>
        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return HasSmartPosterContent ? BuildSpPayload() : UriPayload; }
            set
            {
                if (value != null && value.Length > 0 && (value[0] & 0x80) != 0)
                {
                    ParseSpPayload(value);
                }
                else
                {
                    ParseSpPayload(null);
                    Uri = NdefUriRecord.DecodeUri(value);
                }
            }
        }
    }

    /// <summary>Smart poster action, type "act", one byte: 0 do the action, 1 save for later, 2 open for editing.</summary>
    public class NdefSpActRecord : NdefRecord
    {
        public enum NfcActionType
        {
            DoAction = 0,
            SaveForLaterUse = 1,
            OpenForEditing = 2,
            Rfu = 3
        }

        private static readonly byte[] ActType = Encoding.ASCII.GetBytes("act");
        private NfcActionType _action = NfcActionType.DoAction;

        public NdefSpActRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(ActType))
        {
        }

        public NdefSpActRecord(NdefRecord other) : base(other)
        {
            if (!IsActType(other)) throw new NdefException("The record is not a smart poster action record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public NfcActionType NfcAction
        {
            get { return _action; }
            set { _action = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return new[] { (byte)_action }; }
            set
            {
                if (value == null || value.Length != 1) throw new NdefException("A smart poster action must be one byte.");
                _action = value[0] <= 2 ? (NfcActionType)value[0] : NfcActionType.Rfu;
            }
        }

        internal static bool IsActType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, ActType);
        }
    }

    /// <summary>Smart poster size of the referenced content, type "s", four bytes big-endian.</summary>
    public class NdefSpSizeRecord : NdefRecord
    {
        private static readonly byte[] SizeType = { (byte)'s' };
        private uint _size;

        public NdefSpSizeRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(SizeType))
        {
        }

        public NdefSpSizeRecord(NdefRecord other) : base(other)
        {
            if (!IsSizeType(other)) throw new NdefException("The record is not a smart poster size record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public uint NfcSize
        {
            get { return _size; }
            set { _size = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return new[] { (byte)(_size >> 24), (byte)(_size >> 16), (byte)(_size >> 8), (byte)_size }; }
            set
            {
                if (value == null || value.Length != 4) throw new NdefException("A smart poster size must be four bytes.");
                _size = ((uint)value[0] << 24) | ((uint)value[1] << 16) | ((uint)value[2] << 8) | value[3];
            }
        }

        internal static bool IsSizeType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, SizeType);
        }
    }

    /// <summary>Smart poster MIME type of the referenced content, type "t", the type name in UTF-8.</summary>
    public class NdefSpMimeTypeRecord : NdefRecord
    {
        private static readonly byte[] MimeTypeType = { (byte)'t' };
        private string _mimeType;

        public NdefSpMimeTypeRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(MimeTypeType))
        {
        }

        public NdefSpMimeTypeRecord(NdefRecord other) : base(other)
        {
            if (!IsMimeTypeType(other)) throw new NdefException("The record is not a smart poster type record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public string NfcMimeType
        {
            get { return _mimeType; }
            set { _mimeType = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return _mimeType == null ? null : Encoding.UTF8.GetBytes(_mimeType); }
            set { _mimeType = value == null ? null : Encoding.UTF8.GetString(value); }
        }

        internal static bool IsMimeTypeType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, MimeTypeType);
        }
    }
}
