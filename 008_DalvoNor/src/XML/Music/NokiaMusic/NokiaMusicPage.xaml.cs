/*
 * Builds a genre-grouped list of top artists and turns a tapped artist into an NFC message for
 * writing to a tag. On load the page checks the network and regional availability. If nothing is
 * cached yet, it asks the music client for all genres and then, for each genre, for ten top
 * artists. Each artist response is flattened into a four-string array in m_Dictionary on the UI
 * thread. Once as many responses as genres have arrived, the dictionary is grouped by genre name
 * and bound to the long list. A tap builds an NDEF social record, stores it in the app-wide
 * history and navigates to the tag-writing page.
 */
using Microsoft.Phone.Controls;
using Nokia.Music.Phone;
using Nokia.Music.Phone.Types;
using DalvoNor.FavouriteHistoryClasses;
using DalvoNor.Genre;
using DalvoNor.HelperClasses;
using DalvoNor.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Windows.Storage.Streams;
using NdefLibrary.Ndef;

namespace DalvoNor.XML.Music.NokiaMusic
{
    public partial class NokiaMusicPage : PhoneApplicationPage
    {
        private const string appID = "YOUR_APP_ID";
        private const string appCODE = "YOUR_APP_CODE";
        /// <summary>
        /// Uses the same two credentials as the CountryResolver created on load.
        /// </summary>
        private MusicClient client = new MusicClient(appID, appCODE);
        private LongListSelectorItemKind m_ItemKind;
        private NokiaMusicListBoxItem NMLI;

        /// <summary>
        /// Keyed by artist id; each value holds country text, genre name, artist name and thumbnail
        /// path at indexes 0 to 3. Because the key is the id, an artist listed under two genres
        /// keeps only the array from whichever response was handled last.
        /// </summary>
        public Dictionary<string, string[]> m_Dictionary = new Dictionary<string,string[]>();
        private ListResponse<Artist> m_NokiaMusicResponce;
        /// <summary>
        /// Counts the artist responses handled so far. It is compared with TotalLoops, the number
        /// of genres requested, to detect that every genre has answered.
        /// </summary>
        private int LoopsSoFar;
        private int TotalLoops;

        // Constructor
        public NokiaMusicPage()
        {
            InitializeComponent();
            Loaded += OnNokiaMusicPageLoaded;
        }

                /// <summary>
                /// Both the network check and the country check report through dialogs. The
                /// availability answer arrives in a callback while the artist loading started below
                /// is already running.
                /// </summary>
                private void OnNokiaMusicPageLoaded(Object sender, RoutedEventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBoxResult m = MessageBox.Show(AppResources.nointernetconnection, AppResources.Oops, MessageBoxButton.OK);
                if (m == MessageBoxResult.OK || m == MessageBoxResult.None)
                {
                    NavigationService.GoBack();
                }
            }

            // The device region is lower-cased before it is passed to the resolver, so "FI"
            // becomes "fi".
            string country = RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLower();
            CountryResolver Resolver = new CountryResolver(appID, appCODE);
            Resolver.CheckAvailability(
                  response =>
                 {
                     // The callback is marshalled to the UI thread before any dialog is shown or
                     // any navigation happens.
                     Dispatcher.BeginInvoke(() =>
                     {
                         if (response.Error != null)
                         {
                             MessageBox.Show(response.Error.Message);
                         }
                         else
                             if (!response.Result)
                             {
                                 // When the region is not served, its display name completes the
                                 // message sentence and the page goes back.
                                 MessageBox.Show(AppResources.NokiaMusicnotavailable+ RegionInfo.CurrentRegion.DisplayName+".", AppResources.Oops, MessageBoxButton.OK);

                                 NavigationService.GoBack();
                             }
                     });
                 }, country);

            // Loaded can fire again when the page is shown anew, so this check stops an already
            // filled dictionary from being requested a second time.
            if (m_Dictionary.Count == 0)
            {
                m_StackPaneLoading.Visibility = Visibility.Visible;
                LoadRecomended();
            }
        }

                protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (ConstantsFontSize.IsItEnglish())
            { }
            else
            {
                m_TextBlockPageTitle.FontSize = ConstantsFontSize.NokiaMusicPageTitleFontSize;
            }
        }

        /// <summary>
        /// Both counters are reset before the genre request, so a new round starts counting from
        /// zero.
        /// </summary>
        private void LoadRecomended()
        {
            TotalLoops = 0;
            LoopsSoFar = 0;
            client.GetGenres(LoadTheGenre);
        }

        /// <summary>
        /// Sends one top-artist request per genre, asking for ten artists from offset 0. TotalLoops
        /// is set before any request goes out, so the completion check in
        /// OnResponceForArtistFromGenre compares against the full genre count.
        /// </summary>
        private void LoadTheGenre(ListResponse<Nokia.Music.Phone.Types.Genre> response)
        {
            if (response.Error != null)
            {
                // The dialog goes through the dispatcher because this code runs inside the
                // client's callback.
                Dispatcher.BeginInvoke(() => MessageBox.Show(response.Error.Message.ToString(), AppResources.Oops, MessageBoxButton.OK));
            }
            else if (response.Result != null)
            {
                TotalLoops = response.Result.Count();
                foreach (var genre in response.Result)
                {
                    client.GetTopArtistsForGenre(OnResponceForArtistFromGenre, genre.Id, 0, 10);
                }
            }
            else
            {
                Dispatcher.BeginInvoke(() => MessageBox.Show(AppResources.Noresult, AppResources.Oops, MessageBoxButton.OK));
            }
        }

        private void OnResponceForArtistFromGenre(ListResponse<Artist> obj)
        {
            // A response with a null Result adds no artists but is still counted, so LoopsSoFar
            // reaches TotalLoops and the loading panel is hidden.
            if (obj != null)
            {
                // All dictionary writes and the counter increment run on the UI thread, so
                // responses are applied one after another and their updates cannot interleave.
                Dispatcher.BeginInvoke(() =>
                {
                    foreach (var item in obj.Result ?? Enumerable.Empty<Artist>())
                    {
                        string[] tmpDiction = new string[4];
                        string  artist_id = string.Empty;

                        if (item.Country != null)
                        {
                            // Index 0 holds display text; it is a single space when no country is
                            // known.
                            tmpDiction[0] = ("country: "+ item.Country);
                        }
                        else
                        {
                            tmpDiction[0] = (" ");
                        }

                        // Only the artist's first genre is used as its group key; when that genre
                        // has a null name, index 1 stays null.
                        if (item.Genres[0].Name != null)
                        {
                            tmpDiction[1] = item.Genres[0].Name;
                        }

                        tmpDiction[2] = item.Name;
                        artist_id = item.Id;

                        // When there is no thumbnail URI, a packaged icon path is used instead.
                        if (item.Thumb100Uri != null)
                        {
                            tmpDiction[3] = (item.Thumb100Uri).ToString();
                        }
                        else
                        { tmpDiction[3] = "/Assets/Image/icon.song.png"; }
                        m_Dictionary[artist_id] = tmpDiction;
                    }
                    LoopsSoFar++;
                    // For example, with 12 genres the twelfth handled response binds the grouped
                    // list and hides the loading panel; the earlier eleven only fill the
                    // dictionary.
                    if (TotalLoops == LoopsSoFar)
                    {
                        m_LonListSelector.ItemsSource = GetCityGroups(m_Dictionary);
                        m_StackPaneLoading.Visibility = Visibility.Collapsed;
                    }
                }
                );
            }
        }

        /// <summary>
        /// A list of items that also carries the key they were grouped under, exposed as m_Name for
        /// binding.
        /// </summary>
        public class Group<T> : List<T>
        {
            public Group(string name, IEnumerable<T> items) : base(items)
            {
                m_Name = name;
            }
            public string m_Name { get; set; }
        }

        private class ExpanderList
        {
            public string ItemGenre { get; set; }
            public string ItemGenreID { get; set; }
        }

        /// <summary>
        /// Maps each dictionary array to a GenreItemModel in dictionary order. The genre name
        /// becomes m_Name, which GetCityGroups uses as the group key, and ItemID receives the
        /// artist name from index 2.
        /// </summary>
        private static IEnumerable<GenreItemModel> GetAList(Dictionary<string, string[]> m_Diction)
        {
            List<GenreItemModel> tmpList = new List<GenreItemModel>();

            foreach (var item in m_Diction)
            {
                tmpList.Add(new GenreItemModel
                {
                    CountryItem = item.Value[0],
                    m_Name = item.Value[1],
                    DisplayName = item.Value[2],
                    ItemID =item.Value[2],
                    URLImagePath = item.Value[3]

                });
            }

            return tmpList;
        }

        private List<Group<GenreItemModel>> GetCityGroups(Dictionary<string, string[]> m_Diction)
        {
            IEnumerable<GenreItemModel> ProfileListTemp = GetAList(m_Diction);

            return GetItemGroups<GenreItemModel>(ProfileListTemp,
                c => c.m_Name); 
        }

        /// <summary>
        /// Groups the items by the key function and sorts the groups by key using default string
        /// ordering; items keep their input order within a group. A null key forms its own group,
        /// which sorts first.
        /// </summary>
        private static List<Group<T>> GetItemGroups<T>(IEnumerable<T> itemList,
            Func<T, string> getKeyFunc)
        {
            IEnumerable<Group<T>> query =
                from item in itemList
                group item by getKeyFunc(item) into g
                orderby g.Key
                select new Group<T>(g.Key, g);

            // ToList runs the query once, so the bound list is not regrouped each time it is
            // enumerated.
            return query.ToList();
        }
        /// <summary>
        /// Builds a one-record NDEF message whose social record links to the artist through a
        /// custom-scheme URI and carries the name as an English title record. It then adds a
        /// history entry, stores the encoded bytes and navigates to the tag-writing page.
        /// </summary>
        private void StartRecording(string name, string parameter)
        {


            var messageWriter = new DataWriter();
            messageWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            // The "n" format gives 32 hex digits without hyphens. This id links the history entry,
            // which records the byte length as text, to the bytes stored in m_HistoryDictionary.
            string Guid_One = Guid.NewGuid().ToString("n");

            //Using NdefSocialRecords for doing the linking for coming from the NFC tags. 
            NdefSocialRecord socialRecord = new NdefSocialRecord
            {
                SocialType = NdefSocialRecord.NfcSocialType.NewCustumSocialLink,
                SocialUserName = "nokia-music://play/artist/?artist=" + parameter,
                NfcAction = NdefSpActRecord.NfcActionType.DoAction
            };

            socialRecord.AddTitle(new NdefTextRecord
            {
                LanguageCode = "en",
                Text = name
            });

            NdefMessage ndef = new NdefMessage
                               {
                                                     socialRecord
                               };

            ((App)Application.Current).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("mix", "/Assets/Image/icon.song.png", "video", name, ndef.ToByteArray().Length.ToString(), Guid_One));
            ((App)Application.Current).m_HistoryDictionary.Add(Guid_One, ndef.ToByteArray());
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=2", UriKind.Relative));
        }

                        /// <summary>
                        /// The button's Tag text is used both as the title and as the artist
                        /// parameter of the link.
                        /// </summary>
                        private void OnButtonLLSItemClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;

            StartRecording(button.Tag.ToString(), button.Tag.ToString());
        }
    }
}
