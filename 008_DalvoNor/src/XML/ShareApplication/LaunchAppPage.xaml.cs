/*
 * Loads a list of apps and turns the one the user picks into an NDEF launch-app message. If there
 * is no network, a message box is shown and the page goes back. Otherwise it downloads an XML
 * list, converts it to JSON with Json.NET, deserializes it into m_lar and adds one list item per
 * app. A click looks the app up in m_lar by the button's Tag, keeps it in m_lalbi and calls
 * CreateRecord. CreateRecord stores the message bytes in the App-wide history under a new GUID key
 * and opens the tag-writing page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Net;
using System.Xml.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Microsoft.Phone.Tasks;
using System.Device.Location;
using Microsoft.Phone.Shell;
using Facebook;
using Windows.Storage.Streams;
using Windows.Networking.Proximity;
using DalvoNor.Resources;
using NdefLibrary.Ndef;
using DalvoNor.FavouriteHistoryClasses;
using FlurryWP8SDK;
using DalvoNor.LaunchApplication;
using DalvoNor.XML.maps;
using DalvoNor.HelperClasses;

namespace DalvoNor.XML.ShareApplication
{
    public partial class LaunchAppPage : PhoneApplicationPage
    {
        /// <summary>
        /// Starts as an empty response and is replaced once the download completes;
        /// OnListBoxItemClick searches it by Id.
        /// </summary>
        private LaunchApplicationResponse m_lar = new LaunchApplicationResponse();
        /// <summary>
        /// Last list item built; CreateRecord reads its id and name, so it must be set before
        /// CreateRecord runs.
        /// </summary>
        LaunchAppListBoxItems m_lalbi;

        #region Page Constructor

        public LaunchAppPage()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(LaunchAppPageLoaded);
        }

        #endregion

        #region Page Loaded

        /// <summary>
        /// Page Loaded
        /// </summary>
        private void LaunchAppPageLoaded(object sender, RoutedEventArgs e)
        {
            // If there is no Internet Connection
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBoxResult resultMessage =
                  MessageBox.Show(AppResources.nointernetconnection,
                                  AppResources.Oops,
                                 MessageBoxButton.OK);

                // A result of None is accepted as well, so the page also goes back when the box
                // closes without a button press.
                if (resultMessage == MessageBoxResult.OK
                    || resultMessage == MessageBoxResult.None)
                {
                    NavigationService.GoBack();
                }
            }

            #region If Interner Connection Is available

            else
            {
                m_ProgBar.Visibility = Visibility.Visible;
                m_TextBlockAppStatus.Text = AppResources.searchforapplication;

             
                m_ListBoxLanchApp.Visibility = Visibility.Collapsed;

                // Clearing first stops entries from repeating if Loaded fires again and the list
                // is downloaded once more.
                m_ListBoxLanchApp.Items.Clear();

                StartSearching();

            }
            
            #endregion
        }

        #endregion Page Loaded

        #region Loaded

        private void StartSearching()
        {

            WebClient m_wbc = new WebClient();
            m_wbc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(OnAppSearchDownloadStringCompleted);
            m_wbc.DownloadStringAsync(new Uri("http://apps.example/nfc/apps_top.xml"));

        }

        private void OnAppSearchDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            // On an error the method returns early, so the progress bar stays visible and the list
            // stays collapsed and empty.
            if (e.Error != null)
            {
                MessageBox.Show(AppResources.errorduringsearching, AppResources.Oops, MessageBoxButton.OK);
                return;
            }


            m_ListBoxLanchApp.Visibility = Visibility.Visible;
            m_ListBoxLanchApp.IsEnabled = true;

            // The result string is written out as UTF-8 bytes so that XDocument.Load can read it
            // from a stream.
            byte[] byteArray = Encoding.UTF8.GetBytes(e.Result);
            MemoryStream stream1 = new MemoryStream(byteArray);

            XDocument xml1 = XDocument.Load(stream1);
            // SerializeXNode mirrors the XML element nesting in JSON, which is why the result is
            // reached through m_lar.Apps.App.
            string jsonText1 = JsonConvert.SerializeXNode(xml1);

            this.m_lar = JsonConvert.DeserializeObject<LaunchApplicationResponse>(jsonText1);

            // Each item keeps the app Id, and OnListBoxItemClick matches the clicked button's Tag
            // against these Ids.
            foreach (LaunchApplication.App app in m_lar.Apps.App)
            {
                m_lalbi = new LaunchAppListBoxItems();
                m_lalbi.LaunchAppIconPath = app.Icon;
                m_lalbi.LaunchAppName = app.Title;
                m_lalbi.m_ID = app.Id;

                m_ListBoxLanchApp.Items.Add(m_lalbi);
            }
            m_ProgBar.Visibility = Visibility.Collapsed;
            m_TextBlockAppStatus.Text = AppResources.plaseselectapplication;

        }

        #endregion

        #region On Launch Application ListBox Item Click

        private void OnListBoxItemClick(object sender, RoutedEventArgs e)
        {
            Button m_b = (Button)sender;
      
            // The first app whose Id equals the Tag is rebuilt into m_lalbi and added to the list
            // box again. If none matches, m_lalbi keeps the last item from the download loop.
            foreach (LaunchApplication.App item in m_lar.Apps.App)
            {
                if (item.Id == m_b.Tag.ToString())
                {
                    m_lalbi = new LaunchAppListBoxItems();
                    m_lalbi.LaunchAppIconPath = item.Icon;
                    m_lalbi.LaunchAppName = item.Title;
                    m_lalbi.m_ID = item.Id;

                    m_ListBoxLanchApp.Items.Add(m_lalbi); 
                    break;
                }

            }

            CreateRecord();
           
        }

        #endregion

        #region Text Reording

        /// <summary>
        /// Create Record
        /// </summary>
        private void CreateRecord()
        {
            #region Creating Launch App Record

            DataWriter writer = new DataWriter();
            writer.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;
            NdefLaunchAppRecord launchAppRecord = new NdefLaunchAppRecord();

            // The id is wrapped in braces, so an Id "abc" becomes "{abc}" for the "WindowsPhone"
            // platform; the app name is passed as the launch arguments.
            launchAppRecord.AddPlatformAppId("WindowsPhone", "{" + m_lalbi.m_ID + "}");
            launchAppRecord.Arguments = m_lalbi.LaunchAppName;
            

            NdefMessage m_Send_message = new NdefMessage { launchAppRecord };

            #endregion Creating Launch App Record

            #region Adding Favourite History

            // Format "n" gives 32 hex digits with no hyphens. The same key ties the favorite entry
            // to the message bytes in m_HistoryDictionary.
            Guid id = Guid.NewGuid();
            string GuidKey = id.ToString("n");

            (Application.Current as App).m_AllFavoriteHistory.Add(
                new FavoriteHistoryClass("topapps", "/Assets/Image/icon.store.png", "launch app", m_lalbi.LaunchAppName,
                m_Send_message.ToByteArray().Length.ToString(), GuidKey)
                );
            (Application.Current as App).m_HistoryDictionary.Add(GuidKey, m_Send_message.ToByteArray());

            #endregion Adding Favourite History

            // Query value 4 is what this page passes to the tag-writing page; the map page passes
            // 3.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=4", UriKind.Relative));
        }

        #endregion

       
    }
}
