/*
 * Turns a web address and an optional title into an NDEF message and queues it for tag writing.
 * The model copies the text boxes when they lose focus, and CreateRecord copies the address again.
 * An address is accepted only when it has two or more characters. CreateRecord stores the message
 * bytes in m_HistoryDictionary and adds a history entry under one new GUID. That entry shows the
 * address with scheme and www parts removed, and the method then opens the write-tag page with
 * parameterToWitchIndex=3.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using NdefLibrary.Ndef;
using Windows.Storage.Streams;

namespace DalvoNor.XML
{
    public partial class OpenWebpage : PhoneApplicationPage
    {
        private OpenWebPageClass m_OpenWebpage;

        public OpenWebpage()
        {
            InitializeComponent();
            m_OpenWebpage = new OpenWebPageClass();
        }

        private void OnTitleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter in the title moves focus to the address box.
                m_UriTextBox.Focus();
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
           
            base.OnNavigatedTo(e);
          
            // Any URI containing "parameter" must supply both parameterText and parameterUri.
            // Calling OnUriTextBoxLostFocus with nulls just copies the address into the model,
            // since that handler ignores its arguments.
            if (e.Uri.OriginalString.Contains("parameter"))
            {
                m_TitleTextBox.Text = NavigationContext.QueryString["parameterText"];
                m_UriTextBox.Text = NavigationContext.QueryString["parameterUri"];

                m_OpenWebpage.m_TitleWebPage = m_TitleTextBox.Text;
                OnUriTextBoxLostFocus(null, null);
            }
        }

        private void OnUriTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CreateRecordFromValidAddress();
            }
        }

        private void CreateRecordFromValidAddress()
        {
            // Two or more characters build the record, exactly one shows the single-symbol
            // message, and zero shows the empty-address message.
            if (m_UriTextBox.Text.Length > 1)
            {
                CreateRecord();
            }
            else if (m_UriTextBox.Text.Length > 0)
            {
                MessageBox.Show(DalvoNor.Resources.AppResources.singlesymbol, DalvoNor.Resources.AppResources.Oops,MessageBoxButton.OK);
            }
            else
            {
                MessageBox.Show(DalvoNor.Resources.AppResources.emptywebaddress, DalvoNor.Resources.AppResources.Oops, MessageBoxButton.OK);
            }
        }

        private void OnUriTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            m_OpenWebpage.m_UriWebPage = m_UriTextBox.Text.ToString();
        }

        private void m_TagImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            CreateRecordFromValidAddress();
        }

        private void OnTitleTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            m_OpenWebpage.m_TitleWebPage = m_TitleTextBox.Text.ToString();
        }

        private void CreateRecord()
        {
            m_OpenWebpage.m_UriWebPage = m_UriTextBox.Text.ToString();

            var dataWriter = new DataWriter();
            dataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            var uriRecord = new NdefSpRecord
            {
                Uri = m_OpenWebpage.m_UriWebPage,
                NfcAction = NdefSpActRecord.NfcActionType.DoAction
            };

            // If the title box never lost focus, the model title is still null; it becomes an
            // empty string before the title record is made.
            if (m_OpenWebpage.m_TitleWebPage == null)
            {
                m_OpenWebpage.m_TitleWebPage = "";
            }

            uriRecord.AddTitle(new NdefTextRecord { Text = m_OpenWebpage.m_TitleWebPage, LanguageCode = "en" });

            var message = new NdefMessage {uriRecord};
            var idOfTheHistoryData = Guid.NewGuid().ToString("n");

            (Application.Current as App).m_AllFavoriteHistory.Add(new FavouriteHistoryClasses.FavoriteHistoryClass("openwebpage", "/Assets/Image/icon.web.png",
                "map", WhatIsTheProperName(m_OpenWebpage.m_UriWebPage), message.ToByteArray().Length.ToString(), idOfTheHistoryData));

            (Application.Current as App).m_HistoryDictionary.Add(idOfTheHistoryData, message.ToByteArray());

            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=3", UriKind.Relative));
        }

        private void m_UriTextBox_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            // Spaces are stripped on each change. Writing Text back can raise the event again, but
            // that pass finds no spaces to remove, so the value settles.
            m_UriTextBox.Text = m_UriTextBox.Text.Replace(" ", string.Empty);
        }

        // cuts off all unnecessary word for correct display of the webpage
        private string WhatIsTheProperName(string s)
        {
            var UnnecesserryWords = new string[]{"www.","http://","http://www.","https://","https://www.",
                "ftp://","ftp://www.","ftps://","ftps://www."};

        for (int i = UnnecesserryWords.Count() - 1; i >= 0; i--)
            {
                if (s.Contains(UnnecesserryWords[i]))
                {
                    s = s.Replace(UnnecesserryWords[i], "");
                }
            }

            return s;
        }
    }
}
