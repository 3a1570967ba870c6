// Stand-in of Telerik's trial reminder: the trial runs from the app's first start, kept in the phone's storage, for
// AllowedTrialPeriod by the phone's clock; whether the app is a trial at all comes from the store's licence.
using System;
using System.IO.IsolatedStorage;
using PhoneStandIn;
using Windows.ApplicationModel.Store;

namespace Telerik.Windows.Controls.Reminders.Trial
{
    public class RadTrialApplicationReminder
    {
        private const string FirstStartKey = "RadTrialApplicationReminder.FirstStart";

        public RadTrialApplicationReminder()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            if (!settings.Contains(FirstStartKey)) settings.Add(FirstStartKey, Handset.Now);
            FirstStart = (DateTime)settings[FirstStartKey];
        }

        public TimeSpan AllowedTrialPeriod { get; set; }
        public DateTime FirstStart { get; private set; }

        public bool IsTrialMode() { return CurrentApp.LicenseInformation.IsTrial; }

        public bool IsTrialExpired { get { return IsTrialMode() && Handset.Now - FirstStart > AllowedTrialPeriod; } }
    }
}
