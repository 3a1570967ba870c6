/*
 * Writes a prepared payload to an NFC tag and lets the user save it as a favorite. OnNavigatedTo
 * reads the query string to choose the source of the bytes: a history entry by ID, the capture
 * page's shared buffer, or a favorites entry. It also decides whether they go out as a vCard, a
 * plain-text note or an NDEF message, and otherwise the Loaded handler picks the newest history
 * entry. StartRecording publishes the bytes and subscribes to WriteableTag so that a tag that is
 * too small can be reported. The publish and subscribe handles live in fields so that the transmit
 * callback, the back key and the save button can stop both.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DalvoNor.Resources;
using System.ComponentModel;
using System.Text;
using DalvoNor.FavouriteHistoryClasses;
using DalvoNor.HelperClasses;

// NFCs
using Windows.Networking.Proximity;
using Windows.Storage.Streams;
using System.Windows.Threading;
using System.Runtime.InteropServices.WindowsRuntime;
using NdefLibrary.Ndef;

namespace DalvoNor.XML.TagRecording
{
   public partial class WriteTagPage : PhoneApplicationPage
   {
      //  BOOL
      private bool IsThisNote        = false;
      /// <summary>
      /// Set by a history entry whose action maps to the share-note text, or by a favorites key
      /// containing "reminder". It selects text/plain in the history and favorites branches, while
      /// IsThisNote comes from parameterNOTE and is checked before them.
      /// </summary>
      private bool ThisIsNote        = false;
      /// <summary>
      /// Same as ThisIsNote, but set for the contact action or a key containing "vcard", and it
      /// selects the Text/vcard type.
      /// </summary>
      private bool ThisIsVcard       = false;
      private bool IsStopPublishing  = false;
      // \ BOOL

      FavoriteHistoryClass fhc;

      private string iD;              //id for writing from peristed data
      private string TL;              //tlid for writing a different recorded set of data
      /// <summary>
      /// Set when parameterID matches a history entry. It keeps the Loaded handler from replacing
      /// fhc and changes where Back and Save navigate.
      /// </summary>
      private bool IsIDSendFromHistory  = false;
      private bool IsSendFromCaptureTagPage = false;
      private bool IsSendFromFavorites = false;
      /// <summary>
      /// Set from parameterVCARD and tested first in StartRecording, so it takes priority over
      /// every other source.
      /// </summary>
      private bool IsThisAVCard = false; //if it's from NokiaNFCVCard
      private bool IsItFromFavoritePivot =false;
      // Ids from other pages -->
      private bool ThisGoBackToCall = false;
      // \ Ids from other pages -->
      private string ToWitchIndex = string.Empty;


      /// <summary>
      /// Payload byte count, shown in the list and compared with the capacity reported in
      /// OnWriteableTagDetect.
      /// </summary>
      private int MessageSize = 0;

      /// <summary>
      /// Handles returned by SubscribeForMessage and PublishBinaryMessage, kept so the subscription
      /// and publication can be stopped later; both are 0 until StartRecording runs.
      /// </summary>
      private long messIDCapasitySize = 0;
      private long messID = 0;

      /// <summary>
      /// GetDefault returns null when the phone has no proximity hardware, and InitProximityDevice
      /// checks for that.
      /// </summary>
      private ProximityDevice m_proxdevice = ProximityDevice.GetDefault();

      public WriteTagPage() : base()
      {
         InitializeComponent();
         // Loaded fires after OnNavigatedTo, so the paths that unhook this handler there never
         // reach it.
         Loaded += OnWriteTagPageLoaded; // Write everything
      }

      private void OnWriteTagPageLoaded(object sender, RoutedEventArgs e)
      {
         //Not sent from history
         if (!IsIDSendFromHistory)
         {
            // Without parameterID the newest history entry is written, which is the one the
            // composing page has just appended.
            fhc = (App.Current as App).m_AllFavoriteHistory.Last();
         }

         //History
         m_ListBoxSelected.Items.Clear();
         m_ListBoxSelected.Items.Add(new ListIteminWriteTag
         {
            m_ImagePath = fhc.m_IconPath,
            m_Action = fhc.m_Action,
            m_Description = fhc.m_Description,
            m_Bytes = fhc.m_TagSize + " " + AppResources.bytes,
            m_BorderItemColor = "#00aef0"
         });
         // The stored size text is parsed back into a number, so "57" becomes 57 bytes for the
         // capacity check.
         MessageSize = Convert.ToInt32(fhc.m_TagSize);
         // End: History

         InitProximityDevice();
      }

      protected override void OnNavigatedTo(NavigationEventArgs e)
      {
        // The first application bar button is relabelled as the save button.
        ApplicationBarIconButton SaveToFavorites = base.ApplicationBar.Buttons[0] as ApplicationBarIconButton;

        if (SaveToFavorites != null)
        {
          SaveToFavorites.Text = AppResources.save;
        }

        if(ConstantsFontSize.IsItEnglish() == false)
        {
          m_TextBlockTitle.FontSize = ConstantsFontSize.WriteTagPageTitleFontSize;
        }

        // Reset on each navigation so that an index from an earlier visit is not appended to the
        // Back or Save URIs.
        ToWitchIndex = string.Empty;

         // Check from witch action the user is in
         if (e.Uri.OriginalString.Contains("parameterID"))
         {
            base.OnNavigatedTo(e);

            iD = NavigationContext.QueryString["parameterID"];            //for this application

            var var = App.Current as App;

            foreach (var fhc1 in var.m_AllFavoriteHistory )
            {
               if (fhc1.m_TagID == iD)
               {
                  fhc = fhc1;

                  IsIDSendFromHistory = true;

                  // The stored action is a resource key. Its localized text is compared with the
                  // contact and share-note strings to pick the vCard or note path.
                  if(AppResources.ResourceManager.GetString(fhc1.m_Action) == AppResources.contact)
                  {
                     ThisIsVcard = true;
                  }
                  else if(AppResources.ResourceManager.GetString(fhc1.m_Action) == AppResources.sharenote)
                  {
                     ThisIsNote = true;
                  }
                  // Stops at the first matching ID. If no entry matches, the flag stays false and
                  // Loaded falls back to the newest entry.
                  break;
               }
            }

         }

         if (e.Uri.OriginalString.Contains("parameterRC"))
         {
            // The capture page has already filled the shared buffer, so writing starts here.
            // Unhooking Loaded stops it from starting a second publish.
            Loaded -= OnWriteTagPageLoaded;
            IsSendFromCaptureTagPage = true;
            InitProximityDevice();
         }

         if (e.Uri.OriginalString.Contains("parameterTL"))
         {
            TL= NavigationContext.QueryString["parameterTL"];            //for use other data (from favorites pivot)

            // Unhooking Loaded keeps fhc from being set to the newest history entry and avoids a
            // second StartRecording. The favorites branch finds its bytes by TL instead.
            Loaded -= OnWriteTagPageLoaded;
            IsSendFromFavorites = true;

            // These are plain substring tests, so a key containing both words sets both flags, and
            // the vCard type then wins in StartRecording.
            if(TL.Contains("vcard")) 
            {
               ThisIsVcard = true;
            }
            if(TL.Contains("reminder"))
            {
               ThisIsNote = true;
            }

            if(e.Uri.OriginalString.Contains("PARAMETERFAVORITES"))
            {
              IsItFromFavoritePivot = true;
            }
            InitProximityDevice();
         }

         // On the ID and default paths, StartRecording runs later from Loaded, so the flags set
         // here are already in place when it reads them.
         if(e.Uri.OriginalString.Contains("parameterVCARD"))
         {
            IsThisAVCard = true;
         }

         if (e.Uri.OriginalString.Contains("parameterNOTE"))
         {
            IsThisNote = true;
         }

         // Kept as text and appended unchanged to the return URIs in OnBackKeyPress and
         // SaveToFavoritesItems.
         if (e.Uri.OriginalString.Contains("parameterToWitchIndex"))
         {
           ToWitchIndex = NavigationContext.QueryString["parameterToWitchIndex"];
         }
         if(e.Uri.OriginalString.Contains("parameterNOKIANFCCALL"))
         {
            ThisGoBackToCall = true;
         }

      }

      //NFC's --------------
      private void InitProximityDevice()
      {
         // Initialize the proximity; find a single object, not a list (getdefault)
         if (m_proxdevice != null)
         {
            StartRecording();

         }
         else
         {
            // With no proximity device, the user is told and the page is left at once.
            MessageBox.Show(AppResources.failedinitializedproximity);
            NavigationService.GoBack();
         }
      }

      private void OnWriteableTagDetect(ProximityDevice sender, ProximityMessage message)
      {
         // When we're subscribing (pulling device nearby), it'll read the bytes from the NFC chip (WriteableTag)
         int writeableSize = BitConverter.ToInt32(message.Data.ToArray(), 0);
         if (MessageSize > writeableSize)
         {
            // Show MessageBox in UI thread
            Dispatcher.BeginInvoke(() =>    // BeginInvoke is used for running code on the UI thread, since this is running under a separate thread.
            {
               MessageBox.Show(AppResources.recordsize+" "+MessageSize.ToString()+" "+AppResources.nfccapacity+" "+writeableSize.ToString()+" "+AppResources.bytes, AppResources.Oops, MessageBoxButton.OK);
            }
            );
            // When the payload fits, the publication stays active so the write can complete.
            m_proxdevice.StopPublishingMessage(messID);
         }
         // The capacity is only needed once, so the subscription ends after the first tag report
         // in either case.
         m_proxdevice.StopSubscribingForMessage(messIDCapasitySize);
      }

      /// <summary>
      /// Freshly composed vCard or call flows return to the compose panorama with a cleared back
      /// stack, and history or favorites-pivot flows return to the favorites pivot. Anything else
      /// takes an ordinary back step.
      /// </summary>
      protected override void OnBackKeyPress(CancelEventArgs e)
      {
        //reset history stack
        if (IsSendFromFavorites == false && IsIDSendFromHistory == false)
        {
          if (IsThisAVCard)
          {
            //empty back stack first -------------------
            while (NavigationService.CanGoBack)
            {
              // Emptying the back stack before navigating forward keeps Back from leading into
              // this flow again.
              NavigationService.RemoveBackEntry();
            }
            // The flow name and the index are joined with no separator, so an index of "1" gives
            // "?NOKIANFCVCARD1".
            NavigationService.Navigate(new Uri("/XML/ComposeTagPanorama.xaml?NOKIANFCVCARD" + ToWitchIndex, UriKind.Relative));
            e.Cancel = true;
          }
          else
            if (ThisGoBackToCall)
            {
             while (NavigationService.CanGoBack)
             {
              NavigationService.RemoveBackEntry();
             }
             NavigationService.Navigate(new Uri("/XML/ComposeTagPanorama.xaml?NOKIANFCCALL" + ToWitchIndex, UriKind.Relative));
             e.Cancel = true;
            }
            else
            {
             e.Cancel = true;
             NavigationService.GoBack();
            }

        }
        else
          if (IsIDSendFromHistory)
          {
            // Source is this page's own URI. If it lacks parameterToWitchIndex, the key press is
            // not cancelled and the system goes back normally.
            string s = NavigationService.Source.OriginalString.ToString();

            if (s.Contains("parameterToWitchIndex"))
            {
              //empty back stack first -------------------
              while (NavigationService.CanGoBack)
              {
                NavigationService.RemoveBackEntry();
              }

              NavigationService.Navigate(new Uri("/XML/FavouriteTagPivot.xaml?ToWitchIndex=" + ToWitchIndex, UriKind.Relative));
              e.Cancel = true;


            }
          }
          else
            if (IsItFromFavoritePivot)
            {
              while (NavigationService.CanGoBack)
              {
                NavigationService.RemoveBackEntry();
              }
              NavigationService.Navigate(new Uri("/XML/FavouriteTagPivot.xaml?parameterREMOVEBACK", UriKind.Relative));
              e.Cancel = true;

            }
            else
            {
              e.Cancel = true;
              NavigationService.GoBack();
            }


        // RESET ALL VARIABLES
        m_proxdevice.StopPublishingMessage(messID);
        // Both are stopped on every back press, whichever branch ran.
        m_proxdevice.StopSubscribingForMessage(messIDCapasitySize);
      }

      /// <summary>
      /// Runs off the UI thread once the tag is written. The UI update goes through the dispatcher,
      /// while the publication and capacity subscription are stopped directly here.
      /// </summary>
      private void TagMessageTransmitCallback(ProximityDevice sender, long messageId)
      {
         // Called when the NFC is written
         Dispatcher.BeginInvoke(() =>
         {
            m_TextBlockTitle.Text = AppResources.writecomplete;
            m_TexBlockInfo.Visibility = Visibility.Collapsed;
            m_TagImage.Visibility = Visibility.Collapsed;
            m_TagImageDone.Visibility = Visibility.Visible;
            m_ListBoxSelected.Visibility = Visibility.Collapsed;
            IsStopPublishing = true;
         }
         );

         m_proxdevice.StopPublishingMessage(messageId);
         m_proxdevice.StopSubscribingForMessage(messIDCapasitySize);
      }

      // Write with message and stream-based version
      private void StartRecording()
      {
         // The bytes written here are handed to the publish call through DetachBuffer.
         var WriteDataWriter = new DataWriter();
         WriteDataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;
         DataReader file;

         //if its from personalized data
         #region FROM History and vcard
         if (IsThisAVCard)
         {
           var appp = App.Current as App;

           // Dictionary keys are unique, so at most one payload is written. GeneralByteArray keeps
           // those bytes for SaveToFavoritesItems.
           foreach(var fav in appp.m_HistoryDictionary)
           {
             if(fav.Key == fhc.m_TagID)
             {
               (App.Current as App).GeneralByteArray = fav.Value;
               WriteDataWriter.WriteBytes(fav.Value);
             }
           }

           // WindowsMime:WriteTag.<type> writes the bytes as a MIME record of that type, while
           // NDEF:WriteTag writes them as a finished NDEF message.
           messID = m_proxdevice.PublishBinaryMessage("WindowsMime:WriteTag.Text/vcard", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
         }
         else
            if (IsThisNote)
            {
              var appp = App.Current as App;

              foreach (var fav in appp.m_HistoryDictionary)
              {
                if (fav.Key == fhc.m_TagID)
                {
                  (App.Current as App).GeneralByteArray = fav.Value;
                  WriteDataWriter.WriteBytes(fav.Value);
                }
              }
              messID = m_proxdevice.PublishBinaryMessage("WindowsMime:WriteTag.text/plain", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
            }
            else
              //from history
              if (IsSendFromCaptureTagPage == false && IsSendFromFavorites == false)
              {
                var appp = App.Current as App;

                foreach (var fav in appp.m_HistoryDictionary)
                {
                  if (fav.Key == fhc.m_TagID)
                  {
                    (App.Current as App).GeneralByteArray = fav.Value;
                    WriteDataWriter.WriteBytes(fav.Value);
                  }

                }


                if (ThisIsVcard)
                {
                  messID = m_proxdevice.PublishBinaryMessage("WindowsMime:WriteTag.Text/vcard", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
                }
                else
                  if (ThisIsNote)
                  {
                    messID = m_proxdevice.PublishBinaryMessage("WindowsMime:WriteTag.text/plain", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
                  }
                  else
                  {
                    messID = m_proxdevice.PublishBinaryMessage("NDEF:WriteTag", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
                  }
              }
              else
                 if (IsSendFromCaptureTagPage) //from capture tag page
                 {
                   //Send the data from app.xaml, c#
                   messID = m_proxdevice.PublishBinaryMessage("NDEF:WriteTag", (App.Current as App).m_GeneralBuffer, TagMessageTransmitCallback);

                   //Save to history individual "GeneralByteArray"
                   file = DataReader.FromBuffer((App.Current as App).m_GeneralBuffer);
                   (App.Current as App).GeneralByteArray =
                      new byte[(App.Current as App).m_GeneralBuffer.Length];
                   file.ReadBytes((App.Current as App).GeneralByteArray);
                 }
                 else
                 {
                    // Hide it from the app

                    ApplicationBar.IsVisible = false;
                    // Write it with the appropriate data

                    var writing = App.Current as App;

                    // Favorites keys are string arrays whose first element is matched against TL.
                    // A match also refreshes the list item and MessageSize.
                    foreach(var favdic in writing.m_FavoritesDictionary)
                    {
                      if(favdic.Key[0] == TL)
                      {
                        (App.Current as App).GeneralByteArray = favdic.Value;
                         WriteDataWriter.WriteBytes(favdic.Value);
                         VisualFavoriteItem(favdic.Key, favdic.Value.Length.ToString());

                      }

                    }

                    
                    if(ThisIsVcard)
                    {
                       messID = m_proxdevice.PublishBinaryMessage("WindowsMime:WriteTag.Text/vcard", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
                    }
                    else
                    if(ThisIsNote)
                    {
                       messID = m_proxdevice.PublishBinaryMessage("WindowsMime:WriteTag.text/plain", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
                    }
                    else
                    {
                      messID = m_proxdevice.PublishBinaryMessage("NDEF:WriteTag", WriteDataWriter.DetachBuffer(), TagMessageTransmitCallback);
                    }
                 }

         // Subscribing after publishing lets OnWriteableTagDetect withdraw the publication if the
         // tag is too small.
         messIDCapasitySize = m_proxdevice.SubscribeForMessage("WriteableTag", OnWriteableTagDetect);
         #endregion
      }

      // --------- NFC'S


      private void OnAppBarButtonClick(object sender, EventArgs e)
      {
        SaveToFavoritesItems();
      }
      private void SaveToFavoritesItems()
      {
        AddThisToFavorites SaveItem = new AddThisToFavorites();
        // Saves the bytes last published with the current entry's icon, category colour, action
        // and description.
        SaveItem.SaveThisTag((App.Current as App).GeneralByteArray, fhc.m_IconPath, WitchColorToUse.ThisIsTheChosenOne(fhc.m_Category), fhc._act, fhc.m_Description);

        //reset nfc
        m_proxdevice.StopSubscribingForMessage(messIDCapasitySize);
        m_proxdevice.StopPublishingMessage(messID);

        if(IsIDSendFromHistory)
        {
            string s = NavigationService.Source.OriginalString.ToString();

            if (s.Contains("parameterToWitchIndex"))
            {
              // One back entry is dropped before navigating so that Back from the target does not
              // return here.
              NavigationService.RemoveBackEntry();
              NavigationService.Navigate(new Uri("/XML/FavouriteTagPivot.xaml?ToWitchIndex=" + ToWitchIndex, UriKind.Relative));
            }
            else
            {
              NavigationService.GoBack();
            }
        }
        else
        {
          NavigationService.RemoveBackEntry();
          NavigationService.Navigate(new Uri("/XML/ComposeTagPanorama.xaml?parameterToWitchIndex=" + ToWitchIndex, UriKind.Relative));
        }

      }

      /// <summary>
      /// The key layout used here is f[1] icon path, f[2] action resource key, f[3] border colour
      /// and f[4] description. z is the payload length as text.
      /// </summary>
      private void VisualFavoriteItem(string[] f, string z)
      {
        m_ListBoxSelected.Items.Clear();
        m_ListBoxSelected.Items.Add
        (
          new ListIteminWriteTag
          {
            m_ImagePath = f[1],
            m_Action = AppResources.ResourceManager.GetString(f[2]),                        //To localize
            m_Description = f[4],
            m_BorderItemColor = f[3],
            m_Bytes = z + " " + AppResources.bytes
          }
        );

        MessageSize = Convert.ToInt32(z);
      }

      private void LayoutRoot_SizeChanged(object sender, SizeChangedEventArgs e)
      {
        double h = LayoutRoot.ActualHeight;
      }


   }
}
