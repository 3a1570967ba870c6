/*
 * A composer list item that holds box text, button text and a flag for showing the box. Each
 * setter raises OnPropertyChanged with its property name, even when the value has not changed.
 */
using System.Xml.Serialization;

namespace NfcInteractor.Composer
{
    public class NfcRecordItemButton : NfcRecordItem
    {
        private string _boxText;
        private string _buttonText;
        /// <summary>
        /// Starts as true, so the box is visible until BoxTextVisible is set to false.
        /// </summary>
        private bool _boxTextVisible = true;

        public bool BoxTextVisible 
        {
            get { return _boxTextVisible; }
            set
            {
                _boxTextVisible = value;
                OnPropertyChanged("BoxTextVisible");
            }
        }

        public string BoxText
        {
            get { return _boxText; }
            set
            {
                _boxText = value;
                OnPropertyChanged("BoxText");
            }
        }

        public string ButtonText
        {
            get { return _buttonText; }
            set
            {
                _buttonText = value;
                OnPropertyChanged("ButtonText");
            }
        }

        /// <summary>
        /// XmlSerializer writes this as an xml:space attribute with the value preserve, which tells
        /// XML readers to keep the whitespace in the element's content.
        /// </summary>
        [XmlAttribute("xml:space")] public string Space = "preserve";
    }
}
