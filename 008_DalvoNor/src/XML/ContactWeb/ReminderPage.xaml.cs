/*
 * Takes a short note, typed or dictated, and saves its UTF-8 bytes as a "Reminder Note" history
 * entry before opening the tag-writing page. A note is saved from one of three places: the Enter
 * key, the app bar button, or the text box losing focus. Each save goes through CreateRecord,
 * which adds an entry to the app's shared history list and to the dictionary under one new GUID
 * key, then navigates. m_SavedNote records the last saved text so that losing focus does not save
 * the same note again after Enter.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using DalvoNor.FavouriteHistoryClasses;
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Windows.Phone.Speech.Recognition;
using DalvoNor.XML.TagRecording;
using DalvoNor.Resources;

namespace DalvoNor.XML.ContactWeb
{
    public partial class ReminderPage : PhoneApplicationPage
    {
        /// <summary>
        /// Static, so every instance of this page uses one recognizer.
        /// </summary>
        public static SpeechRecognizerUI recognizerUI = new SpeechRecognizerUI();

        /// <summary>
        /// Holds the untrimmed text, while the stored payload is trimmed, so the lost-focus
        /// comparison works on the raw box contents.
        /// </summary>
        private string m_SavedNote;

        public ReminderPage()
        {
            InitializeComponent();
            this.Loaded += ReminderPage_Loaded;
        }

        private void ReminderPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first app bar button gets the localized label; if it is not an icon button,
            // the cast yields null and it is left unchanged.
            ApplicationBarIconButton appBarButton = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
            if (appBarButton != null)
            {
                appBarButton.Text = AppResources.write;
            }
        }

        /// <summary>
        /// Each call adds a new entry under a fresh key, so repeated saves of the same text create
        /// separate entries. The size shown is the UTF-8 byte count, so "Buy milk" gives "8" and
        /// "é" gives "2".
        /// </summary>
        private void CreateRecord()
        {
            m_SavedNote = m_TextBoxNote.Text;
            string note = m_TextBoxNote.Text.Trim();
            // The "n" format gives 32 hex digits with no hyphens.
            string id = Guid.NewGuid().ToString("n");

            App app = Application.Current as App;
            app.m_AllFavoriteHistory.Add(new FavoriteHistoryClass("sharenote", "/Assets/Image/icon.note.png", "launch app", "Reminder Note", StrToByteArray(note).Length.ToString(), id));
            app.m_HistoryDictionary.Add(id, StrToByteArray(note));
            // Switch to record!
            NavigationService.Navigate(new Uri(string.Format("/XML/TagRecording/WriteTagPage.xaml?parameterNOTE&parameterToWitchIndex={0}", 4), UriKind.Relative));
        }

        private async void OnButtonClick(object sender, RoutedEventArgs e)
        {
            var result = await ReminderPage.recognizerUI.RecognizeWithUIAsync();
            // Only a successful recognition changes the box, and it then only enables the items
            // without saving; the update is queued onto the UI thread.
            if (result.ResultStatus == SpeechRecognitionUIStatus.Succeeded)
                Dispatcher.BeginInvoke(() => { m_TextBoxNote.Text = result.RecognitionResult.Text.ToString(); if (m_TextBoxNote.Text.Length > 1) IsEnableItem(true); });
        }

        private void OnTextBoxNoteKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // More than one character is required; a single character shows the message and
                // disables the app bar.
                if (m_TextBoxNote.Text.Length > 1)
                {
                    IsEnableItem(true);
                    CreateRecord();
                }
                else
                {
                    MessageBox.Show(AppResources.emptytext, AppResources.Oops, MessageBoxButton.OK);
                    IsEnableItem(false);
                }
            }
        }

        /// <summary>
        /// UTF8Encoding.GetBytes writes no byte-order mark, so the array holds just the encoded
        /// text.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(str);
        }

        private void OnAppBarButtonClick(object sender, EventArgs e)
        {
            // This has no length check of its own; whether the button can be pressed depends on
            // IsEnableItem.
            CreateRecord();
        }

        private void IsEnableItem(bool t)
        {
            // Enables or disables the menu together with every icon button.
            this.ApplicationBar.IsMenuEnabled = t;
            foreach (ApplicationBarIconButton b in this.ApplicationBar.Buttons)
            {
                b.IsEnabled = t;
            }
        }

        /// <summary>
        /// Losing focus with enough text saves a record and navigates, unless that same text
        /// was already saved.
        /// </summary>
        private void OnTextBoxNoteLostFocus(object sender, RoutedEventArgs e)
        {
            if (m_TextBoxNote.Text.Length > 1)
            {
                IsEnableItem(true);
                if (m_TextBoxNote.Text != m_SavedNote)
                    CreateRecord();
            }
            else
                IsEnableItem(false);
        }
    }
}
