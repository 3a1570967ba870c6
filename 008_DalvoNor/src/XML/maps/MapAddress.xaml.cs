/*
 * Builds an NFC message that opens a map search for an address the user enters. On first
 * navigation a country autocomplete list is filled from a bundled JSON resource. The app-bar
 * buttons and menu are enabled only while the country or address text is non-empty. The app-bar
 * button builds an NDEF social record whose link is a Bing Maps search URL made from the country,
 * address and postal code. The message bytes are stored in the App-wide history under a new GUID
 * key, and the page then moves to the tag-writing page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.IO;
using System.Device.Location;
using Microsoft.Phone.Tasks;
using Facebook;
using System.Text;

using Newtonsoft.Json;
using System.Windows.Input;

using Windows.Storage.Streams;
using Windows.Networking.Proximity;
using DalvoNor.HelperClasses;
using DalvoNor.Resources;
using NdefLibrary.Ndef;
using FlurryWP8SDK;
using DalvoNor.FavouriteHistoryClasses;
using System.Linq;

namespace DalvoNor.XML.maps
{
    public partial class MapAddress : PhoneApplicationPage
    {
        #region Variables

        private string PageTitle = string.Empty;

        /// <summary>
        /// OnNavigatedTo runs on every arrival at the page, back navigation included, so this flag
        /// limits the country load to the first one.
        /// </summary>
        private bool AreItemsLoaded = false;

        private bool IsAppBarNameSet = false;

        string[] searches;

        #endregion Variables

        #region Constructor

        public MapAddress()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(MapAddressLoaded);
           
        }

        #endregion Constructor

        #region Page Loaded

        private void MapAddressLoaded(object sender, RoutedEventArgs e)
        {
            if (!IsAppBarNameSet)
            {
                // Only the first app-bar button is relabelled; if it is not an
                // ApplicationBarIconButton the cast gives null and nothing changes.
                ApplicationBarIconButton appBarButton = ApplicationBar.Buttons[0] as ApplicationBarIconButton;

                if (appBarButton != null)
                    appBarButton.Text = AppResources.write;

                IsAppBarNameSet = false;
            
            }

            // When IsItSpanish returns true the title font becomes 52; otherwise the XAML size
            // stays.
            if (ConstantsFontSize.IsItSpanish())
                m_TextBlockPageTitle.FontSize = 52;
        }

        #endregion

        #region On TextBox Lost Focus

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            CheckTextBoxes();
        }

        #endregion

        #region Page Navigated To

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Load items only if they haven't already been loaded
            if (!AreItemsLoaded)
            {
                #region GetCountries

                // ListOfCountry.txt is read from the app package as JSON, and its Country list is
                // copied in order into searches, which also serves the exact-match check in
                // m_AutoCompleteBox_DropDownClosed.
                StreamResourceInfo streamResourceInfo = Application.GetResourceStream(new Uri("ListOfCountry.txt", UriKind.Relative));
                StreamReader streamReader = new StreamReader(streamResourceInfo.Stream);

                string m_String = streamReader.ReadToEnd().ToString();
                streamReader.Close();

                SearchCountry.SearchCountryResponce m_scr =
                    JsonConvert.DeserializeObject<SearchCountry.SearchCountryResponce>(m_String);

                int i = 0;
                searches = new string[m_scr.Country.Count];

                foreach (string s in m_scr.Country)
                {
                    searches[i] = s;
                    i++;
                }
                m_AutoCompleteBox.ItemsSource = searches;

                #endregion

                AreItemsLoaded = true;
            }
        }

        #endregion Page Navigated To

        #region Check Text Boxes

        private void CheckTextBoxes()
        {
            // The postal code plays no part here; for example, an empty country with address "Main
            // St" still enables the items.
            if (m_AutoCompleteBox.Text != "" ||
                m_TextBloxAddress.Text != "")
            {
                IsEnableItem(true);
            }
            else
            {
                IsEnableItem(false);
            }

        }

        /// <summary>
        /// The same value goes to the menu and to every icon button.
        /// </summary>
        private void IsEnableItem(bool t)
        {
            ApplicationBar.IsMenuEnabled = t;

            foreach (ApplicationBarIconButton ab in ApplicationBar.Buttons)
                ab.IsEnabled = t;
        }

        #endregion

        #region On AppBar Button Click

        private void OnAppBarButtonClick(object sender, EventArgs e)
        {
            StartRecording();
        }

        #endregion

        #region On TextBox KeyDown

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            TextBox t = (TextBox)sender;

            // Turning the box off and back on makes it lose focus once Enter is pressed.
            if (e.Key == Key.Enter)
            {
                t.IsEnabled = false;
                t.IsEnabled = true;
            }

            // The button state is checked only once the text has two or more characters; a
            // one-character entry is handled by OnTextBoxLostFocus.
            if (t.Text.Length > 1)
                CheckTextBoxes();
        }

        #endregion

        #region On Drop Down Closed

        private void m_AutoCompleteBox_DropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            CheckTextBoxes();

            // Focus is dropped only when the text equals a list entry exactly; text not in the
            // list keeps focus.
            if (searches.Contains(m_AutoCompleteBox.Text))
            {
                m_AutoCompleteBox.IsEnabled = false;
                m_AutoCompleteBox.IsEnabled = true;
            }
        }

        #endregion

        #region On AutoComplete Box KeyDown

        private void OnAutoCompleteBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the country box moves the cursor on to the address field.
            if (e.Key == Key.Enter)
                m_TextBloxAddress.Focus();
        }

        #endregion

        #region Text Reording

        /// <summary>
        /// Start Recording Text to Tag
        /// </summary>
        private void StartRecording()
        {
            string GuidKey;

            #region Creating Social Record

            DataWriter writer = new DataWriter();
            writer.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            // The key is made here so the same value can link the favorite entry to the stored
            // message bytes.
            Guid id = Guid.NewGuid();
            GuidKey = id.ToString("n");

            // Fields are joined with single spaces, so country "Spain", address "Gran Via 1" and
            // postal code "28013" give "wp.m.bing.com/maps/search/?q=Spain Gran Via 1 28013"; an
            // empty postal code leaves a trailing space.
            NdefSocialRecord socialRecord = new NdefSocialRecord()
            {
                SocialType = NdefSocialRecord.NfcSocialType.NewCustumSocialLink,
                SocialUserName = "wp.m.bing.com/maps/search/?q=" +
                                              m_AutoCompleteBox.Text.Trim() + " " +
                                              m_TextBloxAddress.Text.Trim()+ " " +
                                              m_TextBoxPostalCode.Text.Trim(),
                 
                NfcAction = NdefSpActRecord.NfcActionType.DoAction
                
            
            
            };

            // The message holds just the social record; its byte length becomes the size text of
            // the favorite entry, and the same bytes go into m_HistoryDictionary.
            NdefMessage m_Send_message = new NdefMessage { socialRecord };

            #endregion Creating Social Record

            #region Adding Favourite History

            (Application.Current as App).m_AllFavoriteHistory.Add(
              new FavoriteHistoryClass("shareaddress", "/Assets/Image/icon.map.png", "map",
              m_AutoCompleteBox.Text.Trim()+" "+m_TextBloxAddress.Text.Trim(),
            m_Send_message.ToByteArray().Length.ToString(), GuidKey)
            );

            (Application.Current as App).m_HistoryDictionary.Add(GuidKey, m_Send_message.ToByteArray());

            #endregion Adding Favourite History

            // Query value 3 is what this page passes to the tag-writing page; the launch-app page
            // passes 4.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=3", UriKind.Relative));
        }

        #endregion
    }
}
