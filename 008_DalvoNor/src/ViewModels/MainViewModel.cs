/*
 * Builds the menu lists that the app's pages bind to, plus lists of songs on the device and of
 * countries. Each loader method appends entries to one ObservableCollection, and each entry pairs
 * a localized label and an icon path with either a page URI for navigation or a plain token
 * string. The constructor creates every collection once, and the loaders never clear them, so
 * calling a loader twice duplicates its entries. Some loaders set an Is…Loaded or AreSongsAdded
 * flag that callers can check before calling again. Song entries come from the phone's
 * MediaLibrary, and country entries come from a JSON resource bundled in the package.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Resources;
using DalvoNor.Resources;
using System.IO;
using DalvoNor.SearchCountry;
using Newtonsoft.Json;
using Microsoft.Xna.Framework.Media;
using DalvoNor.XML.Music.NokiaMusic;
using DalvoNor;

namespace DalvoNor.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Creates every collection up front so views can bind to them before any loader runs. The
        /// setters are private and are only assigned here, so each bound view keeps observing the
        /// same instance while the loaders add to it.
        /// </summary>
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
            this.m_ContactWeb = new ObservableCollection<ItemViewModel>();
            this.m_Social = new ObservableCollection<ItemViewModel>();
            this.m_Video = new ObservableCollection<ItemViewModel>();
            this.m_Map = new ObservableCollection<ItemViewModel>();
            this.m_ShareApp = new ObservableCollection<ItemViewModel>();
            this.m_Settings = new ObservableCollection<ItemViewModel>();
            this.m_Country = new ObservableCollection<ItemViewModel>();
            this.m_SystemApplication = new ObservableCollection<ItemViewModel>();
            this.m_SongsOnThePhone = new ObservableCollection<NokiaMusicListBoxItem>();
        }



        /// <summary>
        /// A collection for ItemViewModel objects.
        /// </summary>
        public ObservableCollection<ItemViewModel> Items { get; private set; }
        /// <summary>
        /// Each of these collections backs one menu panel and is filled only by its matching loader
        /// method below. Until that loader is called, the collection stays empty.
        /// </summary>
        public ObservableCollection<ItemViewModel> m_ContactWeb { get; private set; }
        public ObservableCollection<ItemViewModel> m_Social { get; private set; }
        public ObservableCollection<ItemViewModel> m_Video { get; private set; }
        public ObservableCollection<ItemViewModel> m_Map { get; private set; }
        public ObservableCollection<ItemViewModel> m_ShareApp { get; private set; }
        public ObservableCollection<ItemViewModel> m_Settings { get; private set; }
        public ObservableCollection<ItemViewModel> m_Country { get; private set; }
        public ObservableCollection<ItemViewModel> m_SystemApplication { get; private set; }

        /// <summary>
        /// Uses NokiaMusicListBoxItem rather than ItemViewModel, because each song row needs its
        /// own set of display fields.
        /// </summary>
        public ObservableCollection<NokiaMusicListBoxItem> m_SongsOnThePhone { get; private set; }

        /// <summary>
        /// Enumerates every song in the device media library and appends one list entry per song to
        /// m_SongsOnThePhone. When the library is empty, it shows a message box instead of adding
        /// anything.
        /// </summary>
        public void SongData()
        {
            MediaLibrary l_MediaLibrary = new MediaLibrary();

            // A count below 1 means the library holds no songs at all, so the user is told and the
            // list is left unchanged.
            if (l_MediaLibrary.Songs.Count < 1)
            {
                MessageBox.Show("Nokia NFC Writer can't find any songs on your device", "Oops...", MessageBoxButton.OK);
            }
            else
            {
                NokiaMusicListBoxItem l_Songs;
                foreach (Song song in l_MediaLibrary.Songs)
                {
                    l_Songs = new NokiaMusicListBoxItem();
                    // Each metadata field is copied only when it is non-null. A missing name,
                    // artist or genre leaves that property at whatever value a new
                    // NokiaMusicListBoxItem starts with.
                    if (song.Name != null)
                    {
                        l_Songs.DisplayName = song.Name;
                    }
                    if (song.Artist != null)
                    {
                        // The CountryItem slot is reused to show the artist line. For example, an
                        // artist of "Adele" becomes the text "artist: Adele".
                        l_Songs.CountryItem = "artist: " + song.Artist;
                    }
                    if (song.Genre != null)
                    {
                        l_Songs.GengerItem = "genre: " + song.Genre;
                    }
                    l_Songs.URLImagePath = "/Assets/Image/icon.music.png";
                    // The ID is simply the song title. Two songs with the same title therefore get
                    // the same ItemID, and a song without a name gets the same ID as a fresh
                    // item's DisplayName.
                    l_Songs.ItemID = l_Songs.DisplayName;
                    
                    
                    // The entry added to the list is a new object carrying the same five values as
                    // l_Songs. The l_Songs instance is replaced on the next pass of the loop.
                    this.m_SongsOnThePhone.Add(new NokiaMusicListBoxItem()
                    {
                        CountryItem = l_Songs.CountryItem,
                        DisplayName = l_Songs.DisplayName,
                        GengerItem = l_Songs.GengerItem,
                        ItemID = l_Songs.ItemID,
                        URLImagePath = l_Songs.URLImagePath
                    });
                    
                }
            }
            // The flag is set on both paths, including after the empty-library message. It records
            // that loading was attempted, not that songs were found.
            AreSongsAdded = true;
        }



        /// <summary>
        /// Plain auto-properties with no change notification. Callers read them to avoid calling a
        /// loader again, since the loaders append entries rather than replace them.
        /// </summary>
        public Boolean AreSongsAdded { get; set; }
        public Boolean IsDataLoaded {get; set; }
        public Boolean IsComposeDataLoaded { get; set; }
        public Boolean IsMainPageDataLoaded { get; set; }
        public Boolean IsCountryListLoaded { get; set; }
        public Boolean IsSystemApplicationListLoaded { get; set; }

        /// <summary>
        /// Fills the main page list in display order: Compose, Favorites, History, and optionally
        /// Buy. The list ends up with three items, or four when the region check passes.
        /// </summary>
        public void LoadData()
        {
           
            this.Items.Add(new ItemViewModel()
            {
                m_Name = AppResources.compose,
                m_PagePath = "/XML/ComposeTagPanorama.xaml"
            });
            
            this.Items.Add(new ItemViewModel()
            {
                m_Name = AppResources.m_Favorites,
                m_PagePath = "/XML/FavouriteTagPivot.xaml"
            });
            // History points at the same page as Favorites. Only the query string differs, and it
            // carries a pivot index of 1.
            this.Items.Add(new ItemViewModel()
            {
                m_Name = AppResources.m_History,
                m_PagePath = "/XML/FavouriteTagPivot.xaml?m_PivotFavourites.SelectedIndex=1"
            });
            // The purchase entry is added only when Checks.IsNFCTagShippableRegion returns true.
            // Otherwise the main list stops after History.
            if (Checks.IsNFCTagShippableRegion())
            {
                this.Items.Add(new ItemViewModel()
                {
                    m_Name = AppResources.m_ListBoxBuy,
                    m_PagePath = "/XML/NFC.xaml"
                });
            }
            IsMainPageDataLoaded = true;
        }

        /// <summary>
        /// Fills the contact and web panel with four entries. Two of them carry the tokens
        /// "ThisIsACall" and "ThisIsVcard" in m_PagePath instead of .xaml paths. Whatever handles a
        /// selection has to recognize these tokens rather than treat them as page URIs.
        /// </summary>
        public void ContactsWebData()
        {
            this.m_ContactWeb.Add(new ItemViewModel()
            {
                m_Name = AppResources.call,
                m_ImagePath = "/Assets/Image/icon.call.png",
                m_PagePath = "ThisIsACall"
            });
            this.m_ContactWeb.Add(new ItemViewModel()
            {
                m_Name = AppResources.email,
                m_ImagePath = "/Assets/Image/icon.mail.png",
                m_PagePath = "/XML/ContactWeb/SendEmailPage.xaml"
            });
            this.m_ContactWeb.Add(new ItemViewModel()
            {
                m_Name = AppResources.STM,
                m_ImagePath = "/Assets/Image/icon.sms.png",
                m_PagePath = "/XML/ContactWeb/SendTextMessagePage.xaml"

            });
            this.m_ContactWeb.Add(new ItemViewModel()
            {
                m_Name = AppResources.contact,
                m_ImagePath = "/Assets/Image/icon.contact.png",
                m_PagePath = "ThisIsVcard"
            });
           
          
            IsComposeDataLoaded = true;
        }

        /// <summary>
        /// Fills the social panel with Twitter, Foursquare, Facebook and Google+ entries. The
        /// Foursquare entry depends on the current culture, so the panel has either four or five
        /// items.
        /// </summary>
        public void SocialData()
        {
            this.m_Social.Add(new ItemViewModel()
            {
                m_Name = AppResources.tweet,
                m_ImagePath = "/Assets/Image/icon.twitter.png",
                m_PagePath = "/XML/SocialPages/PostaTweetPage.xaml"
            });
            this.m_Social.Add(new ItemViewModel()
            {
                m_Name = AppResources.twitter,
                m_ImagePath = "/Assets/Image/icon.twitter.png",
                m_PagePath = "/XML/SocialPages/FollowTwitterUser.xaml"
            });
            // CurrentCulture.ToString() yields the culture name, such as "fi-FI". The name is
            // lower-cased and tested for the substring "fi" anywhere in it, so any culture name
            // containing those letters also drops the entry.
            string lang = Thread.CurrentThread.CurrentCulture.ToString();
            // This if has no braces, so it governs only the Foursquare Add that follows. The
            // Facebook and Google+ entries after it are always added.
            if (!lang.ToLower().Contains("fi"))

                this.m_Social.Add(new ItemViewModel()
                {
                m_Name = AppResources.foursquare,
                        m_ImagePath = "/Assets/Image/icon.foursquare.png",
                        m_PagePath = "/XML/SocialPages/FoursquareCheckinPage.xaml"
                });

            this.m_Social.Add(new ItemViewModel()
            {
                m_Name = AppResources.facebook,
                m_ImagePath = "/Assets/Image/icon.facebook.png",
                m_PagePath = "/XML/SocialPages/FacebookLikePageNew.xaml"
            });
            this.m_Social.Add(new ItemViewModel()
            {
                m_Name = AppResources.google,
                m_ImagePath = "/Assets/Image/icon.googleplus.png",
                m_PagePath = "/XML/GooglePlus/GooglePlusPageNew.xaml"
            });
           
        }

        /// <summary>
        /// Fills the video and music panel. The two YouTube entries differ only by the
        /// parameterType query value, which is taken from the AppResources strings YV and YC. That
        /// value is whatever those resource strings hold in the current language.
        /// </summary>
        public void VideoData()
        {
            this.m_Video.Add(new ItemViewModel()
            {
                m_Name = AppResources.youtubevideo,
                m_ImagePath = "/Assets/Image/icon.youtube.png",
                m_PagePath = "/XML/Videos/YouTube/YoutubePage.xaml?parameterType="+AppResources.YV
            });
            this.m_Video.Add(new ItemViewModel()
            {
                m_Name = AppResources.youtubechannel ,
                m_ImagePath = "/Assets/Image/icon.youtube.png",
                m_PagePath = "/XML/Videos/YouTube/YouTubePage.xaml?parameterType="+AppResources.YC
            });
            this.m_Video.Add(new ItemViewModel()
            {
                m_Name = AppResources.mix,
                m_ImagePath = "/Assets/Image/icon.song.png",
                m_PagePath = "/XML/Music/NokiaMusic/NokiaMusicPage.xaml"
            });
            this.m_Video.Add(new ItemViewModel()
            {
                m_Name = AppResources.SCM,
                m_ImagePath = "/Assets/Image/icon.noteplus.png",
                m_PagePath = "/XML/Music/NokiaMusic/ShareCustomMixPage.xaml"
            });
            
        }

        public void MapData()
        {
            this.m_Map.Add(new ItemViewModel()
            {
                m_Name = AppResources.locationmap,
                m_ImagePath = "/Assets/Image/icon.map.png",
                m_PagePath = "/XML/maps/MapPage.xaml"
            });
          

            // Passes a parameter of "share address" in the query string. The target page receives
            // it as given here, with the space left unencoded.
            this.m_Map.Add(new ItemViewModel()
            {
                m_Name = AppResources.shareaddress,
                m_ImagePath = "/Assets/Image/icon.map.png",
                m_PagePath = "/XML/maps/MapAddress.xaml?parameter=share address"
            });

            this.m_Map.Add(new ItemViewModel()
            {
                m_Name = AppResources.openwebpage,
                m_ImagePath = "/Assets/Image/icon.web.png",
                m_PagePath = "/XML/ContactWeb/OpenWebpage.xaml"
            });
        }
       
        /// <summary>
        /// Fills the sharing panel with five entries, each pointing at its own page under /XML.
        /// Nothing here checks for entries already in the list.
        /// </summary>
        public void ShareAppData()
        {
            this.m_ShareApp.Add(new ItemViewModel()
            {
                m_Name = AppResources.topapps,
                m_ImagePath = "/Assets/Image/icon.store.png",
                m_PagePath = "/XML/ShareApplication/LaunchAppPage.xaml"
            });
            this.m_ShareApp.Add(new ItemViewModel()
            {
                m_Name = AppResources.searchstore,
                m_ImagePath = "/Assets/Image/icon.store.png",
                m_PagePath = "/XML/ShareApplication/ShareApplication.xaml"
            });

            this.m_ShareApp.Add(new ItemViewModel()
            {
                m_Name = AppResources.systemapps,
                m_ImagePath = "/Assets/Image/icon.sysapps.png",
                m_PagePath = "/XML/ShareApplication/SystemApplications.xaml"
            });
           
          
            this.m_ShareApp.Add(new ItemViewModel()
            {
                m_Name = AppResources.createnearspeakrecord,
                m_ImagePath = "/Assets/Image/icon.nearspeak.png",
                m_PagePath = "/XML/NearSpeakPage/NearSpeakPage.xaml"
            });
            this.m_ShareApp.Add(new ItemViewModel()
            {
                m_Name = AppResources.sharenote,
                m_ImagePath = "/Assets/Image/icon.note.png",
                m_PagePath = "/XML/ContactWeb/ReminderPage.xaml"
            });
        }
        
        /// <summary>
        /// Fills the settings panel. Every entry uses the localized label itself as m_PagePath, so
        /// the identifier changes with the UI language. Code that acts on a selection must compare
        /// against the same AppResources string, not a fixed literal.
        /// </summary>
        public void SettingsData()
        {
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.flightmode,
                m_ImagePath = "/Assets/Image/icon.flight mode.png",
                m_PagePath = AppResources.flightmode
            });

            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.batterysaver,
                m_ImagePath = "/Assets/Image/Settings/icon.battery.png",
                m_PagePath = AppResources.batterysaver
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.bluetooth,
                m_ImagePath = "/Assets/Image/icon.settings.png",
                m_PagePath = AppResources.bluetooth
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.brightness,
                m_ImagePath = "/Assets/Image/Settings/icon.brightness.png",
                m_PagePath = AppResources.brightness
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.companyapps,
                m_ImagePath = "/Assets/Image/Settings/icon.companyapps.png",
                m_PagePath = AppResources.companyapps
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.internetexplorer,
                m_ImagePath = "/Assets/Image/icon.web.png",
                m_PagePath = AppResources.internetexplorer
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.keyboard,
                m_ImagePath = "/Assets/Image/Settings/icon.keyboard.png",
                m_PagePath = AppResources.keyboard
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.office,
                m_ImagePath = "/Assets/Image/Settings/icon.office.png",
                m_PagePath = AppResources.office
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.ringtones,
                m_ImagePath = "/Assets/Image/Settings/icon.sounds.png",
                m_PagePath = AppResources.ringtones
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.themes,
                m_ImagePath = "/Assets/Image/Settings/icon.themes.png",
                m_PagePath = AppResources.themes
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.updates,
                m_ImagePath = "/Assets/Image/Settings/icon.updates.png",
                m_PagePath = AppResources.updates
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.wifi,
                m_ImagePath = "/Assets/Image/icon.wifi.png",
                m_PagePath = AppResources.wifi
            });
            this.m_Settings.Add(new ItemViewModel()
            {
                m_Name = AppResources.internetsharing,
                m_ImagePath = "/Assets/Image/icon.song.png",
                m_PagePath = AppResources.internetsharing
            });
        }

        /// <summary>
        /// Loads the country list from the package resource ListOfCountry.txt, which holds JSON
        /// shaped like SearchCountryResponce. Each string in its Country collection becomes one
        /// entry that has only a name. A missing resource or mismatched JSON raises an exception to
        /// the caller, since nothing is caught here. Unlike most loaders, this one sets no loaded
        /// flag.
        /// </summary>
        public void Countydata()
        {
            
            // A relative Uri resolves the file against the application package, so the file must
            // be included in the build as a resource or content item.
            StreamResourceInfo reader = Application.GetResourceStream(new Uri("ListOfCountry.txt", UriKind.Relative));

            StreamReader sr = new StreamReader(reader.Stream);

            String result = sr.ReadToEnd().ToString();
            // The reader is closed once the whole file has been read into a string. The string is
            // then deserialized in one step.
            sr.Close();
            SearchCountryResponce l_Country = JsonConvert.DeserializeObject<SearchCountryResponce>(result);

            // Entries are added in the order they appear in the JSON array. Duplicate country
            // strings would produce duplicate rows.
            foreach(string countryItem in l_Country.Country)
            {
                this.m_Country.Add(new ItemViewModel()
                {
                    m_Name = countryItem
                });
            }
        }

        /// <summary>
        /// Fills the system-applications list with eleven entries that all share one icon. As with
        /// the settings list, m_PagePath repeats the localized label. The office label appears here
        /// and in SettingsData, so both lists carry the same identifier string for it.
        /// </summary>
        public void SystemAppsData()
        {
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.Alarms,
                m_PagePath = AppResources.Alarms,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.Calculator,
                m_PagePath = AppResources.Calculator,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.Games,
                m_PagePath = AppResources.Games,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.NokiaDrive,
                m_PagePath = AppResources.NokiaDrive,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.NokiaMaps,
                m_PagePath = AppResources.NokiaMaps,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.NokiaMusic,
                m_PagePath = AppResources.NokiaMusic,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.MusicVideo,
                m_PagePath = AppResources.MusicVideo,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.office,
                m_PagePath = AppResources.office,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.OneNote,
                m_PagePath = AppResources.OneNote,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.People,
                m_PagePath = AppResources.People,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });
            this.m_SystemApplication.Add(new ItemViewModel()
            {
                m_Name = AppResources.Store,
                m_PagePath = AppResources.Store,
                m_ImagePath = "/Assets/Image/icon.sysapps.png"
            });

            // Marks the list as loaded, so callers that check this flag can skip a second call
            // that would append all eleven entries again.
            IsSystemApplicationListLoaded = true;
        }

        /// <summary>
        /// The standard INotifyPropertyChanged event that data-binding subscribes to.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises PropertyChanged for the given property name when there are subscribers. It does
        /// nothing when no subscriber is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first. A subscriber that detaches between the null
            // test and the call then cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
