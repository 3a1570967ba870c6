/*
 * Finds Foursquare venues near the phone, or by name, and turns a chosen venue into an NFC
 * smart-poster record that points at its Foursquare page. On load it checks the app's location
 * permission and starts one GeoCoordinateWatcher. Once a position is known, it runs a 500 m nearby
 * search. The app bar button switches to a search grid, where Enter runs a 2500 m name search
 * around the same coordinates. Both searches share the foursquare WebClient field, which is
 * replaced per request, and the app bar caption doubles as the mode flag read by the back key
 * handler. Tapping a venue builds the record, files it in the app's history and opens the
 * tag-writing page.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Newtonsoft.Json;
using System.Device.Location;
using DalvoNor.Foursquare;
using System.Net.NetworkInformation;
using DalvoNor.Resources;
using Windows.Storage.Streams;
using DalvoNor.FavouriteHistoryClasses;
using NdefLibrary.Ndef;

namespace DalvoNor.XML.SocialPages
{
    public partial class FoursquareCheckinPage : PhoneApplicationPage
    {
        #region Visability
        /// <summary>
        /// Progress indicator for the name search. It shows when Enter submits a query and
        /// collapses when the response arrives or the mode changes.
        /// </summary>
        public Visibility SearchProgressVisibility
        {
            get
            {
                if (SearchGridVisibilityProperty == null)
                {
                    SetValue(SearchProgressVisibilityProperty, Visibility.Collapsed);
                }

                return (Visibility)GetValue(SearchProgressVisibilityProperty);
            }
            set { SetValue(SearchProgressVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SearchProgressVisibilityProperty
            = DependencyProperty.Register("SearchProgressVisibility", typeof(Visibility), typeof(FoursquareCheckinPage), null);

        /// <summary>
        /// Visible only while the name search grid is open. watcher_PositionChanged reads it to
        /// hold back the automatic nearby search in that mode.
        /// </summary>
        public Visibility SearchGridVisibility
        {
            get { return (Visibility)GetValue(SearchGridVisibilityProperty); }
            set { SetValue(SearchGridVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SearchGridVisibilityProperty
            = DependencyProperty.Register("SearchGridVisibility", typeof(Visibility), typeof(FoursquareCheckinPage), null);
        #endregion //Visability

        #region private
        private const string Client_id = "YOUR_FOURSQUARE_CLIENT_ID";
        private const string Client_secret = "YOUR_FOURSQUARE_CLIENT_SECRET";
        /// <summary>
        /// Replaced by a new client for every request. Handlers call CancelAsync on this field, so
        /// only the most recent request can be cancelled.
        /// </summary>
        WebClient foursquare = new WebClient();
        /// <summary>
        /// Holds the tapped venue's page URL. While an Enter press is checked for an empty query,
        /// it briefly holds the space-stripped search text.
        /// </summary>
        string s;
        /// <summary>
        /// Coordinates as invariant-culture strings with five decimals, placed directly into
        /// request URLs. They keep these initial values until the watcher reports a position.
        /// </summary>
        private string m_longitude = "0.00000";
        private string m_latitude = "0.00000";
        string venueName; 
        /// <summary>
        /// Lets the loaded handler set the caption only on the first Loaded, so a later load cannot
        /// overwrite a back caption.
        /// </summary>
        private bool IsAppBarNameSet;
        /// <summary>
        /// Becomes true on the first position event and stays true. Later position changes only
        /// refresh the coordinates.
        /// </summary>
        private bool IsPositionKnown;
        private GeoCoordinateWatcher watcher;
        #endregion //private
        public FoursquareCheckinPage()
        {
            InitializeComponent();
            this.Loaded +=
                new RoutedEventHandler(OnFoursquareCheckinPageLoaded);
        }

        /// <summary>
        /// Hides both the indicator and the search grid on every navigation to the page.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            SearchProgressVisibility = Visibility.Collapsed; 
            SearchGridVisibility = Visibility.Collapsed;
        }
        #region event
        private void OnFoursquareCheckinPageLoaded(object sender, RoutedEventArgs e)
        {
            if (!IsAppBarNameSet)
            {
                // The caption is replaced with the localized search text, because the XAML text is
                // fixed. The search grid sets it to AppResources.back, which OnBackKeyPress checks.
                ApplicationBarIconButton t = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                if (t != null)
                { 
                t.Text = AppResources.search;
                }
                IsAppBarNameSet = true;
            }

            //Show Grid Remove when the page is loaded
            HiderGrid.Visibility = Visibility.Visible;


             // Without the app's location permission the user is told. The page goes back only if
             // the box returns OK.
             if (!(Application.Current as App).AllowGps)
                {
                    MessageBoxResult n = MessageBox.Show(AppResources.noaccesslocationservice, AppResources.Oops, MessageBoxButton.OK);

                    if (n == MessageBoxResult.OK)
                    {
                        this.NavigationService.GoBack();
                    }
                }
             else if (SearchGrid.Visibility == Visibility.Collapsed)
                {
                    //We are in main display
                    m_ListFoursquareVenues.Items.Clear();
                    // In nearby mode the list is cleared and the progress bar shows the searching
                    // text until the response arrives. SelectedSearchWeb makes the list visible
                    // again at its end.
                    m_ListFoursquareVenues.Visibility = Visibility.Collapsed;
                    m_ListFoursquareVenues.IsEnabled = true; 
                    m_ProgBar.Visibility = Visibility.Visible;
                    m_TextBlockVenue.Text = AppResources.searchingfornearbyvenues;  
                    SelectedSearchWeb(); 
                }
             
        }

        private void SelectedSearchWeb()
        {
            // As on the Twitter-style check, a missing network shows a message and goes back.
            // Execution still continues into the watcher setup below.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBoxResult n = MessageBox.Show(AppResources.nointernetconnection, AppResources.Oops, MessageBoxButton.OK);

                if (n == MessageBoxResult.OK || n == MessageBoxResult.None)
                {
                    this.NavigationService.GoBack();
                }

            }

            //We are use a gps cordinet watcher
            if (watcher == null)
            {
                // Created once per page instance. High accuracy with a 20 m movement threshold
                // limits position events to moves of at least 20 m.
                watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
                watcher.MovementThreshold = 20;

                watcher.StatusChanged += new EventHandler<GeoPositionStatusChangedEventArgs>(watcher_StatusChanged);
                watcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
                watcher.Start();
            }

            // Before the first position event there is nothing to search around, so
            // watcher_PositionChanged starts the first search.
            if (IsPositionKnown)
            {
                startsearch();
            }

            // Runs whether or not a search was started. It closes the name search UI and shows the
            // nearby list.
            SearchProgressVisibility = Visibility.Collapsed;
            SearchGridVisibility = Visibility.Collapsed; 
            m_ListFoursquareVenues.Visibility = Visibility.Visible;
        }

        private void watcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            // Ready and Disabled each show a message, and other statuses are ignored. On Ready,
            // the message depends on whether permission was denied.
            switch (e.Status)
            {
                case GeoPositionStatus.Ready:
                    // Check to see whether the user has disabled the Location Service.
                    if (watcher.Permission == GeoPositionPermission.Denied)
                    {
                        // The user has disabled the Location Service on their device.
                        MessageBox.Show(AppResources.geowatchernoloaccess);
                    }
                    else
                    {
                        MessageBox.Show(AppResources.geowatcherfunction);
                    }
                    break;

                case GeoPositionStatus.Disabled:
                    MessageBox.Show(AppResources.geowatcherdata);
                    break;
            }
        }

        /// <summary>
        /// Stores coordinates with five decimals; the first position also starts the nearby search
        /// that waited for it.
        /// </summary>
        private void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // For example, a latitude of 59.9138688 becomes "59.91387". The invariant culture
            // keeps a decimal point whatever the phone's locale, because the value goes into a
            // URL.
            m_latitude = e.Position.Location.Latitude.ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture);
            m_longitude = e.Position.Location.Longitude.ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture);
            // Starts the nearby search only for the first fix, and only while the name search grid
            // is closed.
            if (!IsPositionKnown && SearchGridVisibility == Visibility.Collapsed)
            {
                startsearch();
            }
            IsPositionKnown = true;
        }
        #endregion //event
        #region Network
        /// <summary>
        /// Start the fource square search
        /// </summary>
        private void startsearch()
        {
            // Start the async web call now
            foursquare = new WebClient();
            foursquare.DownloadStringCompleted += new DownloadStringCompletedEventHandler(OnFoursquareDownloadStringCompleted);
            // Empty query, 500 m radius and browse intent, with the client id and secret sent as
            // query parameters.
            foursquare.DownloadStringAsync(new Uri("https://api.foursquare.com/v2/venues/search?ll=" + m_latitude + "," + m_longitude + "&query=&radius=500&intent=browse&client_id=" + Client_id + "&client_secret=" + Client_secret + "&v=20120304"));

        }

        private void OnFoursquareDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            // Only a NotFound error is reported. Any other error leaves the progress bar and the
            // list as they were.
            if (e.Error != null)
            {
                // The error is recognised by its exact message text.
                if (e.Error.Message == "The remote server returned an error: NotFound.")
                {
                    foursquare.CancelAsync();
                    m_ProgBar.Visibility = Visibility.Collapsed;
                    MessageBox.Show(AppResources.novenues, AppResources.Oops, MessageBoxButton.OK);
                }
            }

            if (e.Error == null)
            {
                // On success the progress bar gives way to the venues heading, whatever the venue
                // count turns out to be.
                m_ProgBar.Visibility = Visibility.Collapsed;
                m_TextBlockVenue.Text = AppResources.venues;

                // Use JSON.NET to convert string to class
                string json = e.Result;
                FoursquareResponse myclass = JsonConvert.DeserializeObject<FoursquareResponse>(json);

                // Zero venues shows the no-venues box. Otherwise the list is rebuilt, keeping only
                // venues that have both a name and an id.
                if (myclass.Response.Venues.Count == 0)
                {
                    MessageBox.Show(AppResources.novenues, AppResources.Oops, MessageBoxButton.OK);
                }
                else
                {
                    m_ListFoursquareVenues.Items.Clear();
                    foreach (var venue in myclass.Response.Venues)
                    {

                        if (venue.Name != null)
                        {
                            if (venue.Id != null)
                            {
                                m_ListFoursquareVenues.Items.Add(new VenueItems { VenueName = venue.Name, VenieId = venue.Id });
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// On Item tapped call the fource square URI and move on
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFoursquateItemTap(object sender, System.Windows.Input.GestureEventArgs e)
        {

            // The tapped TextBlock must carry the venue id in Tag and the name in Text. The URL is
            // the fixed venue path plus the id, so an id abc gives .../foursquare-hq/abc.
            TextBlock name = (TextBlock)sender;
            s = "http://foursquare.com/v/foursquare-hq/" + name.Tag.ToString();
            venueName = name.Text; 

            CreateRecord();
        }

        /// <summary>
        /// Clears the nearby list whenever the venue box gets focus.
        /// </summary>
        private void m_TextBoxVenue_GotFocus(object sender, RoutedEventArgs e)
        {
            m_ListFoursquareVenues.Items.Clear();
            m_ListFoursquareVenues.IsEnabled = true; 
        }
        #endregion //Network
        #region WritingRecord
        private void CreateRecord()
        {


            NdefLibrary.Ndef.NdefSpRecord ndefUri;

            NdefMessage message;

            var writer = new DataWriter();

            writer.UnicodeEncoding = UnicodeEncoding.Utf8;


            // Smart-poster record with the venue URL and the DoAction action, titled in English.
            ndefUri = new NdefLibrary.Ndef.NdefSpRecord { Uri = s, NfcAction = NdefSpActRecord.NfcActionType.DoAction };

            ndefUri.AddTitle(new NdefTextRecord { Text = "Foursquare Checkin", LanguageCode = "en" });

            message = new NdefMessage { ndefUri };


            // Create unique key so each tap for history item is diferent
            string key = Guid.NewGuid().ToString("n");


            (Application.Current as App).m_AllFavoriteHistory.Add(
                         new FavoriteHistoryClass("foursquare", "/Assets/Image/icon.foursquare.png", "social", venueName, message.ToByteArray().Length.ToString(), key));
            (Application.Current as App).m_HistoryDictionary.Add(key, message.ToByteArray());


            // The history entry uses the venue name as its title, along with the serialized
            // length. The bytes are stored under the same GUID key before the writer page opens.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=1", UriKind.Relative));
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            #region key Down
            if (e.Key == Key.Enter)
            {
                // Here s only tests for an empty query, so input of only spaces shows
                // emptyrequest. StartSearching reads the box text again, so "pizza bar" is sent as
                // pizza%20bar.
                s = m_TextBoxSearch.Text.Trim();


                s = s.Replace(" ", "");
                if (s.Length > 0)
                {
                    Dispatcher.BeginInvoke(() =>
                    {
                        SearchProgressVisibility = Visibility.Visible;

                    });

                    StartSearching();
                }
                else
                {
                    MessageBox.Show(AppResources.emptyrequest, AppResources.Oops, MessageBoxButton.OK);
                }


                // close Kepad
                IsEnabled = false;
                // Disabling and re-enabling the page takes focus from the text box.
                IsEnabled = true;
            } 
            #endregion // end key down
        }
        #endregion //WritingRecord
        #region Network
        private void StartSearching()
        {
            // Uses the same coordinates as the nearby search, with a 2500 m radius and the escaped
            // query text.
            string url = "https://api.foursquare.com/v2/venues/search?ll=" + m_latitude + "," + m_longitude +
                 "&query=" + Uri.EscapeDataString(m_TextBoxSearch.Text.Trim()) + "&radius=2500&intent=browse&client_id=" + Client_id + "&client_secret=" + Client_secret + "&v=20120304";

            foursquare = new WebClient();
            foursquare.DownloadStringCompleted += new DownloadStringCompletedEventHandler(OnFoursquareDownloadStringSearchCompleted);
            foursquare.DownloadStringAsync(new Uri(url));
        }
        /// <summary>
        /// Search foursquare for a venue name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFoursquareDownloadStringSearchCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            // NotFound gets a fixed message, and any other error shows the exception's own
            // message.
            if (e.Error != null)
            {
                if (e.Error.Message == "The remote server returned an error: NotFound.")
                {
                    foursquare.CancelAsync();

                    MessageBox.Show("Unable to find a matching venue within checkin bounds", "Nokia NFC Writer", MessageBoxButton.OK);
                }
                else
                {
                    MessageBox.Show(e.Error.Message);
                }
            }

            if (e.Error == null)
            {


                string json = e.Result;
                FoursquareResponse myclass = JsonConvert.DeserializeObject<FoursquareResponse>(json);

                if (myclass.Response.Venues.Count == 0)
                {
                    MessageBox.Show(AppResources.novenues, AppResources.Oops, MessageBoxButton.OK);
                }
                else
                {
                    // Results go to m_ListFoursquareVenuesSearch, a separate list from the nearby
                    // one, with the same name and id filter.
                    m_ListFoursquareVenuesSearch.Items.Clear();
                    foreach (var venue in myclass.Response.Venues)
                    {
                        if (venue.Name != null)
                        {
                            if (venue.Id != null)
                            {
                                m_ListFoursquareVenuesSearch.Items.Add(new VenueItems { VenueName = venue.Name, VenieId = venue.Id });
                            }
                        }
                    }

                }
            }
            // Always runs, so the indicator hides on the error path too.
            Dispatcher.BeginInvoke(() =>
         {
             SearchProgressVisibility = Visibility.Collapsed;

         });
        }
        #endregion //Network
        #region Application Bar
        private void OnAppBarButtonClick(object sender, EventArgs e)
        {
            // The sender must be the ApplicationBarIconButton.
            ApplicationBarIconButton appBarButton = (ApplicationBarIconButton)(sender);

            // The button caption tracks the mode: back means the search grid is open.
            if (appBarButton.Text != AppResources.back)
            {
                //Reset for search
                foursquare.CancelAsync();
                // Entering search mode cancels any pending nearby request, sets the caption to
                // back and swaps the nearby list for the search grid and its list.
                appBarButton.Text = AppResources.back;
                m_ListFoursquareVenues.Items.Clear();
                SearchProgressVisibility = Visibility.Collapsed;
                SearchGridVisibility = Visibility.Visible;
                m_ListFoursquareVenues.Visibility = Visibility.Collapsed;
                m_ListFoursquareVenuesSearch.Items.Clear();
                m_ListFoursquareVenuesSearch.Visibility = Visibility.Visible;

                m_ProgBar.Visibility = Visibility.Collapsed;
                m_TextBlockVenue.Visibility = Visibility.Collapsed;

                // Kept so that the back key and the reset can set this button's caption back.
                m_AppBarButton = appBarButton;
            }
            else
            {
                // In search mode, a second click acts like the back key.
                ResetTheVisability();
            }
        }


        #endregion //Application Bar 
        #region Reset for back hardware key
        /// <summary>
        /// Leaves search mode. It cancels the pending request, restores the search caption, shows
        /// the nearby list and starts a new nearby search with the current coordinates.
        /// m_AppBarButton must already be set; both callers reach this point only after a click has
        /// set it.
        /// </summary>
        private void ResetTheVisability()
        {
            foursquare.CancelAsync();
            m_ListFoursquareVenues.Items.Clear();

            m_AppBarButton.Text = AppResources.search;

            m_TextBlockVenue.Visibility = Visibility.Visible;
            m_ListFoursquareVenues.Visibility = Visibility.Visible;

            SearchGridVisibility = Visibility.Collapsed;
            m_ListFoursquareVenuesSearch.Visibility = Visibility.Collapsed;
            startsearch();
        }
        /// <summary>
        /// Reset visibilities back to origianl state for a back key press only if the search box is active
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {

            //Only show search grid if search button has been pressed
            if (null != m_AppBarButton)
            {

                // The back press is consumed only in search mode. Otherwise navigation goes back
                // as usual.
                if (m_AppBarButton.Text == AppResources.back)
                {
                    ResetTheVisability();
                    e.Cancel = true;
                }
            }
            
        }
        #endregion //Reset
        /// <summary>
        /// Clears the name search results whenever the search box gets focus.
        /// </summary>
        private void OnTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            m_ListFoursquareVenuesSearch.Items.Clear();
        }

        /// <summary>
        /// Row item for both venue lists. The tap handler expects VenieId in the tapped TextBlock's
        /// Tag.
        /// </summary>
        public class VenueItems
        {
            public string VenueName { get; set; }
            public string VenieId { get; set; }
        }

    }
}
