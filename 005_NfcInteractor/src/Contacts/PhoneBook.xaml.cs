/*
 * Lets the user pick a device contact from a letter-grouped jump list and hands the choice back to
 * the previous page through NfcAppLogic.ParameterPassCache. The constructor clears any earlier
 * selection, fills the jump list's picker with letters and starts an asynchronous contact search.
 * The search callback either shows an error when no contacts exist or binds the results and groups
 * them by lowercased first character. Tapping a letter scrolls to its group, and tapping a contact
 * stores it and navigates back. SetBusy and ShowError share _errorState, so the error text stays
 * visible once shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.UserData;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;

namespace NfcInteractor.Contacts
{
    public partial class PhoneBook
    {
        /// <summary>
        /// Each character becomes one group picker entry, matched against group keys built from the
        /// first character of each display name.
        /// </summary>
        private const string Alphabet = "#abcdefghijklmnopqrstuvwxyz";
        /// <summary>
        /// Once true, SetBusy keeps the list collapsed and the text visible even after busy ends.
        /// </summary>
        private bool _errorState;

        public PhoneBook()
        {
            InitializeComponent();

            _errorState = false;
            SetBusy(true);

            //Clear contact from ParameterPassCache, otherwise mapping to contact with same name will not work if cycling through contacts
            NfcAppLogic.ParameterPassCache.SelectedContact = null;
            SelectionListBox.IsAsyncBalanceEnabled = false;

            // A capacity of 32 covers the 27 characters of Alphabet.
            var groupItems = new System.Collections.Generic.List<string>(32);
            groupItems.AddRange(Alphabet.Select(c => new string(c, 1)));
            SelectionListBox.GroupPickerItemsSource = groupItems;

            SelectionListBox.GroupPickerItemTap += OnJumpList_GroupPickerItemTap;
            SelectionListBox.ItemTap += OnJumpList_ItemTap;

            LoadContacts();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);
            AnalyticsInsights.LogPageView("Phone/Page/Phonebook");
        }

        private void LoadContacts()
        {
            var contactsSource = new Microsoft.Phone.UserData.Contacts();
            contactsSource.SearchCompleted += Contacts_SearchCompleted;
            contactsSource.SearchAsync(string.Empty, FilterKind.None, "Contacts Test #1");
        }

        private void Contacts_SearchCompleted(object sender, ContactsSearchEventArgs e)
        {
            SetBusy(false);

            if (!e.Results.Any())
            {
                ShowError(AppResources.ErrorPhoneBookNoContacts);
                return;
            }

            try
            {
                SelectionListBox.ItemsSource = e.Results;

                // For example, "Anna" gets the key "a", which equals the picker item "a" in
                // OnJumpList_GroupPickerItemTap.
                var groupDescriptor = new Telerik.Windows.Data.GenericGroupDescriptor<Contact, string>(contact => contact.DisplayName.Substring(0, 1).ToLower());
                SelectionListBox.GroupDescriptors.Add(groupDescriptor);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void OnJumpList_GroupPickerItemTap(object sender, Telerik.Windows.Controls.GroupPickerItemTapEventArgs e)
        {
            foreach (Telerik.Windows.Data.DataGroup groupItem in SelectionListBox.Groups)
            {
                // Picker letters with no matching group leave DataItemToNavigate unset.
                if (Equals(e.DataItem, groupItem.Key))
                {
                    e.DataItemToNavigate = groupItem;
                    break;
                }
            }
        }


        private void OnJumpList_ItemTap(object sender, Telerik.Windows.Controls.ListBoxItemTapEventArgs e)
        {
            // The contact is stored only when there is a page to return to, since that page reads
            // SelectedContact.
            if (NavigationService.CanGoBack)
            {
                NfcAppLogic.ParameterPassCache.SelectedContact = e.Item.AssociatedDataItem.Value as Contact;
                NavigationService.GoBack();
            }
        }


        private void ShowError(string errorText)
        {
            // _errorState is set before SetBusy(false) so that call keeps the error text shown and
            // the list hidden.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                BusyText.Text = errorText;
                BusyText.Visibility = Visibility.Visible;
                SelectionListBox.Visibility = Visibility.Collapsed;
                _errorState = true;
                SetBusy(false);
            });
        }

        private void SetBusy(bool isBusy)
        {
            // Visibility changes are queued to the UI thread, while the system tray indicator is
            // updated at once.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // The text shows while busy or after an error, and the list only when neither
                // holds.
                BusyText.Visibility = !isBusy && !_errorState ? Visibility.Collapsed : Visibility.Visible;
                SelectionListBox.Visibility = isBusy || _errorState ? Visibility.Collapsed : Visibility.Visible;
            });
            SystemTrayHandler.SetBusy(isBusy, this);
        }

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            PageSettings.SwitchPageOrientation(e.Orientation);
        }
    }
}
