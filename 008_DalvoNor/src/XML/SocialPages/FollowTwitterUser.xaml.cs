/*
 * Lets the user look up Twitter accounts by name and turn a chosen account into an NFC "follow on
 * Twitter" record. On load the page only checks connectivity. Leaving the name box runs a
 * TweetSharp user search, and its results fill m_ListTwetterUsers on the UI thread. Tapping a
 * result stores its text in s and calls CreateRecord. CreateRecord builds a one-record NDEF
 * message, files it in the app-wide favourite/history collections under a fresh GUID key and opens
 * the tag-writing page. The field s is the only state carried from selection to record creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using TweetSharp;
using Newtonsoft.Json; 
using DalvoNor.Facebook;
using DalvoNor.JsonTwi;
using Windows.Phone.Speech.Synthesis;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Net.NetworkInformation;
using DalvoNor.Resources;
using Windows.Storage.Streams;
using DalvoNor.FavouriteHistoryClasses;
using NdefLibrary.Ndef;
using System.Xml.Serialization;

namespace DalvoNor.XML.SocialPages
{
    public partial class FollowTwitterUser : PhoneApplicationPage
    {
         #region Visability
        /// <summary>
        /// Drives the search progress indicator. It is set Visible when a search starts, and
        /// Collapsed on navigation and when the search callback finishes, whether or not the search
        /// succeeded.
        /// </summary>
        public Visibility SearchProgressVisibility
        {
            get { return (Visibility)GetValue(SearchProgressVisibilityProperty); }
            set { SetValue(SearchProgressVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SearchProgressVisibilityProperty
            = DependencyProperty.Register("SearchProgressVisibility", typeof(Visibility), typeof(FollowTwitterUser), null);
        #endregion //Visability
      

        #region local
        /// <summary>
        /// Screen name of the selected user. It stays null until a list item is tapped, so
        /// m_TagImage_Tap ignores taps made before any selection.
        /// </summary>
        string s;
        /// <summary>
        /// Holds the last search response deserialized by TwetterDownloadStringCampleted.
        /// </summary>
        private Response m_result = new Response();
        #endregion local
        public FollowTwitterUser()
        {
            InitializeComponent();

            Loaded += FollowTwitterUser_Loaded;
        }

        /// <summary>
        /// Hides the progress indicator on every navigation to the page, including a return from
        /// the tag-writing page.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            SearchProgressVisibility = Visibility.Collapsed;
        }


        void FollowTwitterUser_Loaded(object sender, RoutedEventArgs e)
        {
            SearchWeb();
        }

        #region network
        private void SearchWeb()
        {
            // With no network the user is told, and the page goes back on either OK or None. With
            // a network nothing more happens here; the search waits for the name box.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBoxResult n = MessageBox.Show(AppResources.nointernetconnection, AppResources.Oops, MessageBoxButton.OK);

                if (n == MessageBoxResult.OK || n == MessageBoxResult.None)
                {
                    this.NavigationService.GoBack();
                }

            }
        }
        #endregion //network

        #region Event Handled
        private void OnTextBoxUriKeyDown(object sender, KeyEventArgs e)
        {
            // Enter only reveals the list and focuses it, which takes focus off the name box.
            if (e.Key == Key.Enter)
            {
                //Ask the user to select a twitter user
                m_ListTwetterUsers.Visibility = Visibility.Visible;
                m_ListTwetterUsers.Focus(); 
            }
        }
        private void m_TagImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Without a prior list tap there is no screen name, so no record is built.
            if (string.IsNullOrEmpty(s))
                return;
            CreateRecord();
        }

        private void OnTextBoxUriFromWebLostFocus(object sender, RoutedEventArgs e)
        {
            // Spaces are removed from the typed name before it goes into the query string.
            string q = "http://search.twitter.com/search.json?q=from:" +
              m_TextBoxUri.Text.Replace(" ", string.Empty) + "&since:2012-01-01";
            StartSeach(q);
        }
     

        private void StartSeach(string SearchThis)
        {
            // The indicator is changed through the dispatcher so that the change runs on the UI
            // thread.
            Dispatcher.BeginInvoke(() =>
            {
                SearchProgressVisibility = Visibility.Visible;


            });
            // Go to https://dev.twitter.com/ to get a set of OAuth credentials. You'll be able
            // to generate an access token and token secret on the same page.

            string consumerKey = "YOUR_TWITTER_CONSUMER_KEY";
            string consumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

            string accessToken = "YOUR_TWITTER_ACCESS_TOKEN";
            string accessTokenSecret = "YOUR_TWITTER_ACCESS_TOKEN_SECRET";

            // Each call creates a new TwitterService and authenticates it with the four
            // credentials above.
            var service = new TwitterService(consumerKey, consumerSecret);
            service.AuthenticateWith(accessToken, accessTokenSecret);

            var options = new SearchForUserOptions();
            // The query is the trimmed box text, with inner spaces kept; up to 200 users are
            // requested per call.
            options.Q = m_TextBoxUri.Text.Trim();
            options.Count = 200;
            // Filled inside the callback and handed to ItemsSource only after every user has been
            // added.
            List<TwitterItem> twitterItems = new List<TwitterItem>();

            service.SearchForUser(options, (users, response) =>
            {
                // Any other status hides the progress bar and tells the user the search failed.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                   
                    // Each returned user becomes a TwitterItem with its screen name and HTTPS
                    // profile image URL, in the order the service returned them.
                    foreach (var user in users)
                    {
                        var tweet = user;
                        Console.WriteLine(tweet.ScreenName);
                        twitterItems.Add(new TwitterItem { UserName = user.ScreenName, ImagePath = user.ProfileImageUrlHttps });
                    }

                    // The callback can arrive off the UI thread, so binding the list and hiding
                    // the indicator go through the Dispatcher. Replacing ItemsSource discards any
                    // earlier results.
                    Dispatcher.BeginInvoke(() =>
                    {
                        m_ListTwetterUsers.ItemsSource = twitterItems;
                        SearchProgressVisibility = Visibility.Collapsed;
                    });

                }
                else
                    Dispatcher.BeginInvoke(() =>
                    {
                        SearchProgressVisibility = Visibility.Collapsed;
                        MessageBox.Show("Unable to preform search at this time.", "Nokia NFC Writer", MessageBoxButton.OK);
                    });
            });
        }


        /// <summary>
        /// Use the twitter api to search for top Tweeters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TwetterDownloadStringCampleted(object sender, DownloadStringCompletedEventArgs e)
        {
         #region local
            // Set when the current result's author is already in inser. It is reset after each
            // result so it never carries over to the next one.
            bool exist = false;
            #endregion local
            if (e.Error != null)
            {

                MessageBox.Show("Unable to preform search at this time.", "Nokia NFC Writer", MessageBoxButton.OK);
            }
            else
            {
                Dictionary<string, string> inser = new Dictionary<string, string>();

                string json = e.Result;
                m_result = JsonConvert.DeserializeObject<Response>(json);

                // A response with zero results shows AppResources.Noresult and leaves the list
                // unchanged.
                if (m_result.Results.Count == 0)
                {
                    MessageBox.Show(AppResources.Noresult);
                }
                else
                {
                    m_ListTwetterUsers.Visibility = Visibility.Visible; 
                    foreach (var itemm in m_result.Results)
                    {

                        // Results with no author or no HTTPS image URL are skipped.
                        if (itemm.FromUser != null)
                        {
                            if (itemm.ProfileImageUrlHttps != null)
                            {

                                // inser records every author already added, so only the first
                                // result per author reaches the list. For example, results from a,
                                // b, a add a and b once each.
                                foreach (KeyValuePair<string, string> item in inser)
                                {
                                    if (item.Key == itemm.FromUser)
                                    {
                                        exist = true;
                                    }
                                }

                               
                                    if (!exist)
                                    {
                                        inser.Add(itemm.FromUser, itemm.ProfileImageUrlHttps);
                                        m_ListTwetterUsers.Items.Add(new TwitterItem { UserName = itemm.FromUser, ImagePath = itemm.ProfileImageUrlHttps });
                                    }
                              
                                exist = false;

                            }
                        }
                    }
                }
            }

            // Runs on both the error and the success path, so the indicator always hides.
            Dispatcher.BeginInvoke(() =>
            {
                SearchProgressVisibility = Visibility.Collapsed;
            });
        }

        private void OnListBoxItemTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The sender must be a TextBlock. Its Text, the shown screen name, becomes s, and the
            // record is created at once.
            TextBlock m_TextBlock = (TextBlock)sender;
            s = m_TextBlock.Text;
            CreateRecord();
     
        }

        private void On_m_TextBoxUri_GotFocus_(object sender, RoutedEventArgs e)
        {
            // Resets the result list whenever the name box gets focus: the list is hidden,
            // re-enabled and given an empty source, and the selected-user text is hidden. Any
            // exception is ignored.
            try
            {
                m_ListTwetterUsers.Visibility = Visibility.Collapsed;
                m_ListTwetterUsers.IsEnabled = true;
                m_ListTwetterUsers.ItemsSource = new List<TwitterItem>();
                m_TexblockSelectedUser.Visibility = Visibility.Collapsed;
            }
            catch (System.Exception)
            {
            }
        }
        #endregion //Event Handled

        /// <summary>
        /// Creates the social record 
        /// </summary>
        #region CreatRecord
        private void CreateRecord()
        {

            NdefLibrary.Ndef.NdefSocialRecord m_NdefUri;

            NdefMessage m_Message;

            var writer = new DataWriter();

            writer.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;


            // Twitter-type social record with the selected name and the DoAction action. AddTitle
            // attaches an English title text.
            m_NdefUri = new NdefSocialRecord
            {

                SocialType = NdefSocialRecord.NfcSocialType.Twitter,
                SocialUserName = s,
                NfcAction = NdefSpActRecord.NfcActionType.DoAction

            };

            m_NdefUri.AddTitle(new NdefTextRecord
            {

                Text =
                    "Follow User on Twitter",
                LanguageCode = "en"
            });

            // The message holds this single record.
            m_Message = new NdefMessage { m_NdefUri };


            // Create unique key so each tap for history item is diferent
            string key = Guid.NewGuid().ToString("n");


            (Application.Current as App).m_AllFavoriteHistory.Add(
                         new FavoriteHistoryClass("twitter", "/Assets/Image/icon.twitter.png", "social", s, m_Message.ToByteArray().Length.ToString(), key));
            (Application.Current as App).m_HistoryDictionary.Add(key, m_Message.ToByteArray());


            // The history entry keeps the type, icon, category, screen name and the serialized
            // byte length as text. The bytes themselves sit in m_HistoryDictionary under the same
            // GUID key before the writer page opens with parameterToWitchIndex=1.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=1", UriKind.Relative));
        }
        #endregion CreatRecord

    }
}
