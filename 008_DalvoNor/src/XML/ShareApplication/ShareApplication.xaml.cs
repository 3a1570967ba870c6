/*
 * Lets the user search an online app catalogue by name, pick a result, and turn it into an NFC
 * launch-app message for the tag writer. Editing ends either on lost focus or on Enter, and
 * SelectedSearchWeb turns the text into a query URL. The asynchronous download fills the list box
 * and keeps the parsed response in m_sar. A tap looks up the button's Tag in m_sar and fills
 * m_ifr. CreateRecord then stores the encoded message under a fresh key in the app-wide history
 * before navigating to the write page. XmlHelper is a separate static XML deserialization helper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using Windows.Storage.Streams;
using System.IO;
using NdefLibrary.Ndef;
using DalvoNor.FavouriteHistoryClasses;
using System.Net;

//pentru serializare
using System.Text;
using System.Xml.Serialization;
using System.Windows.Input;
using DalvoNor.SearchApplication;
using Newtonsoft.Json;
using System.Net.NetworkInformation;

namespace DalvoNor.XML.ShareApplication
{
    public partial class ShareApplication : PhoneApplicationPage
    {
        /// <summary>
        /// Holds the last parsed search response. OnListBoxItemClick searches its Apps list, so it
        /// must hold the results the list box is showing.
        /// </summary>
        SearchApplicationResponce m_sar = new SearchApplicationResponce();
        /// <summary>
        /// Holds the app chosen for the record. CreateRecord reads m_ID and m_Name from it, so it
        /// must be filled before that call.
        /// </summary>
        ItemsFromRequest m_ifr;

        public ShareApplication()
        {
            InitializeComponent();
        }

        private void CreateRecord()
        {
            NdefLaunchAppRecord tempLaunchAppRecord = new NdefLaunchAppRecord();
            Windows.Storage.Streams.DataWriter DataWriterObject = new Windows.Storage.Streams.DataWriter();
            DataWriterObject.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;
            tempLaunchAppRecord = new NdefLaunchAppRecord();
            // m_ID is expected to be the 36-character id cut out in OnListBoxItemClick, and braces
            // are added here, giving {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            tempLaunchAppRecord.AddPlatformAppId("WindowsPhone", "{" + m_ifr.m_ID + "}");
            tempLaunchAppRecord.Arguments = m_ifr.m_Name;
            NdefMessage tempMessage = new NdefMessage { tempLaunchAppRecord };
            // Format "n" gives 32 hex digits without hyphens. The same key links the history
            // entry, which records the message size in bytes, to the raw bytes in
            // m_HistoryDictionary.
            string temp = Guid.NewGuid().ToString("n");
            (App.Current as App).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("searchstore", "/Assets/Image/icon.store.png", "launch app", m_ifr.m_Name, tempMessage.ToByteArray().Length.ToString(), temp));
            (App.Current as App).m_HistoryDictionary.Add(temp, tempMessage.ToByteArray());
            // The message reaches the write page through the shared app collections, and only the
            // index value travels in the query string.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=4", UriKind.Relative));
        }

        private void OnTextBoxUriLostFocus(object sender, RoutedEventArgs e)
        {
            SelectedSearchWeb();
        }

        private void m_TextBoxUri_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Disabling and re-enabling the name box takes keyboard focus away from it, so
                // Enter ends editing the same way tapping elsewhere does.
                this.m_TextBoxAppName.IsEnabled = false;
                this.m_TextBoxAppName.IsEnabled = true;
            }
        }

        private void OnTextBoxUriGotFocus(object sender, RoutedEventArgs e)
        {
            // Refocusing the box starts a fresh search: old results are cleared and hidden until
            // the next download completes.
            this.m_ListBoxApplication.Items.Clear();
            this.m_ListBoxApplication.IsEnabled = true;
            m_ListBoxApplication.Visibility = System.Windows.Visibility.Collapsed;
            this.m_TextBlockSelectedApp.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void SelectedSearchWeb()
        {
            // Without a network the page is left entirely. GoBack runs when the message box
            // returns OK or None.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBoxResult messageBoxResult = MessageBox.Show(DalvoNor.Resources.AppResources.nointernetconnection, DalvoNor.Resources.AppResources.Oops, MessageBoxButton.OK);
                if (messageBoxResult == MessageBoxResult.OK || messageBoxResult == MessageBoxResult.None)
                {
                    NavigationService.GoBack();
                }
                return;
            }
            if (m_TextBoxAppName.Text == "")
            {
                MessageBox.Show(DalvoNor.Resources.AppResources.emptyrequest, DalvoNor.Resources.AppResources.Oops, MessageBoxButton.OK);
                return;
            }
            // EscapeDataString keeps the query valid, e.g. "my app" becomes "my%20app". The
            // service is asked for the first 40 Windows results.
            string stringURL = "http://api.mimvi.com/1.1/search?q=" + Uri.EscapeDataString(m_TextBoxAppName.Text) + "&platform=windows&start=0&count=40";
            StartSearch(stringURL);
        }

        private void StartSearch(string s)
        {
            WebClient webClient = new System.Net.WebClient();
            // A new WebClient is made per search. The handler runs when the download ends, with
            // Error set on failure.
            webClient.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(OnAppSearchDownloadStringCompleted);
            webClient.DownloadStringAsync(new Uri(s));
        }

        private void OnAppSearchDownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs e)
        {
            // On error only a message is shown, and the list is left as it was.
            if (e.Error != null)
            {
                MessageBoxResult messageBoxResult = MessageBox.Show(DalvoNor.Resources.AppResources.errorduringsearching, DalvoNor.Resources.AppResources.Oops, MessageBoxButton.OK);
            }
            if (e.Error == null)
            {
                this.m_ListBoxApplication.Visibility = System.Windows.Visibility.Visible;
                this.m_ListBoxApplication.IsEnabled = true;
                // The JSON body replaces m_sar, which later serves as the lookup table for taps.
                m_sar = JsonConvert.DeserializeObject<SearchApplicationResponce>(e.Result);
                if (m_sar.Apps.Count < 1)
                {
                    MessageBoxResult messageBoxResult = MessageBox.Show(DalvoNor.Resources.AppResources.Noresult, DalvoNor.Resources.AppResources.Oops, MessageBoxButton.OK);
                    return;
                }
                // Items are appended, not replaced. The list is emptied only when the name box
                // regains focus, and m_ifr ends up holding the last result.
                foreach (var app in m_sar.Apps)
                {
                    m_ifr = new ItemsFromRequest();
                    m_ifr.m_ID = app.DownloadUrl;
                    m_ifr.m_Name = app.Title;
                    m_ifr.m_Publisher = app.Author;
                    m_ifr.m_Raiting = app.Rating;
                    m_ifr.m_ImagePath = app.ImageUrl;
                    m_ifr.m_Price = app.Price;
                    this.m_ListBoxApplication.Items.Add(m_ifr);
                }
            }
        }

        private void OnListBoxItemClick(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            foreach (var app in m_sar.Apps)
            {
                // Buttons carry the app's DownloadUrl in Tag, and the first app with an equal URL
                // wins. If none matches, m_ifr keeps its earlier value.
                if (app.DownloadUrl == b.Tag.ToString())
                {
                    m_ifr = new ItemsFromRequest();
                    m_ifr.m_ID = app.DownloadUrl;
                    // Keeps only the last 36 characters, the length of a hyphenated GUID. A URL
                    // shorter than that makes Substring throw ArgumentOutOfRangeException.
                    m_ifr.m_ID = m_ifr.m_ID.Substring(m_ifr.m_ID.Length - 36);
                    m_ifr.m_Name = app.Title;
                    m_ifr.m_Publisher = app.Author;
                    m_ifr.m_Raiting = app.Rating;
                    m_ifr.m_ImagePath = app.ImageUrl;
                    m_ifr.m_Price = app.Price;
                    break;
                }
            }
            CreateRecord();

        }

    }

    internal class XmlHelper
    {
        /// <summary>
        /// Reads the string as UTF-8 bytes and deserializes an object of the given type. Any
        /// exception yields null, so callers must check the result.
        /// </summary>
        public static object DeserializeObject(string xmlString, Type type)
        {
            object objResult = null;

            try
            {
                XmlSerializer xSerializer = new XmlSerializer(type);

                using (MemoryStream ms = new MemoryStream(StringToUTF8ByteArray(xmlString)))
                {
                    using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
                    {
                        objResult = xSerializer.Deserialize(ms);
                    }
                }

                return objResult;
            }
            catch
            {
                return objResult;
            }
        }

        private static Byte[] StringToUTF8ByteArray(string xmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(xmlString);
            return byteArray;
        }
    }

}
