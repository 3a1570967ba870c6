/*
 * Keeps readable names for the Bluetooth class-of-device and service-class enums, plus a fixed
 * table that maps five wizard device kinds to service bits, a major and minor device class, and a
 * list of service classes. The name dictionaries are built once, when the class is first used, by
 * splitting each enum member's name at its word boundaries. BluetoothWizardSetDeviceClasses looks
 * up the chosen kind in the table and replaces the record's class of device and service classes
 * with newly built ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NdefLibrary.Ndef;
using BtClassOfDevice = NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice;
using ServiceClassTypes = NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes;

namespace NdefExtensions
{
    public static class NdefBtSecureSimplePairingTools
    {
        /// <summary>
        /// Kinds of device the Bluetooth wizard writes a pairing record for.
        /// </summary>
        public enum BluetoothWizardDeviceClass
        {
            /// <summary>
            /// Headset is the only kind whose table entry has the Audio service bit alone.
            /// Headphones and Loudspeaker add Rendering, and Keyboard and Mouse set no service
            /// bits.
            /// </summary>
            Headset,
            Headphones,
            Loudspeaker,
            Keyboard,
            Mouse
        }

        // Every value of each enum has a readable name, so lookups with the indexer do not fail.
        public static readonly Dictionary<BtClassOfDevice.ClassOfDeviceFormatTypes, string> FormatNames = Names<BtClassOfDevice.ClassOfDeviceFormatTypes>();
        /// <summary>
        /// Built by Names, so enum members that share a number appear once, under the name ToString
        /// gives that number.
        /// </summary>
        public static readonly Dictionary<BtClassOfDevice.MajorServiceClassTypes, string> MajorServiceClassNames = Names<BtClassOfDevice.MajorServiceClassTypes>();
        public static readonly Dictionary<BtClassOfDevice.MajorDeviceClassTypes, string> MajorDeviceClassNames = Names<BtClassOfDevice.MajorDeviceClassTypes>();
        public static readonly Dictionary<BtClassOfDevice.MinorDeviceClassList, string> MinorDeviceClassNames = Names<BtClassOfDevice.MinorDeviceClassList>();
        public static readonly Dictionary<ServiceClassTypes, string> ServiceClassNames = Names<ServiceClassTypes>();
        /// <summary>
        /// Wizard kind names are single words, so they pass through Names unchanged, e.g.
        /// "Headphones".
        /// </summary>
        public static readonly Dictionary<BluetoothWizardDeviceClass, string> BluetoothWizardDeviceClassNames = Names<BluetoothWizardDeviceClass>();

        // Service bits, major and (primary) minor device class and service classes of each wizard device.
        private static readonly Dictionary<BluetoothWizardDeviceClass, Tuple<BtClassOfDevice.MajorServiceClassTypes, BtClassOfDevice.MajorDeviceClassTypes, BtClassOfDevice.MinorDeviceClassList, ServiceClassTypes[]>> WizardClasses =
            new Dictionary<BluetoothWizardDeviceClass, Tuple<BtClassOfDevice.MajorServiceClassTypes, BtClassOfDevice.MajorDeviceClassTypes, BtClassOfDevice.MinorDeviceClassList, ServiceClassTypes[]>>
        {
            {BluetoothWizardDeviceClass.Headset, Tuple.Create(BtClassOfDevice.MajorServiceClassTypes.Audio, BtClassOfDevice.MajorDeviceClassTypes.AudioVideo, BtClassOfDevice.MinorDeviceClassList.AudioVideoWearableHeadset, new[] {ServiceClassTypes.Headset, ServiceClassTypes.Handsfree})},
            {BluetoothWizardDeviceClass.Headphones, Tuple.Create(BtClassOfDevice.MajorServiceClassTypes.Audio | BtClassOfDevice.MajorServiceClassTypes.Rendering, BtClassOfDevice.MajorDeviceClassTypes.AudioVideo, BtClassOfDevice.MinorDeviceClassList.AudioVideoHeadphones, new[] {ServiceClassTypes.AudioSink, ServiceClassTypes.AdvancedAudioDistribution})},
            {BluetoothWizardDeviceClass.Loudspeaker, Tuple.Create(BtClassOfDevice.MajorServiceClassTypes.Audio | BtClassOfDevice.MajorServiceClassTypes.Rendering, BtClassOfDevice.MajorDeviceClassTypes.AudioVideo, BtClassOfDevice.MinorDeviceClassList.AudioVideoLoudspeaker, new[] {ServiceClassTypes.AudioSink, ServiceClassTypes.AdvancedAudioDistribution})},
            {BluetoothWizardDeviceClass.Keyboard, Tuple.Create((BtClassOfDevice.MajorServiceClassTypes)0, BtClassOfDevice.MajorDeviceClassTypes.Peripheral, BtClassOfDevice.MinorDeviceClassList.PeripheralKeyboard, new[] {ServiceClassTypes.HumanInterfaceDeviceService})},
            {BluetoothWizardDeviceClass.Mouse, Tuple.Create((BtClassOfDevice.MajorServiceClassTypes)0, BtClassOfDevice.MajorDeviceClassTypes.Peripheral, BtClassOfDevice.MinorDeviceClassList.PeripheralPointingDevice, new[] {ServiceClassTypes.HumanInterfaceDeviceService})}
        };

        /// <summary>
        /// Sets the class of device and the service classes of the record to those of the chosen
        /// kind of device.
        /// </summary>
        public static void BluetoothWizardSetDeviceClasses(ref NdefBtSecureSimplePairingRecord record, BluetoothWizardDeviceClass deviceClass)
        {
            // The indexer throws KeyNotFoundException for any value outside the five table
            // entries, such as an integer cast to the enum.
            var classes = WizardClasses[deviceClass];
            // The flag enums are cast to their raw unsigned numbers, so for Keyboard and Mouse
            // MajorServiceClass is 0.
            var classOfDevice = new BtClassOfDevice {MajorServiceClass = (uint)classes.Item1, MajorDeviceClass = (uint)classes.Item2};
            // The table's single minor class is passed as a one-item list.
            classOfDevice.SetMinorDeviceClassFromEnum(new List<BtClassOfDevice.MinorDeviceClassList> {classes.Item3}, 1, true);
            record.ClassOfDevice = classOfDevice;
            // A fresh BtServiceClasses is assigned before any service class is added, so the
            // record's earlier service classes are dropped, not merged.
            record.ServiceClasses = new NdefBtSecureSimplePairingRecord.BtServiceClasses();
            // Service classes are added in table order, e.g. Headset then Handsfree for a headset.
            foreach (ServiceClassTypes serviceClass in classes.Item4)
                record.ServiceClasses.AddServiceClassType(serviceClass);
        }

        // Names made from the enum names: "AudioVideoWearableHeadset" reads "Audio Video Wearable Headset".
        private static Dictionary<T, string> Names<T>() where T : struct, Enum
        {
            // Distinct keeps ToDictionary from throwing when two members share a number. The regex
            // puts a space between a lower-case letter and a following capital or digit, and
            // between a digit and a following capital, so "PeripheralPointingDevice" becomes
            // "Peripheral Pointing Device". Consecutive capitals stay joined.
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct()
                       .ToDictionary(value => value, value => Regex.Replace(value.ToString(), "(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])", " "));
        }
    }
}
