/*
 * A composer list item for a record header. Its constructor sets RecordContent to
 * NfcRecordContents.RecordHeader, and its RecordImage string raises a change notification whenever
 * it is set.
 */
using NfcInteractor.Nfc;

namespace NfcInteractor.Composer
{
    public class NfcRecordItemHeader : NfcRecordItem
    {
        private string _recordImage;

        public string RecordImage
        {
            get { return _recordImage; }
            set
            {
                _recordImage = value;
                OnPropertyChanged("RecordImage");
            }
        }

        public NfcRecordItemHeader() 
        {
            RecordContent = NfcRecordContents.RecordHeader;
        }
    }
}
