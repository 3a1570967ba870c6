/*
 * Lists built-in phone applications and turns the one the user taps into an NFC message for the
 * tag writer. The list data lives in the shared App.ViewModel and is built on first navigation. A
 * tap stores the button's Tag text in type, and CaseScenario matches it against localized resource
 * strings. Three labels become system-application records with an edit action, and the others
 * become launch-app records for fixed app ids. Either way, the message bytes go into the app-wide
 * history under a new key and the page navigates to the tag writer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NdefLibrary.Ndef;
using Microsoft.Phone.Controls;
using Windows.Storage.Streams;
using DalvoNor.FavouriteHistoryClasses;
using System.IO.IsolatedStorage;

namespace DalvoNor.XML.ShareApplication
{
    public partial class SystemApplications : PhoneApplicationPage
    {
        /// <summary>
        /// Holds the text of the last tapped button. It labels the history entry and, for
        /// launch-app records, is also the Arguments value.
        /// </summary>
        string type = string.Empty;

        public SystemApplications()
        {
            InitializeComponent();
            // Bindings read the list from the shared view model rather than from page-owned data.
            DataContext = App.ViewModel;
        }

        private void OnListBoxItemClick(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            this.type = b.Tag.ToString();
            CaseScenario(type);
        }

        /// <summary>
        /// Verify and configure the data for list box with associated apps
        /// If there's nothing the desired viewModel,this method going to start the configuration
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The flag makes the load happen only while it is unset, so later visits reuse the
            // same data.
            if (!App.ViewModel.IsSystemApplicationListLoaded)
            {
                App.ViewModel.SystemAppsData();
                App.ViewModel.IsSystemApplicationListLoaded = true;
            }
        }



        public void StartRecordingUriAss(NdefSystemApplication.NfcSysAppType s)
        {
            NdefSystemApplication tempSpActRecord = new NdefSystemApplication();
            Windows.Storage.Streams.DataWriter DataWriterObject = new Windows.Storage.Streams.DataWriter();
            DataWriterObject.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;
            // Only m_Type distinguishes the three system apps, and the OpenForEditing action is
            // the same for all of them.
            tempSpActRecord = new NdefSystemApplication() { m_Type = s };
            tempSpActRecord.NfcAction = NdefSpActRecord.NfcActionType.OpenForEditing;
            NdefMessage tempMessage = new NdefMessage { tempSpActRecord };
            // This follows the same key scheme as the launch-app path. A 32-hex-digit key ties the
            // history entry, labelled with type and sized in bytes, to the stored message bytes.
            string temp = Guid.NewGuid().ToString("n");
            (App.Current as App).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("systemapps", "/Assets/Image/icon.sysapps.png", "launch app", type,tempMessage.ToByteArray().Length.ToString(), temp));
            (App.Current as App).m_HistoryDictionary.Add(temp, tempMessage.ToByteArray());
            // Both record builders hand over to the write page with the same index 4.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=4", UriKind.Relative));
        }

        private void CreateRecordLaunchApp(string param)
        {
            NdefLaunchAppRecord tempLaunchAppRecord = new NdefLaunchAppRecord();
            Windows.Storage.Streams.DataWriter DataWriterObject = new Windows.Storage.Streams.DataWriter();
            DataWriterObject.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;
            tempLaunchAppRecord = new NdefLaunchAppRecord();
            // param is the bare id from CaseScenario, and braces are added here, so an id X is
            // stored as {X}.
            tempLaunchAppRecord.AddPlatformAppId("WindowsPhone", "{" + param + "}");
            // The launch arguments carry the tapped label, not the id.
            tempLaunchAppRecord.Arguments = type;
            NdefMessage tempMessage = new NdefMessage { tempLaunchAppRecord };
            string temp = Guid.NewGuid().ToString("n");
            (App.Current as App).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("systemapps", "/Assets/Image/icon.sysapps.png", "launch app", type,tempMessage.ToByteArray().Length.ToString(), temp));
            (App.Current as App).m_HistoryDictionary.Add(temp, tempMessage.ToByteArray());
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=4", UriKind.Relative));
        }

        private void CaseScenario(string s)
        {
            // The initial value is only a placeholder. Just the first three branches use e, and
            // each assigns it before the call.
            NdefSystemApplication.NfcSysAppType e = NdefSystemApplication.NfcSysAppType.NokiaMaps;
            // Comparisons use AppResources strings, so Tag texts must equal the current localized
            // names. Checks run in order, and the first match wins.
            if (s == DalvoNor.Resources.AppResources.NokiaMusic)
            {
                e = NdefSystemApplication.NfcSysAppType.NokiaMusic;
                StartRecordingUriAss(e);
            }
            else
            {
                if (s == DalvoNor.Resources.AppResources.NokiaMaps)
                {
                    e = NdefSystemApplication.NfcSysAppType.NokiaMaps;
                    StartRecordingUriAss(e);
                }
                else
                {
                    if (s == DalvoNor.Resources.AppResources.NokiaDrive)
                    {
                        e = NdefSystemApplication.NfcSysAppType.NokiaDrive;
                        StartRecordingUriAss(e);
                    }
                    else
                    {
                        // From here on, each label maps to a fixed launch-app id. For example, a
                        // tag equal to AppResources.Calculator leads to CreateRecordLaunchApp with
                        // its id and then navigation to the writer.
                        if (s == DalvoNor.Resources.AppResources.office)
                        {
                            CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA561E");
                        }
                        else
                        {
                            if (s == DalvoNor.Resources.AppResources.OneNote)
                            {
                                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA561B");
                            }
                            else
                            {
                                if (s == DalvoNor.Resources.AppResources.Store)
                                {
                                    CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5633");
                                }
                                else
                                {
                                    if (s == DalvoNor.Resources.AppResources.People)
                                    {
                                        CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5615");
                                    }
                                    else
                                    {
                                        if (s == DalvoNor.Resources.AppResources.Games)
                                        {
                                            CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5634");
                                        }
                                        else
                                        {
                                            if (s == DalvoNor.Resources.AppResources.Calculator)
                                            {
                                                CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5603");
                                            }
                                            else
                                            {
                                                if (s == DalvoNor.Resources.AppResources.Alarms)
                                                {
                                                    CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA560A");
                                                }
                                                else
                                                {
                                                    // A label that matches none of the resources falls
                                                    // through, so nothing is recorded and the page stays
                                                    // open.
                                                    if (s == DalvoNor.Resources.AppResources.MusicVideo)
                                                    {
                                                        CreateRecordLaunchApp("5B04B775-356B-4AA0-AAF8-6491FFEA5630");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
    }
}
