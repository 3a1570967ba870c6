using System.Xml.Serialization;
using NdefExtensions;
using NdefLibrary.Ndef;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// One option of a select field: its caption and the value it stands for (an enum member, a
    /// minor device class, or none).
    /// </summary>
    [XmlInclude(typeof(NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes)),
     XmlInclude(typeof(NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)),
     XmlInclude(typeof(NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes)),
     XmlInclude(typeof(NdefHandoverAlternativeCarrierRecord.CarrierPowerStates)),
     XmlInclude(typeof(NdefHandoverErrorRecord.ErrorReasonTypes)),
     XmlInclude(typeof(NdefBtSecureSimplePairingTools.BluetoothWizardDeviceClass)),
     XmlInclude(typeof(NdefWindowsSettingsRecord.NfcSettingsApp))]
    public class NfcRecordItemSelectModel
    {
        public string Description { get; set; }

        public object DataValue { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
