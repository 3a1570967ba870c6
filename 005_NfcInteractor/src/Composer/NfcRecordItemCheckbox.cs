/*
 * A composer list item holding one boolean, whose setter raises a Checked change notification on
 * every assignment.
 */
namespace NfcInteractor.Composer
{
    public class NfcRecordItemCheckbox : NfcRecordItem
    {
        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                OnPropertyChanged("Checked");
            }
        }

    }
}
