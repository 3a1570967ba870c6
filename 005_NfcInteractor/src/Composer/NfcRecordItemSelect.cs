/*
 * A composer list item for single or multiple choice. SelectOptions holds the choices,
 * SelectedIndex picks one of them for SelectedValue, and SelectedOptions is a separate collection
 * for multiple selections. Every setter raises a change notification named after its property. The
 * constructor installs SummarySelectionDelegate, which joins item descriptions into one
 * comma-separated string.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;


namespace NfcInteractor.Composer
{
    public class NfcRecordItemSelect : NfcRecordItem
    {
        private ObservableCollection<NfcRecordItemSelectModel> _selectOptions;
        private ObservableCollection<NfcRecordItemSelectModel> _selectedOptions;
        private bool _multiSelectEnabled;
        private int _selectedIndex;

        public NfcRecordItemSelect()
        {
            // Items that are not NfcRecordItemSelectModel, or whose Description is empty, are
            // skipped, but the separator depends on the position i rather than on what has already
            // been written. For descriptions A, empty, B the result is "A, B", while for empty, B
            // it is ", B". A null list gives an empty string.
            SummarySelectionDelegate = items =>
            {
                var itemString = string.Empty;

                if (items != null)
                {
                    for (var i = 0; i < items.Count; i++)
                    {
                        var item = items[i] as NfcRecordItemSelectModel;
                        if (item != null && !string.IsNullOrEmpty(item.Description))
                        {
                            if (i > 0)
                                itemString += ", ";
                            itemString += (items[i] as NfcRecordItemSelectModel).Description;
                        }
                    }
                }

                return itemString;
            };
        }

        /// <summary>
        /// XmlIgnore keeps XmlSerializer away from the delegate, and the private setter means only
        /// the constructor assigns it.
        /// </summary>
        [XmlIgnore]
        public Func<IList, string> SummarySelectionDelegate { get; private set; }  //do not serialzie property

        public ObservableCollection<NfcRecordItemSelectModel> SelectOptions
        {
            get { return _selectOptions; }
            set
            {
                _selectOptions = value;
                OnPropertyChanged("SelectOptions");
            }
        }

        public ObservableCollection<NfcRecordItemSelectModel> SelectedOptions
        {
            get { return _selectedOptions; }
            set
            {
                _selectedOptions = value;
                OnPropertyChanged("SelectedOptions");
            }
        }

        public bool MultiSelectEnabled
        {
            get { return _multiSelectEnabled; }
            set
            {
                _multiSelectEnabled = value;
                OnPropertyChanged("MultiSelectEnabled");
            }
        }
        
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Getter for the selected value of a Select or Multi-Select
        /// </summary>
        /// <returns>NfcRecordItemSelectModel - selected by index</returns>
        public NfcRecordItemSelectModel SelectedValue()
        {
            // Returns null instead of throwing when the index is outside SelectOptions, for
            // example -1 or Count. With the default index of 0 it returns the first option. If
            // SelectOptions is null, reading Count throws NullReferenceException.
            if ((SelectedIndex < 0) || (SelectedIndex >= SelectOptions.Count))
                return null;

            return SelectOptions[SelectedIndex];
        }
    }
}
