// Stand-in of the phone's side of the app's lifetime beyond launch and close: the user leaves the app and comes back.
using Microsoft.Phone.Shell;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        /// <summary>The user leaves the app (Start key, a task): it is deactivated.</summary>
        public static void Deactivate()
        {
            PhoneApplicationService.Current?.RaiseDeactivated();
            System.IO.IsolatedStorage.IsolatedStorageSettings.SaveCurrent();
            Handset.Print("app", "deactivated");
        }

        /// <summary>The user comes back; <paramref name="preserved"/> when the app stayed in memory.</summary>
        public static void Activate(bool preserved)
        {
            PhoneApplicationService.Current?.RaiseActivated(preserved);
            Handset.Print("app", "activated" + (preserved ? " preserved" : ""));
        }

        /// <summary>The user goes to what the app launched (or Start) and comes back while the app stayed in memory: its page is shown again.</summary>
        public static void Away()
        {
            Deactivate();
            Activate(true);
            Frame?.ShowAgain();
        }
    }
}
