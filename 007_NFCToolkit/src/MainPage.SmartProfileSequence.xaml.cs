/*
 * Runs a user-defined profile of up to five stored actions, advancing one slot per call and
 * keeping its position in fields shared across calls. StartSmartProfileSequence reads the slot
 * values App.custProfileSettingsName1 to App.custProfileSettingsName5. For the slot selected by
 * the step flags, it opens a system settings page through Launcher.LaunchUriAsync or calls
 * LaunchExtraInCustomProfile or LaunchAppInCustomProfile. Each step also checks the following slot
 * and raises launchExtraIsNext or launchAppIsNext when that slot holds one of the two launch
 * actions. A null slot after the first, or finishing slot 5, sets sequenceFinished and clears the
 * started flag, so the next call begins again at slot 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Device.Location;
using Windows.System;
using Microsoft.Phone.Info;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Advances the sequence by one slot per call, choosing its branch from
        /// sequencealreadyStarted, secondOnSequence, thirdOnSequence, fourthOnSequence and
        /// sequenceFinished. Because the method is async void, a caller cannot wait for it. The
        /// flags for a step are written only after that step's awaited settings launch has
        /// completed.
        /// </summary>
        public async void StartSmartProfileSequence()
        {
#pragma warning restore 1998
            // First call of a run. Slot 1 recognizes only the eight settings names, so "launch
            // extra" or "launch app" in slot 1 matches nothing here. String == is ordinal and
            // case-sensitive, so "wifi" would not match "WiFi", and a null slot simply matches
            // nothing without throwing.
            if (!sequencealreadyStarted)
            {
                // Each recognized name maps to one ms-settings: URI that opens the related system
                // settings page. The same eight name-to-URI pairs repeat unchanged for every later
                // slot.
                if (App.custProfileSettingsName1 == "airplane mode")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                }
                if (App.custProfileSettingsName1 == "cellular")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                }
                if (App.custProfileSettingsName1 == "WiFi")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                }
                if (App.custProfileSettingsName1 == "Bluetooth")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                }
                if (App.custProfileSettingsName1 == "location")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                }
                if (App.custProfileSettingsName1 == "lock screen")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
                }
                if (App.custProfileSettingsName1 == "rotation lock")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-screenrotation:"));
                }
                if (App.custProfileSettingsName1 == "battery saver")
                {
                    await Launcher.LaunchUriAsync(new Uri("ms-settings-power:"));
                }

                // Checks the following slot so that the next call's launch action is flagged one
                // step early. The look-ahead flags are only ever set here, never cleared, so a
                // flag raised in an earlier step stays true until a branch that ends the run
                // resets it.
                if (App.custProfileSettingsName2 != null)
                {
                    if (App.custProfileSettingsName2 == "launch extra")
                    {
                        // This method only writes launchExtraIsNext and launchAppIsNext; it never
                        // reads them.
                        launchExtraIsNext = true;
                    }
                    if (App.custProfileSettingsName2 == "launch app")
                    {
                        launchAppIsNext = true;
                    }
                }

                // This is set even when slot 1 matched no name, so the next call always moves on
                // to slot 2. sequenceFinished is not reset at this point, so a true value left by
                // a previous run carries into this one.
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted && !secondOnSequence)
            {
                // Second call. A non-null slot 2 runs any of the eight settings names and also the
                // two launch actions that slot 1 ignores. A null slot 2 ends the run instead.
                if (App.custProfileSettingsName2 != null)
                {
                    if (App.custProfileSettingsName2 == "airplane mode")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                    }
                    if (App.custProfileSettingsName2 == "cellular")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                    }
                    if (App.custProfileSettingsName2 == "WiFi")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                    }
                    if (App.custProfileSettingsName2 == "Bluetooth")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                    }
                    if (App.custProfileSettingsName2 == "location")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                    }
                    if (App.custProfileSettingsName2 == "lock screen")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
                    }
                    if (App.custProfileSettingsName2 == "rotation lock")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-screenrotation:"));
                    }
                    if (App.custProfileSettingsName2 == "battery saver")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-power:"));
                    }
                    if (App.custProfileSettingsName2 == "launch extra")
                    {
                        // LaunchExtraInCustomProfile and LaunchAppInCustomProfile are called
                        // without await, unlike the settings launches, so this method does not
                        // wait on them before moving on.
                        LaunchExtraInCustomProfile();
                    }
                    if (App.custProfileSettingsName2 == "launch app")
                    {
                        LaunchAppInCustomProfile();
                    }

                    // Look-ahead for the third call, with the same set-only behaviour as the slot
                    // 2 look-ahead in the first step.
                    if (App.custProfileSettingsName3 != null)
                    {
                        if (App.custProfileSettingsName3 == "launch extra")
                        {
                            launchExtraIsNext = true;
                        }
                        if (App.custProfileSettingsName3 == "launch app")
                        {
                            launchAppIsNext = true;
                        }
                    }

                    secondOnSequence = true;
                }
                else
                {
                    // A null slot 2 ends the run. Clearing the started flag sends the next call
                    // back to slot 1, both look-ahead flags are dropped, and every step flag is
                    // left false.
                    sequencealreadyStarted = false;
                    sequenceFinished = true;
                    launchExtraIsNext = false;
                    launchAppIsNext = false;
                }
            }
            else if (sequencealreadyStarted && secondOnSequence && !thirdOnSequence)
            {
                // Third call. Handles slot 3 in the same way as slot 2 and looks ahead at slot 4.
                if (App.custProfileSettingsName3 != null)
                {
                    if (App.custProfileSettingsName3 == "airplane mode")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                    }
                    if (App.custProfileSettingsName3 == "cellular")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                    }
                    if (App.custProfileSettingsName3 == "WiFi")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                    }
                    if (App.custProfileSettingsName3 == "Bluetooth")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                    }
                    if (App.custProfileSettingsName3 == "location")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                    }
                    if (App.custProfileSettingsName3 == "lock screen")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
                    }
                    if (App.custProfileSettingsName3 == "rotation lock")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-screenrotation:"));
                    }
                    if (App.custProfileSettingsName3 == "battery saver")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-power:"));
                    }
                    if (App.custProfileSettingsName3 == "launch extra")
                    {
                        LaunchExtraInCustomProfile();
                    }
                    if (App.custProfileSettingsName3 == "launch app")
                    {
                        LaunchAppInCustomProfile();
                    }

                    // If slot 4 is a launch action, its flag is raised now, one call before slot 4
                    // runs.
                    if (App.custProfileSettingsName4 != null)
                    {
                        if (App.custProfileSettingsName4 == "launch extra")
                        {
                            launchExtraIsNext = true;
                        }
                        if (App.custProfileSettingsName4 == "launch app")
                        {
                            launchAppIsNext = true;
                        }
                    }

                    thirdOnSequence = true;
                }
                else
                {
                    // A null slot 3 ends the run and leaves every step flag false. Only
                    // launchExtraIsNext is reset here, so a launchAppIsNext raised earlier keeps
                    // its value.
                    sequencealreadyStarted = false;
                    secondOnSequence = false;
                    sequenceFinished = true;
                    launchExtraIsNext = false;
                }
            }
            else if (sequencealreadyStarted && secondOnSequence && thirdOnSequence && !fourthOnSequence)
            {
                // Fourth call. Handles slot 4 and looks ahead at slot 5.
                if (App.custProfileSettingsName4 != null)
                {
                    if (App.custProfileSettingsName4 == "airplane mode")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                    }
                    if (App.custProfileSettingsName4 == "cellular")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                    }
                    if (App.custProfileSettingsName4 == "WiFi")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                    }
                    if (App.custProfileSettingsName4 == "Bluetooth")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                    }
                    if (App.custProfileSettingsName4 == "location")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                    }
                    if (App.custProfileSettingsName4 == "lock screen")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
                    }
                    if (App.custProfileSettingsName4 == "rotation lock")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-screenrotation:"));
                    }
                    if (App.custProfileSettingsName4 == "battery saver")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-power:"));
                    }
                    if (App.custProfileSettingsName4 == "launch extra")
                    {
                        LaunchExtraInCustomProfile();
                    }
                    if (App.custProfileSettingsName4 == "launch app")
                    {
                        LaunchAppInCustomProfile();
                    }

                    // Slot 5 is the last slot, so this is the final look-ahead any step performs.
                    if (App.custProfileSettingsName5 != null)
                    {
                        if (App.custProfileSettingsName5 == "launch extra")
                        {
                            launchExtraIsNext = true;
                        }
                        if (App.custProfileSettingsName5 == "launch app")
                        {
                            launchAppIsNext = true;
                        }
                    }

                    fourthOnSequence = true;
                }
                else
                {
                    // For example, take slots "WiFi", "launch app", "Bluetooth", null, null. Call
                    // 1 opens Wi-Fi settings and raises launchAppIsNext. Call 2 runs
                    // LaunchAppInCustomProfile. Call 3 opens Bluetooth settings and sets
                    // thirdOnSequence. Call 4 lands here, clears the started, second and third
                    // flags, and sets sequenceFinished; fourthOnSequence was never set.
                    sequencealreadyStarted = false;
                    secondOnSequence = false;
                    thirdOnSequence = false;
                    sequenceFinished = true;
                    launchExtraIsNext = false;
                }
            }
            else if (sequencealreadyStarted == true && secondOnSequence == true && thirdOnSequence == true && fourthOnSequence == true && sequenceFinished == false)
            {
                // Fifth call, entered only while sequenceFinished is still false. No slot follows
                // slot 5, so this branch does no look-ahead and instead decides sequenceFinished
                // directly.
                if (App.custProfileSettingsName5 != null)
                {
                    if (App.custProfileSettingsName5 == "airplane mode")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                    }
                    if (App.custProfileSettingsName5 == "cellular")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                    }
                    if (App.custProfileSettingsName5 == "WiFi")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                    }
                    if (App.custProfileSettingsName5 == "Bluetooth")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                    }
                    if (App.custProfileSettingsName5 == "location")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                    }
                    if (App.custProfileSettingsName5 == "lock screen")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
                    }
                    if (App.custProfileSettingsName5 == "rotation lock")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-screenrotation:"));
                    }
                    if (App.custProfileSettingsName5 == "battery saver")
                    {
                        await Launcher.LaunchUriAsync(new Uri("ms-settings-power:"));
                    }
                    if (App.custProfileSettingsName5 == "launch extra")
                    {
                        LaunchExtraInCustomProfile();
                    }
                    if (App.custProfileSettingsName5 == "launch app")
                    {
                        LaunchAppInCustomProfile();
                    }

                    // When slot 5 is "launch extra", sequenceFinished is left false; any other
                    // value sets it to true. Either way, the started and step flags are then
                    // cleared.
                    if (App.custProfileSettingsName5 == "launch extra")
                    {
                        sequenceFinished = false;
                    }
                    else
                    {
                        sequenceFinished = true;
                    }
                    // secondOnSequence, thirdOnSequence and fourthOnSequence are cleared after slot
                    // 5 runs. Because the started flag is now false, the next call begins again at
                    // slot 1.
                    sequencealreadyStarted = false;
                    secondOnSequence = false;
                    thirdOnSequence = false;
                    fourthOnSequence = false;
                }
                else
                {
                    // A null slot 5 ends the run, clears all four step flags, sets
                    // sequenceFinished and drops launchExtraIsNext.
                    sequencealreadyStarted = false;
                    secondOnSequence = false;
                    thirdOnSequence = false;
                    fourthOnSequence = false;
                    sequenceFinished = true;
                    launchExtraIsNext = false;
                }
            }
            else
            {
                // Reached only when all four step flags are true and sequenceFinished is already
                // true, because every other combination matches one of the branches above. It
                // clears just the started flag. The next call therefore runs slot 1, while
                // secondOnSequence, thirdOnSequence and fourthOnSequence keep their true values.
                sequencealreadyStarted = false;
                sequenceFinished = true;
            }
        }
    }
}
