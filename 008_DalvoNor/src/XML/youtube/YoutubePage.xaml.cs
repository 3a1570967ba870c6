/*
 * Searches the public YouTube feed for videos or channels and turns a chosen result into an NFC
 * message for writing to a tag. The mode comes from the parameterType query value and is compared
 * with AppResources.YV throughout: equal means videos, and anything else means channels. Leaving
 * the search box sends a JSON query through WebClient. The completion handler deserializes the
 * feed into m_YTVR or m_YTCR and adds one YouTubeListBoxItems row per entry. A row tap finds the
 * entry again in that stored feed, fills m_ytlbi and calls StartRecording, which stores the
 * encoded message in app-wide history and navigates to the tag-writing page.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DalvoNor.FavouriteHistoryClasses;
using DalvoNor.HelperClasses;
using DalvoNor.XML.Videos.YouTube;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Linq;
using Windows.Storage.Streams;
using NdefLibrary.Ndef;
using DalvoNor.Resources;
using Newtonsoft.Json;
using System.Windows.Controls;
using DalvoNor.YouTubeVideo;
using DalvoNor.YouTubeChannels;

namespace DalvoNor.XML.youtube
{
    public partial class YoutubePage : PhoneApplicationPage
    {
        /// <summary>
        /// Empty until a navigation URI containing "parameter" supplies it; any value other than
        /// AppResources.YV selects channel mode.
        /// </summary>
        string m_youtubeType = string.Empty;
        /// <summary>
        /// The last deserialized video feed, kept so that OnListBoxItemClick can find the tapped
        /// entry.
        /// </summary>
        YouTubeVideoResponce m_YTVR = new YouTubeVideoResponce();
        /// <summary>
        /// The row that StartRecording records: after a search it is the last row added, and after
        /// a tap it is the tapped entry.
        /// </summary>
        YouTubeListBoxItems m_ytlbi = new YouTubeListBoxItems();
        YouTubeChannels.YouTubeChannelsResponce m_YTCR = new YouTubeChannels.YouTubeChannelsResponce();


        public YoutubePage()
        {
            InitializeComponent();

            Loaded += OnYouTubePageLoaded;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The query key is read only when the URI contains "parameter"; otherwise
            // m_youtubeType keeps its previous value.
            if (e.Uri.OriginalString.Contains("parameter"))
            {
                base.OnNavigatedTo(e);
                m_youtubeType = NavigationContext.QueryString["parameterType"];
            }
        }

            private void OnYouTubePageLoaded(Object sender, RoutedEventArgs e)
        {
            // The page title shows the mode text received on navigation.
            m_TextBlockPageName.Text = m_youtubeType;
        }

        private void OnTextBoxSearchGotFocus(object sender, RoutedEventArgs e)
        {
            // Each new focus clears the previous results and hides the list until the next search
            // completes.
            m_ListBoxYouTube.Items.Clear();
            m_ListBoxYouTube.IsEnabled = true;
            m_ListBoxYouTube.Visibility = Visibility.Collapsed;
            m_TextBlockSelectedPage.Visibility = Visibility.Collapsed;
        }

        private void OnTextBoxSearchLostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus is what starts a search, whether the user taps elsewhere or presses
            // Enter.
            SelectedSearchWeb();
        }

        private void OnTextBoxSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Disabling and then re-enabling the box takes focus from it, which raises
                // LostFocus and so runs the search.
                m_TextBoxSearch.IsEnabled = false;
                m_TextBoxSearch.IsEnabled = true;
            }
        }

        private void OnAppBarButtonClick(object sender, EventArgs e)
        {
            // Records whatever m_ytlbi holds at this moment, which after a search is the last
            // result row.
            StartRecording();
        }

        /// <summary>
        /// Clears and disables the list, then looks in the stored feed for the entry whose id
        /// matches the button's Tag. For videos the existing m_ytlbi object is overwritten and its
        /// YouTubeID becomes the player URL; for channels a new object receives the channel id. If
        /// no entry matches, m_ytlbi keeps its earlier contents and is recorded anyway.
        /// </summary>
        private void OnListBoxItemClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            m_ListBoxYouTube.Items.Clear();
            m_ListBoxYouTube.IsEnabled = false;

            if (m_youtubeType == AppResources.YV)
            {
                foreach (var temp in m_YTVR.Feed.Entry)
                {
                    // The match is on Id.T, the same id that was put into YouTubeID when the rows
                    // were built.
                    if (temp.Id.T == button.Tag.ToString())
                    {
                        m_ytlbi.YouTubeDisplayName = temp.Title.T;
                        // Missing rating data shows a count of zero for both likes and dislikes.
                        if (temp.YtRating == null)
                        {
                            m_ytlbi.YouTubeLikes = (AppResources.likes) + " 0";
                        }
                        else
                        {
                            m_ytlbi.YouTubeLikes = (AppResources.likes) + " " + temp.YtRating.NumLikes.ToString();
                        }
                        if (temp.YtRating == null)
                        {
                            m_ytlbi.YouTubeDislikes = (AppResources.dislikes) + " 0";
                        }
                        else
                        {
                            m_ytlbi.YouTubeDislikes = (AppResources.dislikes) + " " + temp.YtRating.NumDislikes.ToString();
                        }

                        m_ytlbi.YouTubeID = temp.MediaGroup.MediaPlayer.Url;
                        // Only the first thumbnail is used.
                        m_ytlbi.YouTubeImagePath = temp.MediaGroup.MediaThumbnail[0].Url;
                        break;
                    }
                }
            }
            else
                {
                    // Channel entries are matched on their channel id text instead.
                    foreach (var temp in m_YTCR.Feed.Entry)
                    {
                        if (temp.YtChannelId.T== button.Tag.ToString())
                        {
                            m_ytlbi = new YouTubeListBoxItems();
                            m_ytlbi.YouTubeDisplayName = temp.Title.T;
                            if (temp.YtChannelStatistics == null)
                            {
                                m_ytlbi.YouTubeLikes = (AppResources.subscribers) + " 0";
                            }
                            else
                            {
                                m_ytlbi.YouTubeLikes = (AppResources.subscribers) + " " + temp.YtChannelStatistics.SubscriberCount.ToString();
                            }
                            if (temp.YtChannelStatistics == null)
                            {
                                m_ytlbi.YouTubeDislikes = (AppResources.views) + " 0";
                            }
                            else
                            {
                                m_ytlbi.YouTubeDislikes = (AppResources.views) + " " + temp.YtChannelStatistics.ViewCount.ToString();
                            }
                            m_ytlbi.YouTubeID = temp.YtChannelId.T;
                            m_ytlbi.YouTubeImagePath = temp.MediaThumbnail[0].Url;
                            break;
                        }
                    }
                }
            
            StartRecording();
        }

        private void SelectedSearchWeb()
        {
            // With no network the dialog is shown and the page goes back without sending a
            // request.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBoxResult m = MessageBox.Show(AppResources.nointernetconnection, AppResources.Oops, MessageBoxButton.OK);
                if (m == MessageBoxResult.OK || m == MessageBoxResult.None)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                // An empty box shows a dialog, and no request is sent.
                if (m_TextBoxSearch.Text == "")
                {
                    MessageBox.Show(AppResources.emptyrequest, AppResources.Oops, MessageBoxButton.OK);
                }
                else
                {
                    string YouTubeAPIString = string.Empty;
                    if (m_youtubeType == AppResources.YV)
                    {
                        // The query text is escaped, so "rock music" becomes "rock%20music"; the
                        // request asks for at most 30 results starting at index 1, as version 2
                        // JSON.
                        YouTubeAPIString = "https://gdata.youtube.com/feeds/api/videos?q=" + Uri.EscapeDataString(m_TextBoxSearch.Text) + "&start-index=1&max-results=30&v=2&alt=json";
                    }
                    else    
                        {
                            YouTubeAPIString = "https://gdata.youtube.com/feeds/api/channels?q="+Uri.EscapeDataString(m_TextBoxSearch.Text)+"&start-index=1&max-results=30&v=2&alt=json";
                        }
                    startsearch(YouTubeAPIString);
                }
            }
        }

        private void startsearch(string UriString)
        {
            // A new WebClient is created for each search, and its completion handler is attached
            // before the download starts.
            WebClient youTube = new WebClient();
            youTube.DownloadStringCompleted += new DownloadStringCompletedEventHandler(OnYouTubeDownloadStringCompleted);
            youTube.DownloadStringAsync(new Uri(UriString));
        }

        private void OnYouTubeDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // On error the message is shown and nothing else runs, because the second check then
            // fails.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }

            if (e.Error == null)
            {
                m_ListBoxYouTube.Visibility = Visibility.Visible;
                m_ListBoxYouTube.IsEnabled = true;

                if (m_youtubeType == AppResources.YV)
                {
                    // The feed is kept in a field for lookup on a later tap; a null entry list
                    // means there were no hits.
                    m_YTVR = JsonConvert.DeserializeObject<YouTubeVideoResponce>(e.Result);
                    if (m_YTVR.Feed.Entry == null)
                    {
                        MessageBox.Show(AppResources.Noresult);
                        return;
                    }

                    foreach (var temp in m_YTVR.Feed.Entry)
                    {
                        // Each entry gets a new row object because each one is added to the list;
                        // m_ytlbi ends up as the last row.
                        m_ytlbi = new YouTubeListBoxItems();
                        m_ytlbi.YouTubeDisplayName = temp.Title.T;
                        if (temp.YtRating == null)
                        {
                            m_ytlbi.YouTubeLikes = AppResources.likes + " 0";
                        }
                        else
                        {
                            m_ytlbi.YouTubeLikes = (AppResources.likes) + " " + temp.YtRating.NumLikes.ToString();
                        }
                        if (temp.YtRating == null)
                        {
                            m_ytlbi.YouTubeDislikes = (AppResources.dislikes) + " 0";
                        }
                        else
                        {
                            m_ytlbi.YouTubeDislikes = (AppResources.dislikes) + " " + temp.YtRating.NumDislikes.ToString();
                        }

                        // Rows store the entry id here, while a tap replaces it with the player
                        // URL before recording.
                        m_ytlbi.YouTubeID = temp.Id.T;
                        m_ytlbi.YouTubeImagePath = temp.MediaGroup.MediaThumbnail[0].Url;
                        m_ListBoxYouTube.Items.Add(m_ytlbi);
                    }
                }
                else
                    {
                        // Channel rows reuse the Likes and Dislikes fields for subscriber and view
                        // counts and store the channel id.
                        m_YTCR = JsonConvert.DeserializeObject<YouTubeChannelsResponce>(e.Result);
                        if (m_YTCR.Feed.Entry == null)
                        {
                            MessageBox.Show(AppResources.Noresult);
                            return;
                        }
                        foreach (var temp in m_YTCR.Feed.Entry)
                        {
                            m_ytlbi = new YouTubeListBoxItems();
                            m_ytlbi.YouTubeDisplayName = temp.Title.T;
                            if (temp.YtChannelStatistics == null)
                            {
                                m_ytlbi.YouTubeLikes = (AppResources.subscribers) + " 0"; 
                            }
                            else
                            {
                                m_ytlbi.YouTubeLikes = (AppResources.subscribers) + " " + temp.YtChannelStatistics.SubscriberCount.ToString();
                            }
                            if (temp.YtChannelStatistics == null)
                            {
                                m_ytlbi.YouTubeDislikes = (AppResources.views) + " 0";
                            }
                            else
                            {
                                m_ytlbi.YouTubeDislikes = (AppResources.views) + " " + temp.YtChannelStatistics.ViewCount.ToString();
                            }
                            m_ytlbi.YouTubeID = temp.YtChannelId.T;
                            m_ytlbi.YouTubeImagePath = temp.MediaThumbnail[0].Url;
                            m_ListBoxYouTube.Items.Add(m_ytlbi);
                        }
                    }
            }
        }


      
        /// <summary>
        /// Wraps m_ytlbi's id and display name in a single NDEF social record of YouTube or
        /// YouTubeChannel type, with an English title record. The encoded message is stored under a
        /// new hyphen-free GUID in m_HistoryDictionary. A history entry with the same GUID records
        /// its byte length as text, and then the page navigates to the tag-writing page.
        /// </summary>
        private void StartRecording()
        {
            var messageWriter = new DataWriter();

            messageWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;


            string Guid_One = Guid.NewGuid().ToString("n");
            if (m_youtubeType == AppResources.YV)
            {
                NdefSocialRecord socialRecord = new NdefSocialRecord
                {
                    SocialType = NdefSocialRecord.NfcSocialType.YouTube,
                    SocialUserName = m_ytlbi.YouTubeID,
                    NfcAction = NdefSpActRecord.NfcActionType.DoAction

                };

                socialRecord.AddTitle(new NdefTextRecord
                {
                    LanguageCode = "en",
                    Text = m_ytlbi.YouTubeDisplayName
                });


                NdefMessage ndef = new NdefMessage
                {
                    socialRecord
                };

                ((App)Application.Current).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("youtubevideo", "/Assets/Image/icon.youtube.png", "video", m_ytlbi.YouTubeDisplayName, ndef.ToByteArray().Length.ToString(), Guid_One));
                ((App)Application.Current).m_HistoryDictionary.Add(Guid_One, ndef.ToByteArray());
                NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=2", UriKind.Relative));
            }
            else
                {
                    // Channel mode differs only in the social type and the history kind string,
                    // "youtubechannel".
                    NdefSocialRecord socialRecord = new NdefSocialRecord
                    {
                        SocialType = NdefSocialRecord.NfcSocialType.YouTubeChannel,
                        SocialUserName = m_ytlbi.YouTubeID,
                        NfcAction = NdefSpActRecord.NfcActionType.DoAction

                    };

                    socialRecord.AddTitle(new NdefTextRecord
                    {
                        LanguageCode = "en",
                        Text = m_ytlbi.YouTubeDisplayName
                    });


                    NdefMessage ndef = new NdefMessage
                    {
                        socialRecord
                    };

                    ((App)Application.Current).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("youtubechannel", "/Assets/Image/icon.youtube.png", "video", m_ytlbi.YouTubeDisplayName, ndef.ToByteArray().Length.ToString(), Guid_One));
                    ((App)Application.Current).m_HistoryDictionary.Add(Guid_One, ndef.ToByteArray());
                    NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=2", UriKind.Relative));
                }
        }
    }
}
