/*
 * Collects an email address, subject and body, wraps them in an NDEF message and queues it for tag
 * writing. The address comes either from the query string or from the contact email chooser
 * started in StartTheTask. The two flags set in the chooser's callback decide what the back key
 * does. Enter in the body or subject box leads to CreateRecord. That method stores the message
 * bytes in m_HistoryDictionary and a matching entry in m_AllFavoriteHistory under one new GUID,
 * then opens the write-tag page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using NdefLibrary.Ndef;
using Windows.Storage.Streams;

namespace DalvoNor.XML.ContactWeb
{
    public partial class SendEmailPage : PhoneApplicationPage
    {
        /// <summary>
        /// Holds the address, subject and body across focus changes and the chooser callback.
        /// </summary>
        private SendEmailClass m_SendEmail;
        /// <summary>
        /// Together with IsItFromContacC, tracks the chooser state for OnBackKeyPress. Both start
        /// false; a picked address sets (true, false), and a cancelled chooser sets (false, true).
        /// </summary>
        private bool IsItBackFromWriteTag;
        private bool IsItFromContacC;

        public SendEmailPage()
        {
            InitializeComponent();
            m_SendEmail = new SendEmailClass();
        }

        private void OnTextBlockEmailGotFocus(object sender, RoutedEventArgs e)
        {
            // Every time this control gets focus, a new chooser is started.
            StartTheTask();
        }

        private void StartTheTask()
        {
            EmailAddressChooserTask emailAddressChooserTask = new EmailAddressChooserTask();

            // The handler is attached to a new task object on each call, so handlers do not pile
            // up on one instance.
            emailAddressChooserTask.Completed += new EventHandler<EmailResult>(

                (s, evt) =>
                {
                    // if the user clicked ok on the task we got back and the email arrived
                    if (evt.Error == null && evt.TaskResult == TaskResult.OK)
                    {
                        IsItFromContacC = true;
                        IsItBackFromWriteTag = false;
                        m_SendEmail.m_EmailAddress = evt.Email.ToString();
                        m_EmailTextBox.Text = m_SendEmail.m_EmailAddress;
                    }
                    else // if the user cancels it the email is empty
                    {
                        // On cancel or error the address becomes an empty string, not null, which the
                        // Enter handler in the body box treats as no address.
                        IsItFromContacC = false;
                        IsItBackFromWriteTag = true;
                        m_SendEmail.m_EmailAddress = "";
                        m_EmailTextBox.Text = m_SendEmail.m_EmailAddress;
                    }
                }

            );

            emailAddressChooserTask.Show();
        }

        private void OnEmailBodyTextBoxKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The empty string left by a cancelled chooser counts as no address here, so Enter
                // builds nothing.
                if (!string.IsNullOrEmpty(m_SendEmail.m_EmailAddress))
                {
                    CreateRecord();
                }
                else  //refreshes the screen
                {
                    m_EmailBodyTextBox.IsEnabled = false;
                    m_EmailBodyTextBox.IsEnabled = true;
                }
            }
        }

        private void OnEmailBodyTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            m_SendEmail.m_EmailBody = m_EmailBodyTextBox.Text;
        }

        // Gets the email address passed as parameter
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // A URI containing "parameter" must also carry parameterUri, because the query string
            // is indexed directly. base.OnNavigatedTo runs only in this branch.
            if (e.Uri.OriginalString.Contains("parameter"))
            {
                base.OnNavigatedTo(e);

                m_EmailTextBox.Text = NavigationContext.QueryString["parameterUri"];
                m_SendEmail.m_EmailAddress = m_EmailTextBox.Text;
            }
        }

        private void CreateRecord()
        {
            // Body and subject are read again from the boxes, so text typed without a later focus
            // loss is still included.
            m_SendEmail.m_EmailBody = m_EmailBodyTextBox.Text;
            m_SendEmail.m_EmailSubject = m_EmailSubjectTextBox.Text;

            var dataWriter = new DataWriter();
            dataWriter.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;

            // The subject is taken from m_EmailSubject, which is read from the subject box just
            // before the record is built.
            var email = new RsmailRecord
            {
                Email = m_SendEmail.m_EmailAddress,
                EmailBody = m_SendEmail.m_EmailBody,
                EmailSubject = m_SendEmail.m_EmailSubject,
                NfcAction = NdefSpActRecord.NfcActionType.DoAction
            };

            // The title record carries the address itself, tagged with language code "en".
            email.AddTitle(new NdefTextRecord { Text = m_SendEmail.m_EmailAddress, LanguageCode = "en" });

            var message = new NdefMessage { email };

            // One GUID keys both the bytes in m_HistoryDictionary and the new history entry; the
            // size string is the byte count of the serialized message.
            var idOfTheHistoryData = Guid.NewGuid().ToString("n");

            (Application.Current as App).m_AllFavoriteHistory.Add(new FavouriteHistoryClasses.FavoriteHistoryClass("email", "/Assets/Image/icon.mail.png",
                "contacts & web", m_SendEmail.m_EmailAddress, message.ToByteArray().Length.ToString(), idOfTheHistoryData));

            (Application.Current as App).m_HistoryDictionary.Add(idOfTheHistoryData, message.ToByteArray());

            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml", UriKind.Relative));
        }

        private void OnTextBlockEmailSubjectLostFocus(object sender, RoutedEventArgs e)
        {
            m_SendEmail.m_EmailSubject = m_EmailSubjectTextBox.Text;
        }

        private void OnEmailSubjectTextBoxKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter moves focus to the first empty box, body before address. Only when both
                // are filled does it build the record, using whatever address m_SendEmail holds.
                if (m_EmailBodyTextBox.Text == "")
                {
                    this.m_EmailBodyTextBox.Focus();                    
                }
                else if (m_EmailTextBox.Text == "")
                {
                   this.m_EmailTextBox.Focus();
                }
                else
                {
                    CreateRecord();
                }
            }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // When no address has been picked (false, _), the default back is cancelled and GoBack
            // runs. After a pick (true, false), back reopens the chooser instead of leaving, and
            // both flags stay true until the chooser reports again. After a chooser cancel (false,
            // true), the next back leaves the page. With both flags true no branch runs, and the
            // default back proceeds.
            if (IsItFromContacC == false)
            {
                e.Cancel = true;
                NavigationService.GoBack();
            }

            else if (IsItBackFromWriteTag == false)
            {
                IsItFromContacC = true;
                e.Cancel = true;
                IsItBackFromWriteTag = true;
                StartTheTask();
            }
        }
    }
}
