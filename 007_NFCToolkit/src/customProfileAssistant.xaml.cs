/*
 * Builds the custom profile editor and saves what is chosen in it. The constructor fills every
 * picker from three fixed arrays and the current App fields, then appends the names of apps other
 * developers added. The save handler reads the pickers back, writes each value both into its App
 * field and into IsolatedStorageSettings under that field's name, and then goes back. Saved
 * navigation addresses are kept apart, as one JSON string in the settings that the add-address
 * handler reads, appends to and writes back whole.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using Newtonsoft.Json;

namespace NFCToolkit
{
    /// <summary>
    /// Creates or changes the custom profile. On tap it either opens an extra or the radio station
    /// (after asking), or runs up to five steps, one per return to the app: a settings page, the
    /// extra, or the app (a settings action, a navigation app to a saved address, or an app another
    /// developer added). Each value is saved under the name of its App field.
    /// </summary>
    public partial class customProfileAssistant : PhoneApplicationPage
    {
        /// <summary>
        /// Index 0, "none", means no step; Step turns it into null when saving.
        /// </summary>
        private static readonly string[] Steps = { "none", "airplane mode", "cellular", "WiFi", "Bluetooth", "location", "lock screen", "rotation lock", "battery saver", "launch extra", "launch app" };
        /// <summary>
        /// These names appear both as profile actions and in extraPicker, and the save handler
        /// tests membership here to tell when an action is an extra.
        /// </summary>
        private static readonly string[] Extras = { "shopping list", "to do list", "appointment dashboard", "Mix Play & Share", "car dashboard" };
        /// <summary>
        /// These appPicker entries are saved as custProfileExtraName, not as an app launch; "none"
        /// is among them, so choosing it clears both.
        /// </summary>
        private static readonly string[] SettingsApps = { "none", "BT on", "BT off", "wifi center", "Emergency Mode" };

        public customProfileAssistant()
        {
            InitializeComponent();
            profileNameTextBox.Text = App.custProfileName;
            // The two fixed actions come first and the five extras after them, so an action that
            // is an extra can be recognised by its name when saving.
            profileActionPicker.ItemsSource = new[] { "settings steps", "radio station" }.Concat(Extras).ToList();
            stationTextBox.Text = App.custProfileSettingsNameStation;
            shuffleCheckBox.IsChecked = App.custProfileRadioShuffle;
            step1Picker.ItemsSource = Steps;
            step2Picker.ItemsSource = Steps;
            step3Picker.ItemsSource = Steps;
            step4Picker.ItemsSource = Steps;
            step5Picker.ItemsSource = Steps;
            extraPicker.ItemsSource = Extras;
            // The appPicker order is: settings entries, the two navigation entries, then other
            // developers' apps. The last two groups are saved as custProfileLaunchAppName.
            List<string> apps = SettingsApps.Concat(new[] { "Here Drive+", "navigate to" }).ToList();
            // The list of added apps may be null; then only the fixed entries are offered.
            if (App.ListOfAppsAddedByOtherDevs != null)
            {
                apps.AddRange(App.ListOfAppsAddedByOtherDevs.Select(a => a.AppName));
            }
            appPicker.ItemsSource = apps;
        }

        private void addAddressButton_Click(object sender, RoutedEventArgs e)
        {
            // Reads the whole saved list, or starts an empty one. The new address is appended and
            // the list is written back as a single JSON string, so each click rewrites every saved
            // address.
            ObservableCollection<NavigationAddress> addresses = IsolatedStorageSettings.ApplicationSettings.Contains("SavedAdressesListString")
                ? JsonConvert.DeserializeObject<ObservableCollection<NavigationAddress>>((string)IsolatedStorageSettings.ApplicationSettings["SavedAdressesListString"])
                : new ObservableCollection<NavigationAddress>();
            // The text fields are copied as typed, with no check, so empty fields are stored as
            // empty strings.
            addresses.Add(new NavigationAddress { AdressForNavigationName = addressNameTextBox.Text, AdressString = addressTextBox.Text, latitude = latitudeTextBox.Text, longitude = longitudeTextBox.Text });
            IsolatedStorageSettings.ApplicationSettings["SavedAdressesListString"] = JsonConvert.SerializeObject(addresses);
            // Clears the form so the next address can be typed.
            addressNameTextBox.Text = addressTextBox.Text = latitudeTextBox.Text = longitudeTextBox.Text = "";
        }

        private void saveProfileButton_Click(object sender, RoutedEventArgs e)
        {
            // The profile name is required; without it nothing at all is saved.
            if (String.IsNullOrEmpty(profileNameTextBox.Text))
            {
                MessageBox.Show("please name your profile first.");
                return;
            }
            string app = (string)appPicker.SelectedItem;
            // This lookup runs before anything is saved. It gives null when the chosen entry is
            // not an added app, for example "navigate to", and then the URI scheme is saved as
            // null.
            AppsWithCustomUriScheme otherDevsApp = App.ListOfAppsAddedByOtherDevs == null ? null : App.ListOfAppsAddedByOtherDevs.FirstOrDefault(a => a.AppName == app);
            // Each Keep line sets the App field and stores the same value, so the running app and
            // the next start see the same profile.
            Keep("custProfileName", App.custProfileName = profileNameTextBox.Text);
            Keep("custProfileSettingsName", App.custProfileSettingsName = (string)profileActionPicker.SelectedItem);
            Keep("custProfileSettingsNameStation", App.custProfileSettingsNameStation = stationTextBox.Text);
            // IsChecked is a bool?, and null counts as false.
            Keep("custProfileRadioShuffle", App.custProfileRadioShuffle = shuffleCheckBox.IsChecked == true);
            Keep("custProfileSettingsName1", App.custProfileSettingsName1 = Step(step1Picker));
            Keep("custProfileSettingsName2", App.custProfileSettingsName2 = Step(step2Picker));
            Keep("custProfileSettingsName3", App.custProfileSettingsName3 = Step(step3Picker));
            Keep("custProfileSettingsName4", App.custProfileSettingsName4 = Step(step4Picker));
            Keep("custProfileSettingsName5", App.custProfileSettingsName5 = Step(step5Picker));
            // An action that is an extra is the extra the profile opens; else the "launch extra" step's.
            Keep("custProfileSettingsNameExtra", App.custProfileSettingsNameExtra = Extras.Contains(App.custProfileSettingsName) ? App.custProfileSettingsName : (string)extraPicker.SelectedItem);
            // Example: "BT on" gives the extra name "BT on" and a launch app of null; "none" gives
            // null for both; "Here Drive+" gives null here and itself as the launch app.
            Keep("custProfileExtraName", App.custProfileExtraName = SettingsApps.Contains(app) && app != "none" ? app : null);
            Keep("custProfileLaunchAppName", App.custProfileLaunchAppName = SettingsApps.Contains(app) ? null : app);
            Keep("custProfileLaunchAppUriScheme", App.custProfileLaunchAppUriScheme = otherDevsApp == null ? null : otherDevsApp.UriScheme);
            // The saved flag is written last, after all the values.
            Keep("customProfileSaved", App.customProfileSaved = true);
            NavigationService.GoBack();
        }

        /// <summary>
        /// An unselected picker has a null SelectedItem, which is also saved as null.
        /// </summary>
        private static string Step(ListPicker picker)
        {
            return (string)picker.SelectedItem == "none" ? null : (string)picker.SelectedItem;
        }

        /// <summary>
        /// Overwrites any value under the key; bool values are stored boxed as booleans.
        /// </summary>
        private static void Keep(string key, object value)
        {
            IsolatedStorageSettings.ApplicationSettings[key] = value;
        }
    }
}
