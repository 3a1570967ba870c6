/*
 * Holds a composer text field's value and whether it spans several lines, and reports each change
 * by property name, which NfcRecordModel answers by rebuilding the message.
 */
using System.Xml.Serialization;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// Composer field holding free text, on one line or several.
    /// </summary>
    public class NfcRecordItemString : NfcRecordItem
    {
        private string _text;
        private bool _multiline;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        public bool Multiline
        {
            get { return _multiline; }
            set
            {
                _multiline = value;
                OnPropertyChanged("Multiline");
            }
        }

        /// <summary>
        /// Written as an xml:space attribute with the value preserve, which asks XML readers to
        /// keep the spaces and line breaks inside Text.
        /// </summary>
        [XmlAttribute("xml:space")] public string Space = "preserve";
    }
}
