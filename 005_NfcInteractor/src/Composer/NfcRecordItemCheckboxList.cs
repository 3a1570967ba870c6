/*
 * Record item that holds a replaceable collection of checkbox options; assigning a new collection
 * raises PropertyChanged so bindings pick up the new instance, while edits inside it notify only
 * through the collection's own events.
 */
using System.Collections.ObjectModel;
using NdefLibrary.Ndef;
using NfcInteractor.Controls;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// Model for a select box with checkboxes.
    /// </summary>
    public class NfcRecordItemCheckboxList : NfcRecordItem
    {
        private ObservableCollection<CheckboxListModel> _checkboxOptions;
        public ObservableCollection<CheckboxListModel> CheckboxOptions
        {
            get { return _checkboxOptions; }
            set
            {
                _checkboxOptions = value;
                OnPropertyChanged("CheckboxOptions");
            }
        }
    }
}
