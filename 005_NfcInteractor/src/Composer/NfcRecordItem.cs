/*
 * Abstract base of the composer's rows, holding the message type, the record content, a title and
 * the add and remove visibility flags. Title and both flags raise PropertyChanged on every set so
 * bound controls update, but MessageType and RecordContent do not. The XmlInclude attributes let
 * XmlSerializer write and read rows as their concrete subclasses.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using NfcInteractor.Nfc;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// One row of the composer: a record header or one content field of the record above it.
    /// </summary>
    [XmlInclude(typeof(NfcRecordItemHeader)), XmlInclude(typeof(NfcRecordItemString)), XmlInclude(typeof(NfcRecordItemSelect)),
     XmlInclude(typeof(NfcRecordItemButton)), XmlInclude(typeof(NfcRecordItemDate)), XmlInclude(typeof(NfcRecordItemCheckbox)),
     XmlInclude(typeof(NfcRecordItemCheckboxList))]
    public abstract class NfcRecordItem : INotifyPropertyChanged
    {
        private string _title;
        private bool _removeVisible;
        private bool _addVisible;

        public NfcMessageTypes MessageType { get; set; }

        public NfcRecordContents RecordContent { get; set; }

        public string Title
        {
            get { return _title; }
            // The event is raised even when the new title equals the old one.
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public bool RemoveVisible
        {
            get { return _removeVisible; }
            set
            {
                _removeVisible = value;
                OnPropertyChanged("RemoveVisible");
            }
        }

        public bool AddVisible
        {
            get { return _addVisible; }
            set
            {
                _addVisible = value;
                OnPropertyChanged("AddVisible");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a listener removed between the null check and
            // the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
