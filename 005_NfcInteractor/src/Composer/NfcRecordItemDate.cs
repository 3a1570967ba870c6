/*
 * A composer list item holding a DateTime. Each set raises a Date change notification, and Space
 * is written as an xml:space attribute.
 */
using System;
using System.Xml.Serialization;

namespace NfcInteractor.Composer
{
    public class NfcRecordItemDate : NfcRecordItem
    {
        private DateTime _date;

        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        [XmlAttribute("xml:space")] public string Space = "preserve";
    }
}
