// Stand-in for the NDEF library used by the phone apps: the NFC Forum Connection Handover select, alternative carrier and error records.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>Handover version, written as one byte: major in the high, minor in the low four bits.</summary>
    public class NdefHandoverVersion
    {
        public ushort Major { get; set; }
        public ushort Minor { get; set; }

        public NdefHandoverVersion()
        {
            Major = 1;
            Minor = 2;
        }

        /// <summary>1.2f gives major 1, minor 2.</summary>
        public NdefHandoverVersion(float version)
        {
            Major = (ushort)Math.Floor(version);
            Minor = (ushort)Math.Round((version - Major) * 10);
        }

        internal byte ToByte()
        {
            if (Major > 15 || Minor > 15) throw new NdefException("Handover version numbers must be between 0 and 15.");
            return (byte)((Major << 4) | Minor);
        }
    }

    /// <summary>
    /// Handover Select, TNF NfcRtd, type "Hs". Payload: the version byte, then an NDEF message with
    /// the alternative carrier records and at most one error record (the message is left out when
    /// there are none).
    /// </summary>
    public class NdefHandoverSelectRecord : NdefRecord
    {
        private static readonly byte[] HsType = Encoding.ASCII.GetBytes("Hs");
        private readonly List<NdefHandoverAlternativeCarrierRecord> _carriers = new List<NdefHandoverAlternativeCarrierRecord>();

        public NdefHandoverSelectRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(HsType))
        {
            HandoverVersion = new NdefHandoverVersion();
        }

        public NdefHandoverSelectRecord(NdefRecord other) : base(other)
        {
            if (!IsHandoverSelectType(other)) throw new NdefException("The record is not a handover select record.");
            Payload = other.Payload;
        }

        public NdefHandoverSelectRecord(NdefHandoverVersion version, NdefHandoverAlternativeCarrierRecord carrier) : this()
        {
            HandoverVersion = version;
            AddHandoverAlternativeCarrierRecord(carrier);
        }

        [IgnoreDataMember]
        public NdefHandoverVersion HandoverVersion { get; set; }

        [IgnoreDataMember]
        public IEnumerable<NdefHandoverAlternativeCarrierRecord> HandoverAlternativeCarrierRecords
        {
            get { return _carriers; }
        }

        [IgnoreDataMember]
        public NdefHandoverErrorRecord HandoverErrorRecord { get; set; }

        public void AddHandoverAlternativeCarrierRecord(NdefHandoverAlternativeCarrierRecord carrier)
        {
            if (carrier == null) throw new NdefException("An alternative carrier must not be null.");
            _carriers.Add(carrier);
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get
            {
                byte version = (HandoverVersion ?? new NdefHandoverVersion()).ToByte();
                var message = new NdefMessage();
                message.AddRange(_carriers);
                if (HandoverErrorRecord != null) message.Add(HandoverErrorRecord);
                if (message.Count == 0) return new[] { version };
                byte[] inner = message.ToByteArray();
                var payload = new byte[inner.Length + 1];
                payload[0] = version;
                Array.Copy(inner, 0, payload, 1, inner.Length);
                return payload;
            }
            set
            {
                _carriers.Clear();
                HandoverErrorRecord = null;
                HandoverVersion = null;
                if (value == null || value.Length == 0) return;
                HandoverVersion = new NdefHandoverVersion { Major = (ushort)(value[0] >> 4), Minor = (ushort)(value[0] & 0x0F) };
                if (value.Length == 1) return;
                var inner = new byte[value.Length - 1];
                Array.Copy(value, 1, inner, 0, inner.Length);
                foreach (NdefRecord record in NdefMessage.FromByteArray(inner))
                {
                    if (NdefHandoverAlternativeCarrierRecord.IsCarrierType(record)) _carriers.Add(new NdefHandoverAlternativeCarrierRecord(record));
                    else if (HandoverErrorRecord == null && NdefHandoverErrorRecord.IsErrorType(record)) HandoverErrorRecord = new NdefHandoverErrorRecord(record);
                }
            }
        }

        public override bool CheckIfValid()
        {
            if (HandoverVersion == null) throw new NdefException("The handover version is missing.");
            HandoverVersion.ToByte();
            foreach (var carrier in _carriers) carrier.CheckIfValid();
            if (HandoverErrorRecord != null) HandoverErrorRecord.CheckIfValid();
            return base.CheckIfValid();
        }

        internal static bool IsHandoverSelectType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, HsType);
        }
    }

    /// <summary>
    /// Alternative carrier, type "ac". Payload: carrier power state (low two bits), carrier data
    /// reference (1 byte length + bytes, the ID of the carrier's record), number of auxiliary data
    /// references, each as 1 byte length + bytes.
    /// </summary>
    public class NdefHandoverAlternativeCarrierRecord : NdefRecord
    {
        public enum CarrierPowerStates
        {
            Inactive = 0,
            Active = 1,
            Activating = 2,
            Unknown = 3
        }

        private static readonly byte[] AcType = Encoding.ASCII.GetBytes("ac");
        private readonly List<byte[]> _auxiliaryReferences = new List<byte[]>();

        public NdefHandoverAlternativeCarrierRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(AcType))
        {
            CarrierPowerState = CarrierPowerStates.Active;
        }

        public NdefHandoverAlternativeCarrierRecord(NdefRecord other) : base(other)
        {
            if (!IsCarrierType(other)) throw new NdefException("The record is not an alternative carrier record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public CarrierPowerStates CarrierPowerState { get; set; }

        [IgnoreDataMember]
        public byte[] CarrierDataReference { get; set; }

        [IgnoreDataMember]
        public string CarrierDataReferenceAsString
        {
            get { return CarrierDataReference == null ? null : Encoding.UTF8.GetString(CarrierDataReference); }
        }

        [IgnoreDataMember]
        public List<byte[]> AuxiliaryDataReferenceList
        {
            get { return _auxiliaryReferences; }
        }

        public void AddAuxiliaryDataReference(byte[] reference)
        {
            if (reference == null || reference.Length == 0 || reference.Length > 255)
                throw new NdefException("An auxiliary data reference must have 1 to 255 bytes.");
            _auxiliaryReferences.Add(reference);
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get
            {
                using (var stream = new MemoryStream())
                {
                    stream.WriteByte((byte)((int)CarrierPowerState & 0x03));
                    WriteReference(stream, CarrierDataReference ?? new byte[0]);
                    if (_auxiliaryReferences.Count > 255) throw new NdefException("Too many auxiliary data references.");
                    stream.WriteByte((byte)_auxiliaryReferences.Count);
                    foreach (byte[] reference in _auxiliaryReferences) WriteReference(stream, reference);
                    return stream.ToArray();
                }
            }
            set
            {
                _auxiliaryReferences.Clear();
                CarrierDataReference = null;
                CarrierPowerState = CarrierPowerStates.Unknown;
                if (value == null || value.Length == 0) return;
                int pos = 0;
                CarrierPowerState = (CarrierPowerStates)(value[pos++] & 0x03);
                CarrierDataReference = ReadReference(value, ref pos);
                if (pos >= value.Length) return;
                int count = value[pos++];
                for (int i = 0; i < count; i++) _auxiliaryReferences.Add(ReadReference(value, ref pos));
            }
        }

        public override bool CheckIfValid()
        {
            if (CarrierDataReference == null || CarrierDataReference.Length == 0 || CarrierDataReference.Length > 255)
                throw new NdefException("The carrier data reference must have 1 to 255 bytes.");
            return base.CheckIfValid();
        }

        internal static bool IsCarrierType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, AcType);
        }

        private static void WriteReference(Stream stream, byte[] reference)
        {
            if (reference.Length > 255) throw new NdefException("A data reference is longer than 255 bytes.");
            stream.WriteByte((byte)reference.Length);
            stream.Write(reference, 0, reference.Length);
        }

        private static byte[] ReadReference(byte[] data, ref int pos)
        {
            if (pos >= data.Length) throw new NdefException("The alternative carrier payload is too short.");
            int length = data[pos++];
            if (pos + length > data.Length) throw new NdefException("The alternative carrier payload is too short.");
            var reference = new byte[length];
            Array.Copy(data, pos, reference, 0, length);
            pos += length;
            return reference;
        }
    }

    /// <summary>
    /// Handover error, type "err". Payload: the reason byte, then the error data: 4 bytes big-endian
    /// for permanent memory constraints, 1 byte for the other reasons.
    /// </summary>
    public class NdefHandoverErrorRecord : NdefRecord
    {
        // Reasons 1 to 3 are the ones the NFC Forum names; every other code reads as Reserved.
        public enum ErrorReasonTypes
        {
            Reserved = 0,
            TemporaryMemoryConstraints = 1,
            PermanentMemoryConstraints = 2,
            CarrierSpecificConstraints = 3
        }

        private static readonly byte[] ErrType = Encoding.ASCII.GetBytes("err");

        public NdefHandoverErrorRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(ErrType))
        {
            ErrorReasonAsType = ErrorReasonTypes.TemporaryMemoryConstraints;
        }

        public NdefHandoverErrorRecord(NdefRecord other) : base(other)
        {
            if (!IsErrorType(other)) throw new NdefException("The record is not a handover error record.");
            Payload = other.Payload;
        }

        [IgnoreDataMember]
        public ErrorReasonTypes ErrorReasonAsType { get; set; }

        [IgnoreDataMember]
        public uint ErrorDataAsNumber { get; set; }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get
            {
                uint data = ErrorDataAsNumber;
                if (ErrorReasonAsType == ErrorReasonTypes.PermanentMemoryConstraints)
                    return new[] { (byte)ErrorReasonAsType, (byte)(data >> 24), (byte)(data >> 16), (byte)(data >> 8), (byte)data };
                return new[] { (byte)ErrorReasonAsType, (byte)data };
            }
            set
            {
                ErrorReasonAsType = ErrorReasonTypes.Reserved;
                ErrorDataAsNumber = 0;
                if (value == null || value.Length == 0) return;
                ErrorReasonAsType = value[0] >= 1 && value[0] <= 3 ? (ErrorReasonTypes)value[0] : ErrorReasonTypes.Reserved;
                uint data = 0;
                for (int i = 1; i < value.Length && i <= 4; i++) data = (data << 8) | value[i];
                ErrorDataAsNumber = data;
            }
        }

        public override bool CheckIfValid()
        {
            if (ErrorReasonAsType != ErrorReasonTypes.PermanentMemoryConstraints && ErrorDataAsNumber > 255)
                throw new NdefException("The error data of this reason must fit one byte.");
            return base.CheckIfValid();
        }

        internal static bool IsErrorType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, ErrType);
        }
    }
}
