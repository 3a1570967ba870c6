#pragma warning disable 1591
namespace NFCToolkit.DataClasses
{
    using Microsoft.Phone.Controls;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Device.Location;
    using NdefLibrary.Ndef;
    using Windows.Phone.Speech.Synthesis;
    using Microsoft.Phone.Info;
    using Windows.Phone.PersonalInformation;
    using Microsoft.Phone.Shell;
    using System.IO.IsolatedStorage;
    using Newtonsoft;
    using Newtonsoft.Json;

    public class CustomersTicketClass
    {
        public string TicketSubject { get; set; }
        public string TicketState { get; set; }
        public string TicketNumber { get; set; }
        /// <summary>
        /// The date stays a string, so callers must format and parse it themselves.
        /// </summary>
        public string Date { get; set; }
        public string TicketBody { get; set; }


    }

}
#pragma warning restore 1591
