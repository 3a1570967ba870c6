/*
 * Handles what happens after an NFC tag is read or an extras entry is picked on the main page.
 * Most paths show a RadMessageBox and then, depending on the button, move to another app page,
 * open a system settings page through a URI scheme, or launch a music search URI. The page and the
 * rest of the app share state through static App fields, such as the current profile names, the
 * silent-mode flags and the values passed on from the tag. The "open directly" checkbox flags are
 * kept both in App and in IsolatedStorageSettings. A separate path looks up an app's name and
 * image by downloading its store page with WebClient and parsing it with HtmlAgilityPack.
 */
using Microsoft.Phone.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Devices;
using System.Net;
using System.IO.IsolatedStorage; //for saving settings
using HtmlAgilityPack;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {




        /// <summary>
        /// Shows the location text held in App.Geocoordstring. The emergency branch tests
        /// App.ModeStringFromNFC, but the map branch tests App.ModeString, so two different fields
        /// decide which dialog appears. When the first is not "emergencyMode" and the second is not
        /// "normalMode", nothing is shown.
        /// </summary>
        private async void launchLocBT()
        {
            if (App.ModeStringFromNFC == "emergencyMode")
            {

                // The emergency dialog only shows information and is not awaited, so the method
                // returns while the box is still on screen.
                RadMessageBox.ShowAsync("your current location is:\n\n" + App.Geocoordstring, "current Location");
            }
            else if (App.ModeString == "normalMode")
            {
                // This dialog adds an open-in-maps question after the coordinates. OK has button
                // index 0 and leads to the map page; Cancel or a box closed some other way leaves
                // the page where it is.
                var result = await RadMessageBox.ShowAsync("your current location is:\n\n" + App.Geocoordstring + "\n\nopen in maps?", "current Location", MessageBoxButtons.OKCancel);
                // ClickedButton is null when the box closes without a button being pressed.
                // Testing it first means such a close never reaches the ButtonIndex checks below.
                if (result.ClickedButton == null)
                {
                    return;
                }
                if (result.ButtonIndex == 0)
                {
                    // No query string is added, so the map page gets no coordinates through this
                    // URI.
                    NavigationService.Navigate(new Uri("/MyMapPage.xaml", UriKind.Relative));

                    return;
                }
            }
        }

        /// <summary>
        /// Asks whether to turn Wi-Fi back on while airplane mode is on. On OK it opens the system
        /// airplane-mode settings page through the ms-settings-airplanemode: scheme. This code
        /// changes no radio state itself; the user switches it on that page.
        /// </summary>
        private async void launchAirplaneWifi()
        {
            var result = await RadMessageBox.ShowAsync("do you want to enable wifi?", "airplane mode is on!", MessageBoxButtons.OKCancel);
            if (result.ClickedButton == null)
            {
                return;
            }
            if (result.ButtonIndex == 0)
            {
                var uri = new Uri("ms-settings-airplanemode:");
                await Windows.System.Launcher.LaunchUriAsync(uri);

            }
            // Cancel is index 1 and just returns. Any other index also reaches the end of the
            // method without acting.
            if (result.ButtonIndex == 1)
            {
                return;
            }

        }

        /// <summary>
        /// Handles a scanned tag whose custom profile names one of the built-in screens. Each
        /// profile has two paths: a silent-mode path, gated on App.isActionDialogShown, and a
        /// normal path that asks once and then acts. A profile naming none of them runs its
        /// settings steps, one step per call.
        /// </summary>
        private async void launchCustomProfile()
        {
            // Profiles are picked by exact, case-sensitive comparison against
            // App.custProfileSettingsName, so each name here must match the stored value character
            // for character. "Mix Play & Share" is the only one with capital letters.
            if (App.custProfileSettingsName == "radio station")
            {
                // The silent-mode branch chooses its prompt from App.isActionDialogShown: when it
                // is false, the question names the station and the playback order; when it is
                // true, the shorter open-Mix-now question is used. The normal branch below uses
                // the long form every time.
                if (App.isSilentmodeActive == true)
                {
                    string msgforsilentmode;
                    string normalShuffle;
                    if (App.custProfileRadioShuffle == true)
                    {
                        normalShuffle = "Normal";
                    }
                    else
                    {
                        normalShuffle = "Shuffled";
                    }
                    if (App.isActionDialogShown == false)
                    {
                        msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameStation + '\u0022' + " " + normalShuffle + "ly in mix?";
                    }
                    else
                    {
                        msgforsilentmode = "want to open Mix now?";
                    }
                    // The title also quotes the station name. OK is index 0 and Cancel is index 1.
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsNameStation + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        // In silent mode, OK does not act while isActionDialogShown is false: it
                        // shows a follow-up message and returns. Only when the flag is true does
                        // OK start playback through the zune-nowplaying-actions:play URI.
                        if (App.isActionDialogShown == false)
                        {
                            await RadMessageBox.ShowAsync("breath is mild and smell is pleasant", "retry in quiet Environment");
                            return;
                        }
                        else
                        {
                            System.Uri uri = null;
                            // This URI carries no station name, so the silent path never uses
                            // custProfileSettingsNameStation for the launch itself; the name
                            // appears only in the dialog text.
                            uri = new Uri("zune-nowplaying-actions:play", UriKind.RelativeOrAbsolute);
                            await Windows.System.Launcher.LaunchUriAsync(uri);
                            return;

                        }
                    }
                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
                else
                {
                    // The normal branch never reads isActionDialogShown, so the long prompt is
                    // built without a condition.
                    string msgforsilentmode;
                    string normalShuffle;
                    if (App.custProfileRadioShuffle == true)
                    {
                        normalShuffle = "Normal";
                    }
                    else
                    {
                        normalShuffle = "Shuffled";
                    }
                    msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameStation + '\u0022' + " " + normalShuffle + "ly in mix?";

                    // The prompt and title have the same shape as the silent branch, so the user
                    // sees the same question in both modes when isActionDialogShown is false.
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsNameStation + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {

                        if (await Util.HasNokiaMusicPlusAsync())
                        {
                            MessageBox.Show("please install nokia music+ first.");
                            return;
                        }
                        else
                        {

                            // get radiostationid

                            // open url

                            Guid metaAssociationId = new Guid("a1862a8e-cbad-4b8b-afa3-34ed9b0e3a1b");

                            // The builder puts together a RadioStation meta search: a new Guid as
                            // sessionid on each call, the fixed metaAssociationId, the profile's
                            // station name as the query, and page 0. Because the session id is new
                            // each time, two launches of the same profile produce different URIs.
                            QueryUriBuilder qb = new QueryUriBuilder(QueryType.Search)
                              .Set("category", "RadioStation")
                              .Set("pagetype", "meta_search")
                              .Set("sessionid", Guid.NewGuid().ToString())
                              .Set("associationid", metaAssociationId.ToString())
                              .Set("metaType", "StationId")
                              .Set("query", App.custProfileSettingsNameStation)
                              .Set("page", "0");

                            if (App.custProfileRadioShuffle == true)
                            {
                                qb.Set("autoshuffle", "false");
                            }
                            else
                            {
                                qb.Set("autoshuffle", "true");

                            }

                            // avoid search page
                            qb.Set("searchoption", "avoid");

                            // GetUri turns the collected key/value pairs into the search URI. This
                            // same object is later passed to LaunchUriAsync.
                            System.Uri final = qb.GetUri();
                            // The app's store link is parsed into a dictionary. The search URI is
                            // then stored under RawLaunchArgs, and DeferDeepLinkProcessing is set
                            // to the string form of true.
                            IDictionary<string, string> properties = Windows.ApplicationModel.Store.CurrentApp.LinkUri.ParseQueryString();
                            properties["RawLaunchArgs"] = final.AbsoluteUri;
                            properties["DeferDeepLinkProcessing"] = bool.TrueString;
                            properties.Add("returnToSearchPage", "false");
                            System.Uri result1 = Windows.ApplicationModel.Store.CurrentApp.LinkUri.BuildUri(properties);
                            // LaunchUriAsync is awaited before the return, so the method ends only
                            // once the launch request has been handed to the system.
                            await Windows.System.Launcher.LaunchUriAsync(final);

                            return;



                        }

                    }
                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }

            }

            else if (App.custProfileSettingsName == "shopping list")
            {
                // Shopping list, to do list, appointment dashboard, Mix Play & Share and car
                // dashboard all follow one pattern. In silent mode, the prompt wording depends on
                // isActionDialogShown, and OK acts only when that flag is true. In normal mode,
                // one OK navigates straight to the page. Only the target page differs.
                if (App.isSilentmodeActive == true)
                {

                    string msgforsilentmode;
                    if (App.isActionDialogShown == false)
                    {
                        // The prompt names custProfileSettingsNameExtra and the title
                        // custProfileSettingsName; the assistant saves this action as both.
                        msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?";
                    }
                    else
                    {
                        // The shorter wording ending in now? is used exactly when
                        // isActionDialogShown is true, the same state in which OK navigates.
                        msgforsilentmode = "want to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + " now?";
                    }
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        if (App.isActionDialogShown == false)
                        {
                            // With isActionDialogShown false, OK only shows a follow-up message
                            // and returns, so ShoppingList.xaml is not opened on this call.
                            await RadMessageBox.ShowAsync("breath is mild and smell is pleasant", "retry in quiet Environment");
                            return;
                        }
                        else
                        {
                            // The navigation has no query string, so the shopping-list page gets
                            // nothing from the profile through the URI.
                            NavigationService.Navigate(new Uri("/ShoppingList.xaml", UriKind.Relative));
                            return;

                        }
                    }


                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
                else
                {
                    // Normal mode ignores isActionDialogShown. The prompt is built inline, and OK
                    // navigates at once.
                    var result = await RadMessageBox.ShowAsync("to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?", '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        NavigationService.Navigate(new Uri("/ShoppingList.xaml", UriKind.Relative));
                        return;


                    }
                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
            }

            else if (App.custProfileSettingsName == "to do list")
            {
                if (App.isSilentmodeActive == true)
                {

                    string msgforsilentmode;
                    if (App.isActionDialogShown == false)
                    {
                        msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?";
                    }
                    else
                    {
                        msgforsilentmode = "want to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + " now?";
                    }
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        if (App.isActionDialogShown == false)
                        {
                            // As in the other silent branches, OK with isActionDialogShown false
                            // only shows a message, and the to-do page is not opened.
                            await RadMessageBox.ShowAsync("breath is mild and smell is pleasant", "retry in quiet Environment");
                            return;
                        }
                        else
                        {
                            NavigationService.Navigate(new Uri("/ToDoList.xaml", UriKind.Relative));
                            return;

                        }
                    }


                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
                else
                {
                    var result = await RadMessageBox.ShowAsync("to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?", '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        NavigationService.Navigate(new Uri("/ToDoList.xaml", UriKind.Relative));
                        return;


                    }
                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
            }

            else if (App.custProfileSettingsName == "appointment dashboard")
            {
                // Same pattern, with CheckAppointments.xaml as the target.
                if (App.isSilentmodeActive == true)
                {

                    string msgforsilentmode;
                    if (App.isActionDialogShown == false)
                    {
                        msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?";
                    }
                    else
                    {
                        msgforsilentmode = "want to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + " now?";
                    }
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        if (App.isActionDialogShown == false)
                        {
                            await RadMessageBox.ShowAsync("breath is mild and smell is pleasant", "retry in quiet Environment");
                            return;
                        }
                        else
                        {
                            // This navigation leaves App.CalenderCheckIsLaunchedFromTag as it was.
                            // launchAppointmentChecker, by contrast, sets that flag to true before
                            // its dialog.
                            NavigationService.Navigate(new Uri("/CheckAppointments.xaml", UriKind.Relative));
                            return;

                        }
                    }


                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
                else
                {
                    var result = await RadMessageBox.ShowAsync("to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?", '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        // App.CalenderLauncherFromTag is not set on this path either, so the
                        // appointments page opens with whatever value that field held before.
                        NavigationService.Navigate(new Uri("/CheckAppointments.xaml", UriKind.Relative));
                        return;


                    }
                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }

            }

            else if (App.custProfileSettingsName == "Mix Play & Share")
            {
                // Same pattern, with MixPlayShare.xaml as the target. The exact match is on the
                // capitalised name with the ampersand.
                if (App.isSilentmodeActive == true)
                {

                    string msgforsilentmode;
                    if (App.isActionDialogShown == false)
                    {
                        msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?";
                    }
                    else
                    {
                        msgforsilentmode = "want to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + " now?";
                    }
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        if (App.isActionDialogShown == false)
                        {
                            await RadMessageBox.ShowAsync("breath is mild and smell is pleasant", "retry in quiet Environment");
                            return;
                        }
                        else
                        {
                            NavigationService.Navigate(new Uri("/MixPlayShare.xaml", UriKind.Relative));
                            return;

                        }
                    }


                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
                else
                {
                    var result = await RadMessageBox.ShowAsync("to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?", '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        NavigationService.Navigate(new Uri("/MixPlayShare.xaml", UriKind.Relative));
                        return;
                    }
                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }

            }

            else if (App.custProfileSettingsName == "car dashboard")
            {
                // Same pattern, with CarDashboard.xaml as the target.
                if (App.isSilentmodeActive == true)
                {

                    string msgforsilentmode;
                    if (App.isActionDialogShown == false)
                    {
                        msgforsilentmode = "to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?";
                    }
                    else
                    {
                        msgforsilentmode = "want to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + " now?";
                    }
                    var result = await RadMessageBox.ShowAsync(msgforsilentmode, '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        if (App.isActionDialogShown == false)
                        {
                            await RadMessageBox.ShowAsync("breath is mild and smell is pleasant", "retry in quiet Environment");
                            return;
                        }
                        else
                        {
                            NavigationService.Navigate(new Uri("/CarDashboard.xaml", UriKind.Relative));
                            return;

                        }
                    }


                    if (result.ButtonIndex == 1)
                    {

                        return;
                    }
                }
                else
                {
                    var result = await RadMessageBox.ShowAsync("to open " + '\u0022' + App.custProfileSettingsNameExtra + '\u0022' + "?", '\u0022' + App.custProfileSettingsName + '\u0022' + " detected!", MessageBoxButtons.OKCancel);
                    if (result.ClickedButton == null)
                    {
                        return;
                    }
                    if (result.ButtonIndex == 0)
                    {
                        NavigationService.Navigate(new Uri("/CarDashboard.xaml", UriKind.Relative));
                        return;
                    }
                    if (result.ButtonIndex == 1)
                    {
                        return;
                    }
                }

            }
            else
            {
                // Any name not matched above, including null, reaches this call, because comparing
                // a null string with == to a literal is false rather than an error.
                StartSmartProfileSequence();
            }

        }

        /// <summary>
        /// Maps App.custProfileSettingsNameExtra, not custProfileSettingsName, to the same five
        /// pages that launchCustomProfile uses, with no prompt. The name strings must match
        /// exactly; any other value, including null, does nothing.
        /// </summary>
        public void LaunchExtraInCustomProfile()
        {


            if (App.custProfileSettingsNameExtra == "shopping list")
            {
                this.NavigationService.Navigate(new Uri("/ShoppingList.xaml", UriKind.Relative));
                
            }
            else if (App.custProfileSettingsNameExtra == "to do list")
            {
                this.NavigationService.Navigate(new Uri("/ToDoList.xaml", UriKind.Relative));
                
            }
            else if (App.custProfileSettingsNameExtra == "appointment dashboard")
            {
                this.NavigationService.Navigate(new Uri("/CheckAppointments.xaml", UriKind.Relative));
                
            }
            else if (App.custProfileSettingsNameExtra == "Mix Play & Share")
            {
                this.NavigationService.Navigate(new Uri("/MixPlayShare.xaml", UriKind.Relative));
                
            }
            else if (App.custProfileSettingsNameExtra == "car dashboard")
            {
                this.NavigationService.Navigate(new Uri("/CarDashboard.xaml", UriKind.Relative));
                
            }
        }

        // call launchapp when custom settings button is tapped
        // e.g. BT on
        async public void LaunchAppInCustomProfile()
        {
            // BT on and BT off follow the same path. OK on the first dialog returns at once; any
            // other result goes on to the Bluetooth settings page through ms-settings:bluetooth.
            // The code never switches Bluetooth itself, so the user changes it on that page.
            if (App.custProfileExtraName == "BT on")
            {
                // bluetooth
                if ((await RadMessageBox.ShowAsync("to disable tap action? ", "you can still use bluetooth tag to turn it off. ", MessageBoxButtons.OKCancel)).ButtonIndex == 0)
                {
                    return;
                }
                else
                {
                    await RadMessageBox.ShowAsync("switch to network settings?", "please turn blutooth on manually", MessageBoxButtons.OKCancel);
                    var uri = new Uri("ms-settings:bluetooth");
                    await Windows.System.Launcher.LaunchUriAsync(uri);
                }
            }

            // This is a separate if rather than an else if, so it is checked even after the BT on
            // block has finished. Only one of the two names can match a given value.
            if (App.custProfileExtraName == "BT off")
            {
                // bluetooth
                if ((await RadMessageBox.ShowAsync("to disable tap action? ", "you can still use bluetooth tag to turn it on.", MessageBoxButtons.OKCancel)).ButtonIndex == 0)
                {
                    return;
                }
                else
                {
                    await RadMessageBox.ShowAsync("switch to network settings?", "please turn blutooth off manually", MessageBoxButtons.OKCancel);
                    var uri = new Uri("ms-settings:bluetooth");
                    await Windows.System.Launcher.LaunchUriAsync(uri);
                }
            }

            // Wi-Fi skips the dialog and opens its settings page directly through
            // ms-settings:wifi.
            if (App.custProfileExtraName == "wifi center")
            {
                // open wifi center
                var uri = new Uri("ms-settings:wifi");
                await Windows.System.Launcher.LaunchUriAsync(uri);
            }

            // The emergency-mode switch happens in SettingsPage.ToggleEmergencyMode. This only tells
            // the user it changed and where to switch it back.
            if (App.custProfileExtraName == "Emergency Mode")
            {
                SettingsPage.ToggleEmergencyMode();
                // MessageBox.Show blocks until the user closes the box, so the LaunchProfileApp
                // check below runs only after that.
                MessageBox.Show("you can turn on/off emergency mode manually in the settings page.", "emergency mode changed", MessageBoxButton.OK);

            }

            // All the checks above are separate ifs, so this one runs after any of them unless a
            // Bluetooth dialog returned early on OK. A profile can therefore both open a settings
            // page and launch its app in one call.
            if (App.custProfileLaunchAppName != null)
            {
                LaunchProfileApp();
            }
        }

        /// <summary>
        /// Only opens the address-picker window. The list is loaded in its WindowOpening handler,
        /// and the route is built when an item is tapped.
        /// </summary>
        public void LaunchNavigationApp()
        {
            chooseAddressForNavigationWindow.IsOpen = true;
        }


        /// <summary>
        /// Runs on every item tap and starts navigation only when two or more addresses are
        /// selected. With fewer, it shows a hint and leaves the window open for more taps.
        /// </summary>
        private async void chooseAdressesListBox_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {


            if (chooseAdressesListBox.SelectedItems.Count <= 1)
            {

                MessageBox.Show("you have to choose at least 2 addresses. ");
                return;



            }
            chooseAddressForNavigationWindow.IsOpen = false;

            // Addresses are joined in selection order. The first has no prefix, and each later one
            // is prefixed with %20to:, an encoded space followed by a to: marker. For addresses A,
            // B and C this gives A%20to:B%20to:C.
            string adressStringForNavigateLink = "";

            for (int i = 0; i < chooseAdressesListBox.SelectedItems.Count; i++)
            {
                if (i == 0)
                {
                    // SelectedItems holds plain objects, so each one is cast to NavigationAddress.
                    // An item of another type would throw an InvalidCastException here.
                    adressStringForNavigateLink += ((NavigationAddress)chooseAdressesListBox.SelectedItems[i]).AdressString;
                }
                else
                {
                    adressStringForNavigateLink += "%20to:" + ((NavigationAddress)chooseAdressesListBox.SelectedItems[i]).AdressString;

                }

            }
            // The prompt quotes the joined string unchanged, so the %20to: separators also appear
            // in the dialog text.
            var result = await RadMessageBox.ShowAsync("navigate to " + '\u0022' + adressStringForNavigateLink + '\u0022' + "?", "address has been detected!", MessageBoxButtons.OKCancel);
            if (result.ClickedButton == null)
            {
                return;
            }
            if (result.ButtonIndex == 0)
            {

                // The joined string reaches the command through NavigationLinkExtra with
                // useParameterOnly set to true, and Execute is called with a null parameter.
                var msg = new NavigationForNFCCommand();

                msg.NavigationLinkExtra = adressStringForNavigateLink;

                msg.useParameterOnly = true;
                msg.Execute(null);
                return;
            }
            if (result.ButtonIndex == 1)
            {
                return;
            }
        }

        /// <summary>
        /// Reloads the saved addresses every time the window opens, so a list saved elsewhere since
        /// the last opening is shown. The JSON under SavedAdressesListString is copied into
        /// App.SavedAdressesListString, deserialized into NavigationAddressList and bound to the
        /// list box. If the key is missing, the list box keeps the source it had before.
        /// </summary>
        private void chooseAddressForNavigationWindow_WindowOpening(object sender, CancelEventArgs e)
        {
            if (IsolatedStorageSettings.ApplicationSettings.Contains("SavedAdressesListString"))
            {
                App.SavedAdressesListString = (string)IsolatedStorageSettings.ApplicationSettings["SavedAdressesListString"];
                NavigationAddressList = JsonConvert.DeserializeObject<ObservableCollection<NavigationAddress>>(App.SavedAdressesListString);
                this.chooseAdressesListBox.ItemsSource = NavigationAddressList;
            }
        }

        /// <summary>
        /// Only the WindowsPhone platform is handled. It shows the progress indicator, starts a
        /// download of the store search page for the id in AppResultTB and returns at once. The
        /// rest happens in MPSingleResult_DownloadStringCompleted when the download ends.
        /// </summary>
        private async void getAppNameFromStoreBT_Click(object sender, RoutedEventArgs e)
        {
            if (AppPlatformTB.Text == "WindowsPhone")
            {
               
                ShowProgressIndicator();

                string url = string.Format("http://www.windowsphone.com/s?appid={0}", AppResultTB.Text);
                // The If-Modified-Since header is set to the current local time, formatted by
                // DateTime.ToString in the current culture.
                WebClient wc = new WebClient()
                {
                    Headers =
                {
                    [HttpRequestHeader.IfModifiedSince]
                      = DateTime.Now.ToString()
                }
                };
                // The handler is attached before DownloadStringAsync starts, so the completion
                // cannot arrive before anything is listening. Each click creates a new WebClient
                // with its own handler.
                wc.DownloadStringCompleted +=
                  new DownloadStringCompletedEventHandler(MPSingleResult_DownloadStringCompleted);
                wc.DownloadStringAsync(new Uri(url));
       
            }
            else
            {
                await RadMessageBox.ShowAsync("sorry, you cannot get this app", MessageBoxButtons.OK, "platform is not supported from here");

            }
        }

        /// <summary>
        /// Parses the downloaded page and fills in the app name and image. Any failure ends in the
        /// catch: an error raised when e.Result is read for a failed download, a missing meta
        /// element giving a null node, or a content value that is too short.
        /// </summary>
        void MPSingleResult_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                HtmlDocument docToParse = new HtmlDocument();
                docToParse.LoadHtml(e.Result);
                // The second meta tag's content is taken as the app name (its character references
                // decoded), and the third's as the image URL.
                HtmlNode td1 = docToParse.DocumentNode.SelectSingleNode("/html[1]/head[1]/meta[2]");
                HtmlNode td2 = docToParse.DocumentNode.SelectSingleNode("/html[1]/head[1]/meta[3]");

                SetReadAppNameTextTB(HtmlEntity.DeEntitize(td1.Attributes["content"].Value));
                // The image URL is the content value without its last 24 characters, so a
                // 100-character value keeps characters 0 to 75. A value shorter than 24 characters
                // makes Substring throw, and the catch handles it.
                SetReadImageSource(td2.Attributes["content"].Value.Substring(0, td2.Attributes["content"].Value.Length - 24));



                // This method makes the store button visible only after both setters have run, so
                // a failed parse leaves it as it was.
                openReadAppinStoreBT.Visibility = Visibility.Visible;

                HideProgressIndicator();
            }
            catch
            {
                RadMessageBox.ShowAsync("please make sure you have an active internet connection and try to search again.", "sorry, something went wrong", MessageBoxButtons.OK);
                return;


            }
        }

        /// <summary>
        /// Opens the store detail page for the id in AppResultTB, the same id the name lookup used.
        /// It works whether or not that lookup succeeded.
        /// </summary>
        private void openReadAppinStoreBT_Click(object sender, RoutedEventArgs e)
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();

            marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;

            marketplaceDetailTask.ContentIdentifier = AppResultTB.Text;

            marketplaceDetailTask.Show();
        }

        /// <summary>
        /// Each entry shows one extras grid and hides the others. For shopping list, to do list,
        /// calendar check, Mix and car dashboard, a saved open-directly flag also navigates to that
        /// page at once.
        /// </summary>
        private async void extrasListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without the Mix item (a country without MixRadio) the items after it sit one place higher.
            int selectedExtra = extrasListPicker.Items.Count < 8 && extrasListPicker.SelectedIndex >= 5 ? extrasListPicker.SelectedIndex + 1 : extrasListPicker.SelectedIndex;
            // Indices 0 to 4 read SelectedIndex directly, which equals selectedExtra in that
            // range, because the remapping only shifts index 5 and up. With 7 items, index 5 gives
            // selectedExtra 6 (car dashboard) and index 6 gives 7 (feedback); with 8 items the
            // values are unchanged.
            if (extrasListPicker.SelectedIndex == 0)
            {
                analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                shoppinglistGrid.Visibility = Visibility.Collapsed;
                todolistGrid.Visibility = Visibility.Collapsed;
                checkCalendardGrid.Visibility = Visibility.Collapsed;
                MixPlayShareGrid.Visibility = Visibility.Collapsed;
                CarDashboardGrid.Visibility = Visibility.Collapsed;


            }
            else if (extrasListPicker.SelectedIndex == 1)
            {
                // Index 1 shows only the tag-analysis grid.
                analyseTagSpecsGrid.Visibility = Visibility.Visible;
                shoppinglistGrid.Visibility = Visibility.Collapsed;
                todolistGrid.Visibility = Visibility.Collapsed;
                checkCalendardGrid.Visibility = Visibility.Collapsed;
                MixPlayShareGrid.Visibility = Visibility.Collapsed;
                CarDashboardGrid.Visibility = Visibility.Collapsed;


            }
            else if (extrasListPicker.SelectedIndex == 2)
            {

                // Both branches show the shopping-list grid. When
                // App.isShoppingListOpenDirectlyCheckBoxChecked is true, the page is also opened
                // straight away. That flag is written by the shopping-list checkbox handlers
                // below.
                if (App.isShoppingListOpenDirectlyCheckBoxChecked == false)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Visible;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;
                }
                else if (App.isShoppingListOpenDirectlyCheckBoxChecked == true)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Visible;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;
                    NavigationService.Navigate(new Uri("/ShoppingList.xaml", UriKind.Relative));
                }
            }
            else if (extrasListPicker.SelectedIndex == 3)
            {
                // Same two-branch rule for the to-do grid, driven by
                // App.isTodoListOpenDirectlyCheckBoxChecked.
                if (App.isTodoListOpenDirectlyCheckBoxChecked == false)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Visible;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;
                }
                else if (App.isTodoListOpenDirectlyCheckBoxChecked == true)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Visible;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;
                    NavigationService.Navigate(new Uri("/ToDoList.xaml", UriKind.Relative));
                }
            }
            else if (extrasListPicker.SelectedIndex == 4)
            {
                // Same rule for the calendar-check grid, driven by
                // App.isCalenderCheckOpenDirectlyCheckBoxChecked.
                if (App.isCalenderCheckOpenDirectlyCheckBoxChecked == false)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Visible;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;
                }
                else if (App.isCalenderCheckOpenDirectlyCheckBoxChecked == true)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Visible;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;

                    NavigationService.Navigate(new Uri("/CheckAppointments.xaml", UriKind.Relative));
                }
            }
            else if (selectedExtra == 5)
            {
                // From here on the branches test selectedExtra, so this Mix branch is reached only
                // when the picker has all 8 items and index 5 is selected.
                if (App.isopenMixPlaySharePageDirectlyCheckBoxChecked == false)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Visible;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;
                }
                else if (App.isopenMixPlaySharePageDirectlyCheckBoxChecked == true)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Visible;
                    CarDashboardGrid.Visibility = Visibility.Collapsed;

                    NavigationService.Navigate(new Uri("/MixPlayShare.xaml", UriKind.Relative));
                }
            }

            else if (selectedExtra == 6)
            {
                // Reached for index 6 with 8 items, or for index 5 when the shorter list has no
                // Mix item.
                if (App.isopenCarDashboardPageDirectlyCheckBoxChecked == false)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Visible;
                }
                else if (App.isopenCarDashboardPageDirectlyCheckBoxChecked == true)
                {
                    analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                    shoppinglistGrid.Visibility = Visibility.Collapsed;
                    todolistGrid.Visibility = Visibility.Collapsed;
                    checkCalendardGrid.Visibility = Visibility.Collapsed;
                    MixPlayShareGrid.Visibility = Visibility.Collapsed;
                    CarDashboardGrid.Visibility = Visibility.Visible;

                    NavigationService.Navigate(new Uri("/CarDashboard.xaml", UriKind.Relative));
                }
            }
            else if (selectedExtra == 7)
            {

                analyseTagSpecsGrid.Visibility = Visibility.Collapsed;
                shoppinglistGrid.Visibility = Visibility.Collapsed;
                todolistGrid.Visibility = Visibility.Collapsed;
                checkCalendardGrid.Visibility = Visibility.Collapsed;
                MixPlayShareGrid.Visibility = Visibility.Collapsed;
                CarDashboardGrid.Visibility = Visibility.Collapsed;
                var result = await RadMessageBox.ShowAsync("We are using uservoice.com to collect all of your ideas. \n\nYou can share your idea to get more votes. More votes means it is more likely that we are adding your feature to our app.", "We want your feedback!", MessageBoxButtons.OKCancel);
                if (result.ClickedButton == null)
                {
                    // Setting SelectedIndex back to 0 raises SelectionChanged again, and that
                    // second call takes the index-0 branch, so the picker returns to the empty
                    // state whatever the user chose.
                    extrasListPicker.SelectedIndex = 0;
                }
                if (result.ButtonIndex == 0)
                {
                    // The index is reset right after Navigate is requested, so the picker already
                    // shows entry 0 when the user comes back.
                    NavigationService.Navigate(new Uri("/uservoicePage.xaml", UriKind.Relative));

                    extrasListPicker.SelectedIndex = 0;



                }
                if (result.ButtonIndex == 1)
                {
                    extrasListPicker.SelectedIndex = 0;

                }

            }
        }

        private void openShoppingListBT_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ShoppingList.xaml", UriKind.Relative));
        }

        /// <summary>
        /// On Yes, the raw ms_nfp_launchargs value from this page's query string is stored in
        /// App.ShoppingListFromTag before navigating. No, Cancel and a box closed without a button
        /// leave everything unchanged.
        /// </summary>
        private async void launchShoppingList()
        {
            var result = await RadMessageBox.ShowAsync("open shopping list?", "shopping list detected!", MessageBoxButtons.YesNoCancel);
            if (result.ClickedButton == null)
            {
                return;
            }
            if (result.ButtonIndex == 0)
            {
                // The QueryString indexer throws KeyNotFoundException when the page was not opened
                // with ms_nfp_launchargs, so this path needs that argument to be present.
                App.ShoppingListFromTag = this.NavigationContext.QueryString["ms_nfp_launchargs"];
                NavigationService.Navigate(new Uri("/ShoppingList.xaml", UriKind.Relative));
            }

            if (result.ButtonIndex == 1)
            {

                return;
            }
        }

        /// <summary>
        /// Each checkbox handler pair sets the App flag and copies it into IsolatedStorageSettings
        /// under the same name. The key is removed first because Add throws when the key already
        /// exists.
        /// </summary>
        private void openShoppingListDirectlyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App.isShoppingListOpenDirectlyCheckBoxChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isShoppingListOpenDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isShoppingListOpenDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isShoppingListOpenDirectlyCheckBoxChecked", App.isShoppingListOpenDirectlyCheckBoxChecked);
        }

        /// <summary>
        /// Stores false under the same key, so an unchecked box is saved as false rather than as a
        /// missing entry.
        /// </summary>
        private void openShoppingListDirectlyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.isShoppingListOpenDirectlyCheckBoxChecked = false;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isShoppingListOpenDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isShoppingListOpenDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isShoppingListOpenDirectlyCheckBoxChecked", App.isShoppingListOpenDirectlyCheckBoxChecked);
        }

        private async void openMixInNokiaMusik()
        {
            if (await Util.HasNokiaMusicPlusAsync())
            {
                MessageBox.Show("please install nokia music+ first.");
                return;
            }
            else
            {

                // get radiostationid

                // open url

                Guid metaAssociationId = new Guid("a1862a8e-cbad-4b8b-afa3-34ed9b0e3a1b");

                // The parameters match the launchCustomProfile radio query: a new sessionid on
                // each call, the fixed association id, the station name and page 0. searchoption
                // is not set here.
                QueryUriBuilder qb = new QueryUriBuilder(QueryType.Search)
                  .Set("category", "RadioStation")
                  .Set("pagetype", "meta_search")
                  .Set("sessionid", Guid.NewGuid().ToString())
                  .Set("associationid", metaAssociationId.ToString())
                  .Set("metaType", "StationId")
                  .Set("query", App.custProfileSettingsNameStation)
                  .Set("page", "0");

                if (App.custProfileRadioShuffle == true)
                {
                    qb.Set("autoshuffle", "false");
                }
                else
                {
                    qb.Set("autoshuffle", "true");
                }

                // As in launchCustomProfile, the store link's query pairs receive the search URI
                // under RawLaunchArgs and DeferDeepLinkProcessing set to true.
                System.Uri final = qb.GetUri();
                IDictionary<string, string> properties = Windows.ApplicationModel.Store.CurrentApp.LinkUri.ParseQueryString();
                properties["RawLaunchArgs"] = final.AbsoluteUri;
                properties["DeferDeepLinkProcessing"] = bool.TrueString;
                System.Uri result = Windows.ApplicationModel.Store.CurrentApp.LinkUri.BuildUri(properties);

            }
        }

        private void opentodoListBT_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ToDoList.xaml", UriKind.Relative));
        }

        private async void launchTodoList()
        {
            var result = await RadMessageBox.ShowAsync("open to do list?", "to do list detected!", MessageBoxButtons.YesNoCancel);
            if (result.ClickedButton == null)
            {
                return;
            }
            if (result.ButtonIndex == 0)
            {
                // Same precondition as the shopping-list path: ms_nfp_launchargs must be in the
                // query string, or the indexer throws.
                App.TodoListFromTag = this.NavigationContext.QueryString["ms_nfp_launchargs"];
                NavigationService.Navigate(new Uri("/ToDoList.xaml", UriKind.Relative));
            }

            if (result.ButtonIndex == 1)
            {

                return;
            }
        }

        /// <summary>
        /// Saves the to-do open-directly flag under its own key, removing the key first so Add does
        /// not throw.
        /// </summary>
        private void opentodoListDirectlyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App.isTodoListOpenDirectlyCheckBoxChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isTodoListOpenDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isTodoListOpenDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isTodoListOpenDirectlyCheckBoxChecked", App.isTodoListOpenDirectlyCheckBoxChecked);
        }

        private void opentodoListDirectlyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.isTodoListOpenDirectlyCheckBoxChecked = false;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isTodoListOpenDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isTodoListOpenDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isTodoListOpenDirectlyCheckBoxChecked", App.isTodoListOpenDirectlyCheckBoxChecked);
        }

        private void openCalenderCheckPage_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/CheckAppointments.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The calendar-check flag is stored the same way, under
        /// isCalenderCheckOpenDirectlyCheckBoxChecked.
        /// </summary>
        private void openCalenderCheckPageDirectlyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App.isCalenderCheckOpenDirectlyCheckBoxChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isCalenderCheckOpenDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isCalenderCheckOpenDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isCalenderCheckOpenDirectlyCheckBoxChecked", App.isCalenderCheckOpenDirectlyCheckBoxChecked);
        }

        private void openCalenderCheckPageDirectlyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.isCalenderCheckOpenDirectlyCheckBoxChecked = false;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isCalenderCheckOpenDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isCalenderCheckOpenDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isCalenderCheckOpenDirectlyCheckBoxChecked", App.isCalenderCheckOpenDirectlyCheckBoxChecked);
        }

        private async void launchAppointmentChecker()
        {
            // The tag flag is set before the dialog appears, so it stays true even when the user
            // cancels or closes the box.
            App.CalenderCheckIsLaunchedFromTag = true;
            var result = await RadMessageBox.ShowAsync("open appointment dashboard?", "appointment check detected!", MessageBoxButtons.YesNoCancel);
            if (result.ClickedButton == null)
            {
                return;
            }
            if (result.ButtonIndex == 0)
            {
                // CheckAppointments gets the raw ms_nfp_launchargs value through
                // App.CalenderLauncherFromTag, and this line throws if the argument is missing.
                App.CalenderLauncherFromTag = this.NavigationContext.QueryString["ms_nfp_launchargs"];
                NavigationService.Navigate(new Uri("/CheckAppointments.xaml", UriKind.Relative));
            }

            if (result.ButtonIndex == 1)
            {

                return;
            }
        }

        /// <summary>
        /// Saves the Mix open-directly flag, which the selectedExtra 5 branch reads.
        /// </summary>
        private void openMixPlaySharePageDirectlyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App.isopenMixPlaySharePageDirectlyCheckBoxChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isopenMixPlaySharePageDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isopenMixPlaySharePageDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isopenMixPlaySharePageDirectlyCheckBoxChecked", App.isopenMixPlaySharePageDirectlyCheckBoxChecked);
        }

        private void openMixPlaySharePageDirectlyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.isopenMixPlaySharePageDirectlyCheckBoxChecked = false;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isopenMixPlaySharePageDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isopenMixPlaySharePageDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isopenMixPlaySharePageDirectlyCheckBoxChecked", App.isopenMixPlaySharePageDirectlyCheckBoxChecked);
        }

        private void openMixPlaySharePage_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MixPlayShare.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Builds a flip tile whose medium, small and wide images are package-relative paths, and
        /// passes it to LiveTileHelper.CreateOrUpdateTile with MixPlayShare.xaml as the target URI.
        /// </summary>
        private void pinMixPlayShareToStart_Click(object sender, RoutedEventArgs e)
        {
            Uri navUri = new Uri("/MixPlayShare.xaml", UriKind.Relative);

            RadFlipTileData flipTile = new RadFlipTileData()
            {
                BackgroundImage = new Uri("/Images/MixPlayShare_MediumTile_base.png", UriKind.RelativeOrAbsolute),
                SmallBackgroundImage = new Uri("/Images/MixPlayShare_SmallTile_base.png", UriKind.RelativeOrAbsolute),
                WideBackgroundImage = new Uri("/Images/MixPlayShare_WideTile_base_noMix.png", UriKind.RelativeOrAbsolute),

            };

            LiveTileHelper.CreateOrUpdateTile(flipTile, navUri, true);

        }

        /// <summary>
        /// Writes true to App.isopenCarDashboardPageDirectlyCheckBoxChecked and saves it under the
        /// same key. The selectedExtra 6 branch reads this flag to decide whether to open
        /// CarDashboard.xaml at once.
        /// </summary>
        private void openCarDashboardPageDirectlyCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App.isopenCarDashboardPageDirectlyCheckBoxChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isopenCarDashboardPageDirectlyCheckBoxChecked"))
                IsolatedStorageSettings.ApplicationSettings.Remove("isopenCarDashboardPageDirectlyCheckBoxChecked");
            IsolatedStorageSettings.ApplicationSettings.Add("isopenCarDashboardPageDirectlyCheckBoxChecked", App.isopenCarDashboardPageDirectlyCheckBoxChecked);
        }
    }
}
