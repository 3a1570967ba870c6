/*
 * Builds NFC tag payloads from taps on the compose panorama and hands them to the tag writing
 * page. Taps on images and text blocks dispatch on the control's Tag. Call and contact entries
 * open the phone number chooser, music and settings entries build a record at once, and any other
 * tag is treated as a page to open. Every builder turns its payload into bytes and appends a
 * FavoriteHistoryClass entry to App.m_AllFavoriteHistory. It then stores the bytes in
 * App.m_HistoryDictionary under the same fresh GUID, which links each entry to its payload. Query
 * markers and the three bool fields let OnNavigatedTo resume the chooser flows when the page is
 * entered again.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using DalvoNor.FavouriteHistoryClasses;
using DalvoNor.Resources;
using NdefLibrary.Ndef;
using System.Device.Location;
using Microsoft.Phone.Shell;
using Microsoft.Phone.UserData;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Maps.Controls;
using System.Windows.Media.Animation;


namespace DalvoNor.XML
{
    public partial class ComposeTagPanorama : PhoneApplicationPage
    {
        /// <summary>
        /// Set by the chooser's Completed handler in GoToTask. OnNavigatedTo reads it on the return
        /// to this page, clears it and opens the write page.
        /// </summary>
        private bool ItIsACall = false;
        /// <summary>
        /// Keeps the vCard marker from starting a second chooser while one is pending. It is
        /// cleared once for each contact the search returns, so with no results it stays set and
        /// the marker no longer starts the chooser on this page instance.
        /// </summary>
        private bool FromVCard = false;
        /// <summary>
        /// Same guard for the call marker. It is cleared only after a chosen number has been
        /// stored, so a cancelled chooser leaves it set.
        /// </summary>
        private bool FromCALL = false;

        public ComposeTagPanorama()
        {
            InitializeComponent();
            
            // The shared App.ViewModel is the binding source, so the panorama lists show the
            // collections that the loaders below fill.
            DataContext = App.ViewModel;

        }




        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {


            // The six loaders run whenever IsComposeDataLoaded reads false; the flag set
            // afterwards is IsDataLoaded.
            if (!App.ViewModel.IsComposeDataLoaded)
            {

                App.ViewModel.ContactsWebData();
                App.ViewModel.SocialData();
                App.ViewModel.VideoData();
                App.ViewModel.MapData();
                App.ViewModel.ShareAppData();
                App.ViewModel.SettingsData();

                App.ViewModel.IsDataLoaded = true;

            }


            

            // The chooser returns to this page, so OnNavigatedTo runs after the task completes.
            // The flag then sends the user on to write the tag. It is reset here, so later
            // visits stay on this page. A vCard opens the write page from its contact search.
            if (ItIsACall) 
            {
                ItIsACall = false;
                // This query carries the call marker, not a panorama index.
                NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterNOKIANFCCALL", UriKind.Relative));
            }



          



            //check query for go backwards from refreshed pages
            if (e.Uri.OriginalString.Contains("parameterToWitchIndex"))
            {
                // Read only when the URI text contains the key name; the value picks the panorama
                // item to show.
                string parameters = NavigationContext.QueryString["parameterToWitchIndex"];

                // An empty value keeps the current item. Any other value must parse as a 16-bit
                // integer: "2" selects the third item, and non-numeric text makes Convert.ToInt16
                // throw a FormatException.
                if (parameters != "")
                {
                    
                    m_Panorama.SelectedIndex = Convert.ToInt16(parameters);
                }

               
            }

            // Entering with the vCard marker starts the contact chooser directly, just as a tap on
            // the vCard entry would.
            if (e.Uri.OriginalString.Contains("NOKIANFCVCARD"))
            {
                if (FromVCard == false)
                {
                    FromVCard = true;
                    CreateVCard();
                }
            }

            // The call marker likewise starts the phone number chooser, and FromCALL stops a
            // repeated visit from opening it again before the first choice is stored.
            if (e.Uri.OriginalString.Contains("NOKIANFCCALL"))
            {
                if (FromCALL == false)
                {
                    FromCALL = true;
                  
                    GoToTask();
                }
            }

        }

        

        /// <summary>
        /// TAP FOR ALL IMAGES
        /// TAP FOR EVENTS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The cast expects every control wired to this handler to be an Image with a non-null
            // Tag.
            Image image = (Image)sender;



            // Three reserved tag strings start a record flow. Any other tag must be a relative
            // page URI.
            if (image.Tag.ToString() == "ThisIsACall")
            {
                GoToTask();
            }
            else
                if (image.Tag.ToString() == "ThisIsVcard")
                {
                    CreateVCard();
                }
                else
                    if (image.Tag.ToString() == "music playback")
                    {
                        MusicPlayBack();
                    }
                    else
                    {
                        // Plain navigation keeps this page on the back stack below the opened
                        // page.
                        NavigationService.Navigate(new Uri(image.Tag.ToString(), UriKind.Relative));
                    }
           

        }

        /// <summary>
        /// TAP FOR ALL TEXTBLOCKS
        /// TAP FOR EVENTS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextBlockTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Same dispatch as OnImageTap, for text blocks: the same reserved tags and the same
            // fallback to navigation.
            TextBlock TextBlock = (TextBlock)sender;

            if (TextBlock.Tag.ToString() == "ThisIsACall")
            {
                GoToTask();
            }
            else
                if (TextBlock.Tag.ToString() == "ThisIsVcard")
                {
                    CreateVCard();
                }
                else
                    if (TextBlock.Tag.ToString() == "music playback")
                    {
                        MusicPlayBack();
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri(TextBlock.Tag.ToString(), UriKind.Relative));
                    }
           

        }



        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Clears the whole back stack so MainPage becomes the root. Back from MainPage then
            // leaves the app. The press is cancelled so that MainPage is shown.
            while (NavigationService.CanGoBack)
            {
                NavigationService.RemoveBackEntry();
            }

            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            e.Cancel = true;

        }

      


        /// <summary>
        /// WRITES MUSIC PLAY BACK RECORD
        /// </summary>
        private void MusicPlayBack()
        {

            Windows.Storage.Streams.DataWriter DataWriter = new Windows.Storage.Streams.DataWriter();

            DataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            // Format "n" gives 32 hex digits without hyphens. This key ties the history entry to
            // its bytes in m_HistoryDictionary.
            string Guid = System.Guid.NewGuid().ToString("n");
            NdefSocialRecord NdefRecord = new NdefSocialRecord
            {
                SocialType = NdefSocialRecord.NfcSocialType.NewCustumSocialLink,
                SocialUserName = "nokia-music://pause/",
                NfcAction = NdefSpActRecord.NfcActionType.DoAction
            };

            var tmpNdefMessage = new NdefMessage { NdefRecord };

            

            // The size argument is the serialized message length in bytes, written as a decimal
            // string; a 40-byte message gives "40". ToByteArray runs again below for the stored
            // copy.
            FavoriteHistoryClass item = new FavoriteHistoryClass("musicplayback", "/Assets/Image/icon.mediaplayer.png", "video", "toggle music playback", tmpNdefMessage.ToByteArray().Length.ToString(), Guid);
           
            (((App)Application.Current).m_AllFavoriteHistory).Add(item);

            //save the favorite to the dictionary
            (((App)Application.Current).m_HistoryDictionary).Add(Guid, tmpNdefMessage.ToByteArray());


            // Opens the write page with index 2 in the same parameterToWitchIndex form that
            // OnNavigatedTo parses.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=2", UriKind.Relative));

        }

        /// <summary>
        /// GO TO CALL TASK
        /// </summary>
        private void GoToTask()
        {
           
            // A new chooser and handler are made on each call, so handlers from earlier calls
            // never pile up on one task.
            PhoneNumberChooserTask CallTask = new PhoneNumberChooserTask();

            CallTask.Completed += (s, evt) =>
            {
                // A cancel or an error stores nothing, and FromCALL stays set.
                if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                {

                    // Set before the record work below is queued, so the return to this page sends
                    // the user on to the write page.
                    ItIsACall = true;

                    // BeginInvoke runs the record building and the updates to the App collections
                    // on the page's UI thread.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        Windows.Storage.Streams.DataWriter DataWriter = new Windows.Storage.Streams.DataWriter();

                        DataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;



                        //Create the tel Record 
                        NdefTelRecord RecordTel = new NdefTelRecord()
                        {
                            TelNumber = evt.PhoneNumber.ToString(),
                            NfcAction = NdefSpActRecord.NfcActionType.DoAction
                        };

                        RecordTel.AddTitle(new NdefTextRecord
                        {
                            Text = evt.DisplayName.ToString(),
                            LanguageCode = "en"

                        });



                        //message
                        var tmpNdefMessage = new NdefMessage { RecordTel };


                     

                        string Guid = System.Guid.NewGuid().ToString("n");

                        // The display name becomes the entry's title, and the serialized message
                        // length becomes its size text.
                        FavoriteHistoryClass item = new FavoriteHistoryClass("call", "/Assets/Image/icon.call.png", "contacts & web", evt.DisplayName.ToString(), tmpNdefMessage.ToByteArray().Length.ToString(), Guid);
                        (((App)Application.Current).m_AllFavoriteHistory).Add(item);

                        //save the favorite to the dictionary
                        (((App)Application.Current).m_HistoryDictionary).Add(Guid, tmpNdefMessage.ToByteArray());

                        // Cleared only once the record is stored, so the call marker can start the
                        // chooser again afterwards.
                        FromCALL = false;
                       

                    });
                }


            };

            // Opens the system chooser; the Completed handler above runs once it closes.
            CallTask.Show();
        

        }

        /// <summary>
        /// CREATE A VCARD FROM A CHOSEN CONTACT
        /// </summary>
        private void CreateVCard()
        {
          
            //get the phone number of the contact to ensure their is only 1 result returned
            PhoneNumberChooserTask CallContact = new PhoneNumberChooserTask();

            // The chosen number is the search key, so only contacts holding that number come back.
            CallContact.Completed += (s, evt) =>
            {
                if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                {

                    var contacts = new Contacts();
                    // Search results are handled by OnContactsSearchCompleted, which stores them
                    // and opens the write page.
                    contacts.SearchCompleted += OnContactsSearchCompleted;

                    //start search to get the contact
                    contacts.SearchAsync(evt.PhoneNumber, FilterKind.PhoneNumber, null);


                    // The write page is opened once the search has stored the record.
                }
            };

            CallContact.Show();
        }



        /// <summary>
        /// Turns every contact the search returned into vCard 2.1 text and stores one history entry
        /// and one payload for each contact. It then opens the write page once. With several
        /// matches several entries are stored; with none, nothing is stored, yet the write page
        /// still opens.
        /// </summary>
        private void OnContactsSearchCompleted(object sender, ContactsSearchEventArgs e)
        {
           
            foreach (Contact item in e.Results)
            {
                string TelephoneNumber = string.Empty;
                string EmailAdress = string.Empty;
                string WebSiteLink = string.Empty;
                string CompanyName = string.Empty;
                string Adress = string.Empty;
                string ItemName = string.Empty;

                // Count() here counts the characters of the display name string, so an empty name
                // leaves ItemName empty.
                if (item.DisplayName.Count() > 0)
                {
                    ItemName = item.DisplayName.ToString();
                }

                // Each contact list contributes only its first element; further numbers,
                // addresses, sites and companies are dropped.
                if (item.PhoneNumbers.Count() > 0)
                {
                    TelephoneNumber = item.PhoneNumbers.FirstOrDefault().PhoneNumber.ToString();
                }

                if (item.EmailAddresses.Count() > 0)
                {
                    EmailAdress = item.EmailAddresses.FirstOrDefault().EmailAddress.ToString();

                }

                if (item.Websites.Count() > 0)
                {
                    WebSiteLink = item.Websites.FirstOrDefault().ToString();
                }

                if (item.Companies.Count() > 0)
                {
                    // A company entry may have no name. The check keeps CompanyName empty instead
                    // of calling ToString on null.
                    if (item.Companies.FirstOrDefault().CompanyName != null)
                    {
                        CompanyName = item.Companies.FirstOrDefault().CompanyName.ToString();
                    }
                }

                // In the vCard below, the ";" after "ADR:" leaves the first address component
                // empty, so AddressLine1 lands in the second, extended-address component. Fields
                // are joined with Environment.NewLine, and an empty value still gives its line; no
                // e-mail gives a bare "EMAIL:" line.
                if (item.Addresses.Count() > 0)
                {
                    // AddressLine1 may be null, and then the address stays empty; the other address
                    // fields are left out.
                    Adress = item.Addresses.FirstOrDefault().PhysicalAddress.AddressLine1;
                }





                //return string to add to the tag
                string VCardString = "BEGIN:VCARD" + Environment.NewLine + "VERSION:2.1" + Environment.NewLine + "N:" + ItemName + Environment.NewLine + "ORG:" + CompanyName +
                    Environment.NewLine + "TEL:" + TelephoneNumber + Environment.NewLine + "EMAIL:" + EmailAdress + Environment.NewLine + "URL:" + WebSiteLink + Environment.NewLine + "ADR:;" + Adress + Environment.NewLine + "END:VCARD";



                //add the to the favorite collection
                string Guid = System.Guid.NewGuid().ToString("n");

                // The vCard text goes into the dictionary as plain UTF-8 bytes, not wrapped in an
                // NDEF message as the other builders do.
                Windows.Storage.Streams.DataWriter DataWriter = new Windows.Storage.Streams.DataWriter();

                DataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            
                if (ItemName != null)
                {
                    // The title is the contact name, and the size is the UTF-8 byte count of the
                    // vCard text; a name with one "é" counts that letter as 2 bytes.
                    FavoriteHistoryClass item1 = new FavoriteHistoryClass("contact", "/Assets/Image/icon.contact.png", "contacts & web", ItemName, StrToByteArray(VCardString).Length.ToString(), Guid);
                    (((App)Application.Current).m_AllFavoriteHistory).Add(item1);
                }
                else
                {
                    FavoriteHistoryClass item1 = new FavoriteHistoryClass("contact", "/Assets/Image/icon.contact.png", "contacts & web", "vcard", StrToByteArray(VCardString).Length.ToString(), Guid);
                    (((App)Application.Current).m_AllFavoriteHistory).Add(item1);
                    
                }
                
                //save the favorite to the dictionary
                (((App)Application.Current).m_HistoryDictionary).Add(Guid, StrToByteArray(VCardString));

                // Cleared for each stored contact, so after at least one result the vCard marker
                // can start the chooser again.
                FromVCard = false;
               
            }

            // The records are stored now, so the write page can be opened.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterVCARD", UriKind.Relative));
        }

        //CONVERT STRING TO BYTE
        public static byte[] StrToByteArray(string str)
        {
            // GetBytes emits no byte order mark, so "ABC" gives exactly 3 bytes and "é" gives 2.
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(str);
        }



        /// <summary>
        /// TAP FOR ALL TEXTBLOCKS
        /// TAP FOR SETTINGS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextBlockSettingsTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Passes the Tag text on unchanged; to build anything, it must equal one of the
            // localized resource strings.
            TextBlock TextBlockSetting = (TextBlock)sender;
            TellWthatIsThisSetting(TextBlockSetting.Tag.ToString());
               
         

        }

        /// <summary>
        /// TAP FOR ALL IMAGES
        /// TAP FOR SETTINGS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageSettingsTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Image ImageSetting = (Image)sender;
            

            TellWthatIsThisSetting(ImageSetting.Tag.ToString());
              
       
          
        }


        /// <summary>
        /// GET THE STRING SO ONTAP CAN KNOW WITCH RECORD TO CREATE
        /// </summary>
        /// <param name="s">THE STRING WITCH NEEDS TO BE SEARCH IN ==> DALVONOR\DALVONOR\RESOURCES\APPRESOURCE.RESX</param>
        private void TellWthatIsThisSetting(string s)
        {
            // Accounts is only the starting value; each branch that uses the variable first
            // assigns its own setting.
            NdefWpSettingsRecord.NfcSettingsApp SwitchSettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Accounts;

            // Tags are compared with the resource strings for the current UI language, so the XAML
            // tags must resolve to the same localized text. The first match wins. A tag matching
            // no branch builds nothing and the page stays put. The first three branches build
            // settings records, and the rest build launch-app records.
            if (s == AppResources.wifi )
            {
                SwitchSettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Wifi;
                StartRecordingThisType(SwitchSettingsApp, "wifi" ,"/Assets/Image/icon.wifi.png");

            }

            else if (s == AppResources.bluetooth)
            {
                SwitchSettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Bluetooth;
                StartRecordingThisType(SwitchSettingsApp, "bluetooth", "/Assets/Image/icon.settings.png");
            }

            else if (s == AppResources.flightmode)
            {
                SwitchSettingsApp = NdefWpSettingsRecord.NfcSettingsApp.AirplaneMode;
                StartRecordingThisType(SwitchSettingsApp, "flightmode", "/Assets/Image/icon.flight mode.png");
            }
            else if (s == AppResources.office)
            {
                // App ids are passed without braces, because CreateRecordLaunchApp adds them.
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5622", "/Assets/Image/Settings/icon.office.png", "office");
            }
            else if (s == AppResources.keyboard)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5608", "/Assets/Image/Settings/icon.keyboard.png", "keyboard");
            }
            else if (s == AppResources.internetexplorer)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5663", "/Assets/Image/icon.web.png", "internetexplorer");
            }
            else if (s == AppResources.updates)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5640", "/Assets/Image/Settings/icon.updates.png", "updates");
            }
            else if (s == AppResources.brightness)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA560B", "/Assets/Image/Settings/icon.brightness.png", "brightness");
            }
            else if (s == AppResources.companyapps)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA562A", "/Assets/Image/Settings/icon.companyapps.png", "companyapps");
            }
            else if (s == AppResources.themes)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA560E", "/Assets/Image/Settings/icon.themes.png", "themes");
            }
            else if (s == AppResources.batterysaver)
            {
                CreateRecordLaunchApp("AFE91DD5-26FB-4ba6-A5A4-4BCEDE8FB3E6", "/Assets/Image/Settings/icon.battery.png", "batterysaver");
            }
            else if (s == AppResources.ringtones)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA560D", "/Assets/Image/Settings/icon.sounds.png", "ringtones");
            }
            else if (s == AppResources.internetsharing)
            {
                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5629", "/Assets/Image/icon.song.png", "internetsharing");
            }
        
        }


        /// <summary>
        /// START RECORDING
        /// </summary>
        /// <param name="sat">SETTING APP TYPE</param>
        /// <param name="SettingsType">SETTING TYPE</param>
        /// <param name="icopath">ICON PATH</param>
        private void StartRecordingThisType(NdefWpSettingsRecord.NfcSettingsApp sat, string SettingsType, string icopath)
        {
            Windows.Storage.Streams.DataWriter DataWriter = new Windows.Storage.Streams.DataWriter();

            DataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

       

            NdefWpSettingsRecord RecordSettings = new NdefWpSettingsRecord
            {
                SettingsApp = sat
            };

            var tmpNdefMessage = new NdefMessage { RecordSettings };

         

            // Same GUID scheme as the other builders: one key shared by the history entry and its
            // payload.
            string Guid = System.Guid.NewGuid().ToString("n");



            // SettingsType serves both as the entry's type and as its title, with "settings" as
            // the category.
            FavoriteHistoryClass item = new FavoriteHistoryClass(SettingsType, icopath, "settings", SettingsType, tmpNdefMessage.ToByteArray().Length.ToString(), Guid);
            (((App)Application.Current).m_AllFavoriteHistory).Add(item);

            //save the favorite to the dictionary
            (((App)Application.Current).m_HistoryDictionary).Add(Guid, tmpNdefMessage.ToByteArray());


            // Index 5 goes into the query, the same value CreateRecordLaunchApp passes, so both
            // kinds of settings records open the write page alike.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=5", UriKind.Relative));
        
        }

        /// <summary>
        /// LAUNCH TO AN APP FROM GUID PARAM, ICONPATH, SETTINGS TYPE
        /// </summary>
        /// <param name="param">GUID</param>
        /// <param name="iconpath">ICON PATH</param>
        /// <param name="SettingsType">SETTINGS TYPE</param>
        private void CreateRecordLaunchApp(string param, string iconpath, string SettingsType)
        {
          

            Windows.Storage.Streams.DataWriter DataWriter = new Windows.Storage.Streams.DataWriter();

            DataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

         
            NdefLaunchAppRecord RecordLaunchApp = new NdefLaunchAppRecord();

            // The id is wrapped in braces for the "WindowsPhone" platform;
            // "5B04B775-356B-4AA0-AAF8-6491FFEA5622" becomes
            // "{5B04B775-356B-4AA0-AAF8-6491FFEA5622}".
            RecordLaunchApp.AddPlatformAppId("WindowsPhone", "{" + param + "}");
            // The settings name, such as "office", is carried as the record's launch arguments.
            RecordLaunchApp.Arguments = SettingsType;


            var tmpNdefMessage = new NdefMessage { RecordLaunchApp };

          

            string Guid = System.Guid.NewGuid().ToString("n");
           


            // Stored with the same "settings" category as the records from StartRecordingThisType,
            // so both kinds share one category.
            FavoriteHistoryClass item = new FavoriteHistoryClass(SettingsType, iconpath, "settings", SettingsType, tmpNdefMessage.ToByteArray().Length.ToString(), Guid);
            (((App)Application.Current).m_AllFavoriteHistory).Add(item);

            //save the favorite to the dictionary
            (((App)Application.Current).m_HistoryDictionary).Add(Guid, tmpNdefMessage.ToByteArray());

          
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=5", UriKind.Relative));
        
        }


    }
    
}
