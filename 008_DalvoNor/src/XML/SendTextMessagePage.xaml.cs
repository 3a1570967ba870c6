/*
 * Builds an NFC SMS tag: the user picks a phone number from contacts and types a message. On
 * Enter, an NDEF SMS record is created, stored with a new ID in the App's history list and payload
 * dictionary, and the write-tag page is opened. Two flags, set by the chooser callback, steer the
 * back key. After a successful pick, the first back press reopens the chooser instead of leaving
 * the page. After a cancelled pick, back returns to the previous page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using DalvoNor.HelperClasses;
using NdefLibrary.Ndef;
using Windows.Storage.Streams;
using Windows.Phone.Speech.Recognition;
using System.Windows.Input;
using Microsoft.Phone.Tasks;


namespace DalvoNor.XML
{
    public partial class SendTextMessagePage : PhoneApplicationPage
    {

        /// <summary>
        /// Holds the chosen number and message text shared by the chooser callback, the focus
        /// handler and CreateRecord.
        /// </summary>
        SendTextMessageClass m_SendTextMessageClass;
        bool IsItBack;
        /// <summary>
        /// Together with IsItBack, drives OnBackKeyPress. Both start false, so the first back press
        /// leaves the page.
        /// </summary>
        bool IsItFromContacC;

        // Constructor
        public SendTextMessagePage()
        {
            InitializeComponent();

            m_SendTextMessageClass = new SendTextMessageClass();

        }

        private void OnTextBlockPhoneGotFocus(object sender, RoutedEventArgs e)
        {
            StarPhoneTask();
        }

        private void StarPhoneTask()
        {
            PhoneNumberChooserTask m_PhoneNumberChooserTask = new PhoneNumberChooserTask();

            // A new task and handler are made on each call. On success, the number fills the box
            // and focus moves to the message box. On cancel or error, the number is cleared and
            // the back key is set to leave.
            m_PhoneNumberChooserTask.Completed += (s, evt) =>
            {

                if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                {
                    IsItFromContacC = true;
                    IsItBack = false;
                    m_SendTextMessageClass.m_PhoneNumber = evt.PhoneNumber.ToString();

                    m_PhoneNumberTextBox.Text = m_SendTextMessageClass.m_PhoneNumber;

                    // BeginInvoke queues the focus change on the UI thread, to run after this
                    // handler returns.
                    Dispatcher.BeginInvoke(() =>
                    {
                        m_TextMessageBox.Focus();
                    });
                }
                else
                {
                    IsItFromContacC = false;
                    IsItBack = true;
                    m_SendTextMessageClass.m_PhoneNumber = "";
                    m_PhoneNumberTextBox.Text = m_SendTextMessageClass.m_PhoneNumber;
                }
            };

            m_PhoneNumberChooserTask.Show();
        }

        private void OnTextMessageBoxKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // A record is built only once a number is present; otherwise focus goes to the
                // number box.
                if (m_PhoneNumberTextBox.Text != "")
                {
                    CreateRecord();
                }
                else
                {
                    m_PhoneNumberTextBox.Focus();
                }
            }
        }

        private void OnTextMessegeBoxLostFocus(object sender, RoutedEventArgs e)
        {
            m_SendTextMessageClass.m_TextMessage = m_TextMessageBox.Text;
        }

        private void CreateRecord()
        {

            // Reads the box directly rather than relying on the copy made on LostFocus.
            m_SendTextMessageClass.m_TextMessage = m_TextMessageBox.Text;

            DataWriter dataWriter = new DataWriter();
            dataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            // An empty message becomes a single space, so the SMS body is never empty.
            if (m_SendTextMessageClass.m_TextMessage == "")
            {
                m_SendTextMessageClass.m_TextMessage = " ";
            }

            NdefSmsRecord smsRecord =
               new NdefSmsRecord
               {
                   SmsNumber = m_SendTextMessageClass.m_PhoneNumber,
                   SmsBody = m_SendTextMessageClass.m_TextMessage,
                   NfcAction = NdefSpActRecord.NfcActionType.DoAction
               };
            // The record is titled with the phone number, tagged as English text.
            smsRecord.AddTitle(
                new NdefTextRecord
                {
                    Text = m_SendTextMessageClass.m_PhoneNumber,
                    LanguageCode = "en"
                });

            NdefMessage message = new NdefMessage { smsRecord };

            string m_TagId;
            // The ID links the history entry to the serialized message in m_HistoryDictionary. The
            // "contacts & web" category places the entry on that pivot item of FavouriteTagPivot.
            m_TagId = Guid.NewGuid().ToString("n");

            (Application.Current as App).m_AllFavoriteHistory.Add(
                                                            new FavouriteHistoryClasses.FavoriteHistoryClass("STM",
                                                                                                                "/Assets/Image/icon.sms.png",
                                                                                                                "contacts & web",
                                                                                                                m_SendTextMessageClass.m_PhoneNumber,
                                                                                                                message.ToByteArray().Length.ToString(),
                                                                                                                m_TagId));
            (Application.Current as App).m_HistoryDictionary.Add(m_TagId, message.ToByteArray());


            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml", UriKind.Relative));

        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Trace: after a pick, IsItFromContacC is true and IsItBack false, so back reopens the
            // chooser and sets IsItBack. A later cancel sets IsItFromContacC false, so the next
            // back goes to the previous page when one exists.
            if (!IsItFromContacC)
            {

                if (NavigationService.CanGoBack)
                {
                    e.Cancel = true;
                    NavigationService.GoBack();
                }

            }
            else
            {
                if (!IsItBack)
                {

                    IsItFromContacC = true;
                    e.Cancel = true;
                    IsItBack = true;
                    StarPhoneTask();

                }
            }



        }


    }
}
