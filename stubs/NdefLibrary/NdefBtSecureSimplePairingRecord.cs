// Stand-in for the NDEF library used by the phone apps: the Bluetooth secure simple pairing record (MIME application/vnd.bluetooth.ep.oob).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Bluetooth out-of-band pairing data. Payload: total length of the OOB data (2 bytes
    /// little-endian, counting these two bytes), the device address (6 bytes, least significant byte
    /// first), then EIR structures (1 byte length of type + data, 1 byte type, data): class of device
    /// (0x0D, 3 bytes little-endian), hash C (0x0E, 16 bytes), randomizer R (0x0F, 16 bytes), complete
    /// local name (0x09, UTF-8), 16-bit service class UUIDs (0x02 incomplete or 0x03 complete list,
    /// little-endian). Other EIR structures are kept and written back.
    /// </summary>
    public class NdefBtSecureSimplePairingRecord : NdefRecord
    {
        public enum OobDataTypes : byte
        {
            Flags = 0x01,
            IncompleteServiceClassList = 0x02,
            CompleteServiceClassList = 0x03,
            ShortenedLocalName = 0x08,
            CompleteLocalName = 0x09,
            ClassOfDevice = 0x0D,
            SimplePairingHashC = 0x0E,
            SimplePairingRandomizerR = 0x0F
        }

        private const string BtOobMimeType = "application/vnd.bluetooth.ep.oob";
        private byte[] _address;
        private readonly List<byte[]> _otherEirData = new List<byte[]>();

        public NdefBtSecureSimplePairingRecord() : base(TypeNameFormatType.Mime, Encoding.ASCII.GetBytes(BtOobMimeType))
        {
        }

        public NdefBtSecureSimplePairingRecord(NdefRecord other) : base(other)
        {
            if (!IsBtOobType(other)) throw new NdefException("The record is not a Bluetooth pairing record.");
            Payload = other.Payload;
        }

        /// <summary>"00:11:22:33:44:55"; reads colons, dashes, spaces or no separators.</summary>
        [IgnoreDataMember]
        public string BtDeviceAddressString
        {
            get { return _address == null ? null : string.Join(":", _address.Select(b => b.ToString("X2", CultureInfo.InvariantCulture))); }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _address = null;
                    return;
                }
                string hex = new string(value.Where(c => c != ':' && c != '-' && c != ' ').ToArray());
                byte[] address = new byte[6];
                if (hex.Length != 12) throw new NdefException("A Bluetooth address has 12 hex digits.");
                for (int i = 0; i < 6; i++)
                {
                    if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out address[i]))
                        throw new NdefException("A Bluetooth address has 12 hex digits.");
                }
                _address = address;
            }
        }

        [IgnoreDataMember]
        public string CompleteLocalName { get; set; }

        [IgnoreDataMember]
        public BtClassOfDevice ClassOfDevice { get; set; }

        [IgnoreDataMember]
        public BtServiceClasses ServiceClasses { get; set; }

        [IgnoreDataMember]
        public byte[] SimplePairingHashC { get; set; }

        [IgnoreDataMember]
        public byte[] SimplePairingRandomizerR { get; set; }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get
            {
                using (var eir = new MemoryStream())
                {
                    if (ClassOfDevice != null)
                    {
                        uint cod = ClassOfDevice.ToUInt32();
                        WriteEir(eir, (byte)OobDataTypes.ClassOfDevice, new[] { (byte)cod, (byte)(cod >> 8), (byte)(cod >> 16) });
                    }
                    if (SimplePairingHashC != null) WriteEir(eir, (byte)OobDataTypes.SimplePairingHashC, SimplePairingHashC);
                    if (SimplePairingRandomizerR != null) WriteEir(eir, (byte)OobDataTypes.SimplePairingRandomizerR, SimplePairingRandomizerR);
                    if (!string.IsNullOrEmpty(CompleteLocalName)) WriteEir(eir, (byte)OobDataTypes.CompleteLocalName, Encoding.UTF8.GetBytes(CompleteLocalName));
                    if (ServiceClasses != null && ServiceClasses.ServiceClassesAsTypes.Count > 0)
                    {
                        var uuids = new List<byte>();
                        foreach (var serviceClass in ServiceClasses.ServiceClassesAsTypes)
                        {
                            uuids.Add((byte)(ushort)serviceClass);
                            uuids.Add((byte)((ushort)serviceClass >> 8));
                        }
                        WriteEir(eir, (byte)ServiceClasses.DataType, uuids.ToArray());
                    }
                    foreach (byte[] other in _otherEirData) WriteEir(eir, other[0], other.Skip(1).ToArray());

                    byte[] eirData = eir.ToArray();
                    int total = 2 + 6 + eirData.Length;
                    var payload = new byte[total];
                    payload[0] = (byte)total;
                    payload[1] = (byte)(total >> 8);
                    for (int i = 0; i < 6; i++) payload[2 + i] = _address == null ? (byte)0 : _address[5 - i];
                    Array.Copy(eirData, 0, payload, 8, eirData.Length);
                    return payload;
                }
            }
            set
            {
                _address = null;
                CompleteLocalName = null;
                ClassOfDevice = null;
                ServiceClasses = null;
                SimplePairingHashC = null;
                SimplePairingRandomizerR = null;
                _otherEirData.Clear();
                if (value == null || value.Length == 0) return;
                if (value.Length < 8) throw new NdefException("Bluetooth pairing data needs at least length and address.");

                int total = Math.Min(value.Length, value[0] | (value[1] << 8));
                _address = new byte[6];
                for (int i = 0; i < 6; i++) _address[i] = value[7 - i];

                int pos = 8;
                while (pos < total)
                {
                    int length = value[pos];
                    if (length == 0) break;
                    if (pos + 1 + length > total) throw new NdefException("Bluetooth EIR data runs past the pairing data.");
                    byte type = value[pos + 1];
                    var data = new byte[length - 1];
                    Array.Copy(value, pos + 2, data, 0, data.Length);
                    pos += 1 + length;

                    switch ((OobDataTypes)type)
                    {
                        case OobDataTypes.ClassOfDevice:
                            if (data.Length != 3) throw new NdefException("The class of device must be three bytes.");
                            ClassOfDevice = new BtClassOfDevice(data[0] | ((uint)data[1] << 8) | ((uint)data[2] << 16));
                            break;
                        case OobDataTypes.SimplePairingHashC:
                            SimplePairingHashC = data;
                            break;
                        case OobDataTypes.SimplePairingRandomizerR:
                            SimplePairingRandomizerR = data;
                            break;
                        case OobDataTypes.CompleteLocalName:
                            CompleteLocalName = Encoding.UTF8.GetString(data);
                            break;
                        case OobDataTypes.IncompleteServiceClassList:
                        case OobDataTypes.CompleteServiceClassList:
                            ServiceClasses = new BtServiceClasses { DataType = (OobDataTypes)type };
                            for (int i = 0; i + 1 < data.Length; i += 2)
                                ServiceClasses.AddServiceClassType((BtServiceClasses.ServiceClassTypes)(data[i] | (data[i + 1] << 8)));
                            break;
                        default:
                            var other = new byte[data.Length + 1];
                            other[0] = type;
                            Array.Copy(data, 0, other, 1, data.Length);
                            _otherEirData.Add(other);
                            break;
                    }
                }
            }
        }

        public override bool CheckIfValid()
        {
            if (_address == null) throw new NdefException("The Bluetooth device address is missing.");
            if (SimplePairingHashC != null && SimplePairingHashC.Length != 16) throw new NdefException("The simple pairing hash C must be 16 bytes.");
            if (SimplePairingRandomizerR != null && SimplePairingRandomizerR.Length != 16) throw new NdefException("The simple pairing randomizer R must be 16 bytes.");
            return base.CheckIfValid();
        }

        internal static bool IsBtOobType(NdefRecord record)
        {
            return NdefTools.HasTypeIgnoreCase(record, TypeNameFormatType.Mime, BtOobMimeType);
        }

        private static void WriteEir(Stream stream, byte type, byte[] data)
        {
            if (data.Length > 254) throw new NdefException("A Bluetooth EIR entry is longer than 254 bytes.");
            stream.WriteByte((byte)(data.Length + 1));
            stream.WriteByte(type);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Bluetooth class of device, 24 bits: format (bits 0-1), minor device class (bits 2-7), major
        /// device class (bits 8-12), major service classes (bits 13-23). MajorServiceClass holds the
        /// service bits at their place in the 24 bits; MajorDeviceClass the 5-bit number.
        /// </summary>
        public class BtClassOfDevice
        {
            public enum ClassOfDeviceFormatTypes
            {
                Format1 = 0
            }

            [Flags]
            public enum MajorServiceClassTypes : uint
            {
                LimitedDiscoverableMode = 0x002000,
                Positioning = 0x010000,
                Networking = 0x020000,
                Rendering = 0x040000,
                Capturing = 0x080000,
                ObjectTransfer = 0x100000,
                Audio = 0x200000,
                Telephony = 0x400000,
                Information = 0x800000
            }

            public enum MajorDeviceClassTypes : uint
            {
                Miscellaneous = 0,
                Computer = 1,
                Phone = 2,
                LanNetworkAccessPoint = 3,
                AudioVideo = 4,
                Peripheral = 5,
                Imaging = 6,
                Wearable = 7,
                Toy = 8,
                Health = 9,
                Uncategorized = 31
            }

            /// <summary>Every minor device class of every major class, named after its major class.</summary>
            public enum MinorDeviceClassList
            {
                ComputerUncategorized, ComputerDesktop, ComputerServer, ComputerLaptop, ComputerHandheld, ComputerPalmSized, ComputerWearable, ComputerTablet,
                PhoneUncategorized, PhoneCellular, PhoneCordless, PhoneSmartphone, PhoneWiredModem, PhoneIsdnAccess,
                LanFullyAvailable, LanUtilized1To17, LanUtilized17To33, LanUtilized33To50, LanUtilized50To67, LanUtilized67To83, LanUtilized83To99, LanNoServiceAvailable,
                LanUncategorized,
                AudioVideoUncategorized, AudioVideoWearableHeadset, AudioVideoHandsFree, AudioVideoMicrophone, AudioVideoLoudspeaker, AudioVideoHeadphones,
                AudioVideoPortableAudio, AudioVideoCarAudio, AudioVideoSetTopBox, AudioVideoHiFiAudio, AudioVideoVcr, AudioVideoVideoCamera, AudioVideoCamcorder,
                AudioVideoVideoMonitor, AudioVideoVideoDisplayAndLoudspeaker, AudioVideoVideoConferencing, AudioVideoGamingToy,
                PeripheralNotKeyboardNotPointing, PeripheralKeyboard, PeripheralPointingDevice, PeripheralComboKeyboardPointing,
                PeripheralUncategorized, PeripheralJoystick, PeripheralGamepad, PeripheralRemoteControl, PeripheralSensingDevice, PeripheralDigitizerTablet,
                PeripheralCardReader, PeripheralDigitalPen, PeripheralHandheldScanner, PeripheralHandheldGesturalInput,
                ImagingDisplay, ImagingCamera, ImagingScanner, ImagingPrinter,
                WearableWristWatch, WearablePager, WearableJacket, WearableHelmet, WearableGlasses,
                ToyRobot, ToyVehicle, ToyDoll, ToyController, ToyGame,
                HealthUndefined, HealthBloodPressureMonitor, HealthThermometer, HealthWeighingScale, HealthGlucoseMeter, HealthPulseOximeter,
                HealthHeartPulseRateMonitor, HealthDataDisplay, HealthStepCounter, HealthBodyCompositionAnalyzer, HealthPeakFlowMonitor,
                HealthMedicationMonitor, HealthKneeProsthesis, HealthAnkleProsthesis, HealthGenericHealthManager, HealthPersonalMobilityDevice
            }

            /// <summary>One minor class: its major class, whether it sits in the primary (1) or secondary (2) minor field, and its name.</summary>
            public class MinorDeviceClassType
            {
                public byte MajorFieldByte { get; set; }
                public int PrimarySecondary { get; set; }
                public MinorDeviceClassList MinorList { get; set; }
            }

            // Where each minor field sits inside the 6 minor bits: (major, primary/secondary) -> shift, width, flags.
            private struct FieldLayout
            {
                public int Shift, Width;
                public bool Flags;
            }

            private struct MinorEntry
            {
                public MajorDeviceClassTypes Major;
                public int PrimarySecondary;
                public MinorDeviceClassList List;
                public uint Value;
            }

            private static readonly Dictionary<KeyValuePair<MajorDeviceClassTypes, int>, FieldLayout> Layouts = new Dictionary<KeyValuePair<MajorDeviceClassTypes, int>, FieldLayout>
            {
                { Key(MajorDeviceClassTypes.Computer, 1), new FieldLayout { Shift = 0, Width = 6 } },
                { Key(MajorDeviceClassTypes.Phone, 1), new FieldLayout { Shift = 0, Width = 6 } },
                { Key(MajorDeviceClassTypes.LanNetworkAccessPoint, 1), new FieldLayout { Shift = 3, Width = 3 } },
                { Key(MajorDeviceClassTypes.LanNetworkAccessPoint, 2), new FieldLayout { Shift = 0, Width = 3 } },
                { Key(MajorDeviceClassTypes.AudioVideo, 1), new FieldLayout { Shift = 0, Width = 6 } },
                { Key(MajorDeviceClassTypes.Peripheral, 1), new FieldLayout { Shift = 4, Width = 2 } },
                { Key(MajorDeviceClassTypes.Peripheral, 2), new FieldLayout { Shift = 0, Width = 4 } },
                { Key(MajorDeviceClassTypes.Imaging, 1), new FieldLayout { Shift = 2, Width = 4, Flags = true } },
                { Key(MajorDeviceClassTypes.Wearable, 1), new FieldLayout { Shift = 0, Width = 6 } },
                { Key(MajorDeviceClassTypes.Toy, 1), new FieldLayout { Shift = 0, Width = 6 } },
                { Key(MajorDeviceClassTypes.Health, 1), new FieldLayout { Shift = 0, Width = 6 } }
            };

            private static readonly MinorEntry[] MinorTable = BuildMinorTable();

            private uint _minorDeviceClass;

            public BtClassOfDevice()
            {
            }

            internal BtClassOfDevice(uint classOfDevice)
            {
                ClassOfDeviceFormat = (ClassOfDeviceFormatTypes)(classOfDevice & 0x03);
                _minorDeviceClass = (classOfDevice >> 2) & 0x3F;
                MajorDeviceClass = (classOfDevice >> 8) & 0x1F;
                MajorServiceClass = classOfDevice & 0xFFE000;
            }

            public ClassOfDeviceFormatTypes ClassOfDeviceFormat { get; set; }
            public uint MajorServiceClass { get; set; }
            public uint MajorDeviceClass { get; set; }

            public static IEnumerable<MinorDeviceClassType> MinorDeviceClasses
            {
                get { return MinorTable.Select(ToType).ToList(); }
            }

            internal uint ToUInt32()
            {
                return (MajorServiceClass & 0xFFE000) | ((MajorDeviceClass & 0x1F) << 8) | ((_minorDeviceClass & 0x3F) << 2) | ((uint)ClassOfDeviceFormat & 0x03);
            }

            public IEnumerable<MajorServiceClassTypes> MajorServiceClassesAsList()
            {
                return Enum.GetValues(typeof(MajorServiceClassTypes)).Cast<MajorServiceClassTypes>()
                           .Where(serviceClass => (MajorServiceClass & (uint)serviceClass) != 0).ToList();
            }

            public IEnumerable<MinorDeviceClassList> MinorDeviceClassAsEnum(int primarySecondary)
            {
                return CurrentMinorEntries(primarySecondary).Select(entry => entry.List).ToList();
            }

            public IEnumerable<MinorDeviceClassType> MinorDeviceClassAsType(int primarySecondary)
            {
                return CurrentMinorEntries(primarySecondary).Select(ToType).ToList();
            }

            /// <summary>
            /// Writes the given minor classes into their fields; resetMinorClass clears all minor bits
            /// first. Flag fields take every given class, value fields the last one.
            /// </summary>
            public void SetMinorDeviceClassFromEnum(List<MinorDeviceClassList> minorClasses, int primarySecondary, bool resetMinorClass)
            {
                if (resetMinorClass) _minorDeviceClass = 0;
                if (minorClasses == null) return;
                bool cleared = false;
                foreach (MinorDeviceClassList minorClass in minorClasses)
                {
                    MinorEntry entry = MinorTable.FirstOrDefault(e => e.List == minorClass);
                    if (entry.List != minorClass) continue;
                    FieldLayout layout;
                    if (!Layouts.TryGetValue(Key(entry.Major, entry.PrimarySecondary), out layout)) continue;
                    uint mask = ((1u << layout.Width) - 1) << layout.Shift;
                    if (!layout.Flags || !cleared) _minorDeviceClass &= ~mask;
                    cleared = true;
                    _minorDeviceClass |= (entry.Value << layout.Shift) & mask;
                }
            }

            public static int NumDeviceClassesForMajorClass(MajorDeviceClassTypes majorClass)
            {
                return Layouts.Keys.Count(key => key.Key == majorClass);
            }

            public static bool UsesFlagsForMinorClass(MajorDeviceClassTypes majorClass, int primarySecondary)
            {
                FieldLayout layout;
                return Layouts.TryGetValue(Key(majorClass, primarySecondary), out layout) && layout.Flags;
            }

            private IEnumerable<MinorEntry> CurrentMinorEntries(int primarySecondary)
            {
                var major = (MajorDeviceClassTypes)MajorDeviceClass;
                FieldLayout layout;
                if (!Layouts.TryGetValue(Key(major, primarySecondary), out layout)) return new MinorEntry[0];
                uint field = (_minorDeviceClass >> layout.Shift) & ((1u << layout.Width) - 1);
                return MinorTable.Where(e => e.Major == major && e.PrimarySecondary == primarySecondary
                                             && (layout.Flags ? (field & e.Value) != 0 : field == e.Value));
            }

            private static MinorDeviceClassType ToType(MinorEntry entry)
            {
                return new MinorDeviceClassType { MajorFieldByte = (byte)entry.Major, PrimarySecondary = entry.PrimarySecondary, MinorList = entry.List };
            }

            private static KeyValuePair<MajorDeviceClassTypes, int> Key(MajorDeviceClassTypes major, int primarySecondary)
            {
                return new KeyValuePair<MajorDeviceClassTypes, int>(major, primarySecondary);
            }

            // The minor class numbers of the Bluetooth assigned numbers, in table order.
            private static MinorEntry[] BuildMinorTable()
            {
                var table = new List<MinorEntry>();
                Action<MajorDeviceClassTypes, int, MinorDeviceClassList, uint> add =
                    (major, ps, list, value) => table.Add(new MinorEntry { Major = major, PrimarySecondary = ps, List = list, Value = value });

                var computer = new[] { MinorDeviceClassList.ComputerUncategorized, MinorDeviceClassList.ComputerDesktop, MinorDeviceClassList.ComputerServer,
                                       MinorDeviceClassList.ComputerLaptop, MinorDeviceClassList.ComputerHandheld, MinorDeviceClassList.ComputerPalmSized,
                                       MinorDeviceClassList.ComputerWearable, MinorDeviceClassList.ComputerTablet };
                for (uint i = 0; i < computer.Length; i++) add(MajorDeviceClassTypes.Computer, 1, computer[i], i);

                var phone = new[] { MinorDeviceClassList.PhoneUncategorized, MinorDeviceClassList.PhoneCellular, MinorDeviceClassList.PhoneCordless,
                                    MinorDeviceClassList.PhoneSmartphone, MinorDeviceClassList.PhoneWiredModem, MinorDeviceClassList.PhoneIsdnAccess };
                for (uint i = 0; i < phone.Length; i++) add(MajorDeviceClassTypes.Phone, 1, phone[i], i);

                var lan = new[] { MinorDeviceClassList.LanFullyAvailable, MinorDeviceClassList.LanUtilized1To17, MinorDeviceClassList.LanUtilized17To33,
                                  MinorDeviceClassList.LanUtilized33To50, MinorDeviceClassList.LanUtilized50To67, MinorDeviceClassList.LanUtilized67To83,
                                  MinorDeviceClassList.LanUtilized83To99, MinorDeviceClassList.LanNoServiceAvailable };
                for (uint i = 0; i < lan.Length; i++) add(MajorDeviceClassTypes.LanNetworkAccessPoint, 1, lan[i], i);
                add(MajorDeviceClassTypes.LanNetworkAccessPoint, 2, MinorDeviceClassList.LanUncategorized, 0);

                var audioVideo = new[]
                {
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoUncategorized, 0),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoWearableHeadset, 1),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoHandsFree, 2),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoMicrophone, 4),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoLoudspeaker, 5),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoHeadphones, 6),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoPortableAudio, 7),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoCarAudio, 8),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoSetTopBox, 9),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoHiFiAudio, 10),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoVcr, 11),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoVideoCamera, 12),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoCamcorder, 13),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoVideoMonitor, 14),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoVideoDisplayAndLoudspeaker, 15),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoVideoConferencing, 16),
                    new KeyValuePair<MinorDeviceClassList, uint>(MinorDeviceClassList.AudioVideoGamingToy, 18)
                };
                foreach (var item in audioVideo) add(MajorDeviceClassTypes.AudioVideo, 1, item.Key, item.Value);

                var peripheralKind = new[] { MinorDeviceClassList.PeripheralNotKeyboardNotPointing, MinorDeviceClassList.PeripheralKeyboard,
                                             MinorDeviceClassList.PeripheralPointingDevice, MinorDeviceClassList.PeripheralComboKeyboardPointing };
                for (uint i = 0; i < peripheralKind.Length; i++) add(MajorDeviceClassTypes.Peripheral, 1, peripheralKind[i], i);
                var peripheralType = new[] { MinorDeviceClassList.PeripheralUncategorized, MinorDeviceClassList.PeripheralJoystick, MinorDeviceClassList.PeripheralGamepad,
                                             MinorDeviceClassList.PeripheralRemoteControl, MinorDeviceClassList.PeripheralSensingDevice, MinorDeviceClassList.PeripheralDigitizerTablet,
                                             MinorDeviceClassList.PeripheralCardReader, MinorDeviceClassList.PeripheralDigitalPen, MinorDeviceClassList.PeripheralHandheldScanner,
                                             MinorDeviceClassList.PeripheralHandheldGesturalInput };
                for (uint i = 0; i < peripheralType.Length; i++) add(MajorDeviceClassTypes.Peripheral, 2, peripheralType[i], i);

                var imaging = new[] { MinorDeviceClassList.ImagingDisplay, MinorDeviceClassList.ImagingCamera, MinorDeviceClassList.ImagingScanner, MinorDeviceClassList.ImagingPrinter };
                for (int i = 0; i < imaging.Length; i++) add(MajorDeviceClassTypes.Imaging, 1, imaging[i], 1u << i);

                var wearable = new[] { MinorDeviceClassList.WearableWristWatch, MinorDeviceClassList.WearablePager, MinorDeviceClassList.WearableJacket,
                                       MinorDeviceClassList.WearableHelmet, MinorDeviceClassList.WearableGlasses };
                for (uint i = 0; i < wearable.Length; i++) add(MajorDeviceClassTypes.Wearable, 1, wearable[i], i + 1);

                var toy = new[] { MinorDeviceClassList.ToyRobot, MinorDeviceClassList.ToyVehicle, MinorDeviceClassList.ToyDoll, MinorDeviceClassList.ToyController, MinorDeviceClassList.ToyGame };
                for (uint i = 0; i < toy.Length; i++) add(MajorDeviceClassTypes.Toy, 1, toy[i], i + 1);

                var health = new[] { MinorDeviceClassList.HealthUndefined, MinorDeviceClassList.HealthBloodPressureMonitor, MinorDeviceClassList.HealthThermometer,
                                     MinorDeviceClassList.HealthWeighingScale, MinorDeviceClassList.HealthGlucoseMeter, MinorDeviceClassList.HealthPulseOximeter,
                                     MinorDeviceClassList.HealthHeartPulseRateMonitor, MinorDeviceClassList.HealthDataDisplay, MinorDeviceClassList.HealthStepCounter,
                                     MinorDeviceClassList.HealthBodyCompositionAnalyzer, MinorDeviceClassList.HealthPeakFlowMonitor, MinorDeviceClassList.HealthMedicationMonitor,
                                     MinorDeviceClassList.HealthKneeProsthesis, MinorDeviceClassList.HealthAnkleProsthesis, MinorDeviceClassList.HealthGenericHealthManager,
                                     MinorDeviceClassList.HealthPersonalMobilityDevice };
                for (uint i = 0; i < health.Length; i++) add(MajorDeviceClassTypes.Health, 1, health[i], i);

                return table.ToArray();
            }
        }

        /// <summary>The 16-bit service class UUIDs of the device (EIR type 0x02 incomplete or 0x03 complete list).</summary>
        public class BtServiceClasses
        {
            // Service class UUIDs from the Bluetooth assigned numbers.
            public enum ServiceClassTypes : ushort
            {
                SerialPort = 0x1101,
                LanAccessUsingPpp = 0x1102,
                DialupNetworking = 0x1103,
                IrMcSync = 0x1104,
                ObexObjectPush = 0x1105,
                ObexFileTransfer = 0x1106,
                IrMcSyncCommand = 0x1107,
                Headset = 0x1108,
                CordlessTelephony = 0x1109,
                AudioSource = 0x110A,
                AudioSink = 0x110B,
                AvRemoteControlTarget = 0x110C,
                AdvancedAudioDistribution = 0x110D,
                AvRemoteControl = 0x110E,
                AvRemoteControlController = 0x110F,
                Intercom = 0x1110,
                Fax = 0x1111,
                HeadsetAudioGateway = 0x1112,
                Wap = 0x1113,
                WapClient = 0x1114,
                Panu = 0x1115,
                Nap = 0x1116,
                Gn = 0x1117,
                DirectPrinting = 0x1118,
                ReferencePrinting = 0x1119,
                BasicImagingProfile = 0x111A,
                ImagingResponder = 0x111B,
                ImagingAutomaticArchive = 0x111C,
                ImagingReferencedObjects = 0x111D,
                Handsfree = 0x111E,
                HandsfreeAudioGateway = 0x111F,
                DirectPrintingReferenceObjectsService = 0x1120,
                ReflectedUi = 0x1121,
                BasicPrinting = 0x1122,
                PrintingStatus = 0x1123,
                HumanInterfaceDeviceService = 0x1124,
                HardcopyCableReplacement = 0x1125,
                HcrPrint = 0x1126,
                HcrScan = 0x1127,
                CommonIsdnAccess = 0x1128,
                SimAccess = 0x112D,
                PhonebookAccessPce = 0x112E,
                PhonebookAccessPse = 0x112F,
                PhonebookAccess = 0x1130,
                HeadsetHs = 0x1131,
                MessageAccessServer = 0x1132,
                MessageNotificationServer = 0x1133,
                MessageAccessProfile = 0x1134,
                Gnss = 0x1135,
                GnssServer = 0x1136,
                PnpInformation = 0x1200,
                GenericNetworking = 0x1201,
                GenericFileTransfer = 0x1202,
                GenericAudio = 0x1203,
                GenericTelephony = 0x1204,
                UpnpService = 0x1205,
                UpnpIpService = 0x1206,
                EsdpUpnpIpPan = 0x1300,
                EsdpUpnpIpLap = 0x1301,
                EsdpUpnpL2cap = 0x1302,
                VideoSource = 0x1303,
                VideoSink = 0x1304,
                VideoDistribution = 0x1305,
                Hdp = 0x1400,
                HdpSource = 0x1401,
                HdpSink = 0x1402
            }

            private readonly List<ServiceClassTypes> _serviceClasses = new List<ServiceClassTypes>();

            public BtServiceClasses()
            {
                DataType = OobDataTypes.CompleteServiceClassList;
            }

            public OobDataTypes DataType { get; set; }

            public List<ServiceClassTypes> ServiceClassesAsTypes
            {
                get { return _serviceClasses; }
            }

            public void AddServiceClassType(ServiceClassTypes serviceClass)
            {
                _serviceClasses.Add(serviceClass);
            }
        }
    }
}
