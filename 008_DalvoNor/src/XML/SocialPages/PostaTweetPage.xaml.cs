/*
 * Builds an NFC smart-poster message that opens a Twitter status URL containing the typed text. It
 * stores the message in the app-wide history list and byte dictionary under a fresh GUID key, then
 * opens the tag-writing page. Pressing Enter with some text or tapping the tag image starts it.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Phone.Net.NetworkInformation;
using DalvoNor.Resources;
using DalvoNor.HelperClasses;
using NdefLibrary.Ndef;
using DalvoNor.FavouriteHistoryClasses;


namespace DalvoNor.XML.SocialPages
{
   public partial class PostaTweetPage : PhoneApplicationPage
   {

      private string s;


      public PostaTweetPage()
      {
         InitializeComponent();
      }

      private void OnTextBoxTweetLostFocus(object sender, RoutedEventArgs e)
      {
         s = "http://twitter.com/home?status=" + m_TextBoxTweet.Text;
      }

      private void OnTextBoxTweetKeyDown(object sender, KeyEventArgs e)
      {
         // With empty text, Enter only shows a warning and no record is built.
         if (e.Key == Key.Enter)
         {
            if (m_TextBoxTweet.Text.Length >0)
            {
               CreateRecord();
            }
            else
            {
               MessageBox.Show(AppResources.emptytext, AppResources.Oops, MessageBoxButton.OK);
            }
           
         }
      }

      private void m_TagImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
      {
          // The tap path builds the record even when the text box is empty.
          CreateRecord();
      }

      private void CreateRecord()
      {
          // The tweet text is escaped before it is appended to the URL, so spaces or '&' in
          // the message stay part of the status value.
          s = "http://twitter.com/home?status=" + Uri.EscapeDataString(m_TextBoxTweet.Text);
          // DoAction asks the reading phone to act on the URI at once instead of only offering it.
          NdefSpRecord record = new NdefSpRecord { Uri = s, NfcAction = NdefSpActRecord.NfcActionType.DoAction };
          record.AddTitle(new NdefTextRecord
          {
              Text = "Tweet",
              LanguageCode = "en"
          });

          NdefMessage msg = new NdefMessage { record };

          var var = App.Current as App;
          // Create AND FILL record list data
          string RandomNumber = System.Guid.NewGuid().ToString("n");

          // The size field holds the serialized byte count as text, and WriteTagPage parses it
          // back with Convert.ToInt32 for its capacity check.
          var.m_AllFavoriteHistory.Add(new
              FavoriteHistoryClass
          (
              "tweet",
              "/Assets/Image/icon.twitter.png",
              "social",
              "post a tweet",
              msg.ToByteArray().Length.ToString(),
              RandomNumber
          ));

          (App.Current as App).m_HistoryDictionary.Add(RandomNumber, msg.ToByteArray());

          // With no parameterID in this query, WriteTagPage takes the newest history entry, which
          // is the one just added.
          NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=1", UriKind.Relative));
      }
   }
}
