/*
 * Fills a fixed list of question-and-answer entries when the page is built and binds it to the
 * page's list box. It also offers a contact button that opens a prefilled mail draft. The
 * constructor must call InitializeComponent before anything else, because the named list box only
 * exists afterwards. The list is built once per page instance and nothing in this file changes it
 * later. The contact handler only prepares the draft and hands it to the phone's mail composer, so
 * sending, editing or cancelling stays with the user.
 */
using Microsoft.Phone.Tasks;
using System;
using System.Windows;
using System.Collections.ObjectModel;
using Windows.System;

namespace NFCToolkit
{
    public partial class aboutNFCPage
    {
        /// <summary>
        /// Public field created in the constructor; being an ObservableCollection, any entry added
        /// to it after binding would show up in the list box without reassigning ItemsSource.
        /// </summary>
        public ObservableCollection<FAQItem> FAQList;

        /// <summary>
        /// Plain data holder read through binding; both strings are free text with no checks, so an
        /// empty or null value simply renders as an empty header or body.
        /// </summary>
        public class FAQItem
        {
            public string FAQItemHeader { get; set; }

            public string FAQItemContent { get; set; }

        }

        public aboutNFCPage()
        {
            // Creates the XAML-named elements such as FAQListBox; touching them before this call
            // would hit a null field.
            InitializeComponent();

            FAQList = new ObservableCollection<FAQItem>();

           // The order of the Add calls is the display order, nine entries in all; answers use
           // embedded \n\n to form paragraph breaks inside one string.
           FAQList.Add(new FAQItem { FAQItemHeader = "What is NFC?", FAQItemContent = "From Wikipedia: Near field communication (NFC) is a set of standards for smartphones and similar devices to establish radio communication with each other by touching them together or bringing them into close proximity, usually no more than a few centimeters. Present and anticipated applications include contactless transactions, data exchange, and simplified setup of more complex communications such as Wi-Fi. Communication is also possible between an NFC device and an unpowered NFC chip, called a 'tag'." });
           FAQList.Add(new FAQItem { FAQItemHeader = "What can I use NFC for?", FAQItemContent = "NFC has a lot of use cases. It can be used to share information across devices, via tags, or establish connections between devices via other radio standards. NFC Toolkit currently supports only interactions via NFC tags. We are working on device-to-device communication and some other extras, that will be available via updates." });
           FAQList.Add(new FAQItem { FAQItemHeader = "What is this app for?", FAQItemContent = "This is app simplifies the use of NFC with NFC tags. NFC is a very technical area, it still has to be fully accepted in the broad mass. NFC Toolkit lets you read and write tags easily without being to technical. Only the informationen that is needed is asked and shown in the read/write pages. Profiles is one of our unique features." });
           FAQList.Add(new FAQItem { FAQItemHeader = "What are profiles?", FAQItemContent = "Profiles allow you to launch a combination of settings pages. Saved to a tag, you only need to hold your device onto it and it will launch for example WiFi, Bluetooth, cellular settings pages one after another. You can add one custom profile, which is editable as often as you want. We are working on letting you create more custom profiles. Currently only settings pages can be added into a profile. \n\nWe would love to provide an option to launch any app in profiles. Sadly this is not possible with the current Windows Phone version.\n\nWe are working together with other developers to generate a list of launchable apps. These apps will be added to the profiles list with an further update." });
           FAQList.Add(new FAQItem { FAQItemHeader = "Why does the app not change settings directly?", FAQItemContent = "Windows Phone has a very high security level when it comes to system settings. Microsoft does not allow apps to change system settings to protect you, the user. We asked Microsoft to allow us to ask you for allowance to change these settings. Sadly Microsoft did not allow us to create the user experience we wanted. \n\nIt is also not possible to change loudness via our app. Microsoft is aware of the fact that you as users and we as developers want to do more with the settings and settings pages. Adding a corresponding option is currently under review by Microsoft." });
           FAQList.Add(new FAQItem { FAQItemHeader = "Which tags can be used?", FAQItemContent = "Windows Phone supports tags that are formatted with the NDEF standard. This standard has 4 types (NFC Forum Tag Type 1-4). Most NFC tag seller are telling you which tags are compatible, which makes it very easy for you." });
           FAQList.Add(new FAQItem { FAQItemHeader = "Can I format my tags?", FAQItemContent = "Windows Phone is not able to format NFC tags at the moment." });
           FAQList.Add(new FAQItem { FAQItemHeader = "Will NFC drain my battery?", FAQItemContent = "We are using Windows Phone as our daily driver. Testing on a three day base, we did not notice any markable battery draining." });
           FAQList.Add(new FAQItem { FAQItemHeader = "Where can I buy NFC tags?", FAQItemContent = "We are currently negotiating with NFC tag vendors about the possibility to order NFC tags within the app." });

            // Bound after all entries are added, so the list box receives the full list in one go
            // rather than item by item.
            FAQListBox.ItemsSource = FAQList;

        }

        private void contactFromFAQ_Click(object sender, RoutedEventArgs e)
        {
            // EmailComposeTask only opens the system compose screen with these fields filled in;
            // Show returns without sending, and the user may change or discard everything.
            var emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "tickets@elvarex.uservoice.com";
            // The bracketed note asks the user to keep the subject intact, so the subject text is
            // meant to stay recognisable on the receiving side.
            emailComposeTask.Subject = "NFC Toolkit: about NFC question [please do not change this]";
            emailComposeTask.Body = "Please add this as a new topic: \n \n";
            emailComposeTask.Show();
        }
    }
}
