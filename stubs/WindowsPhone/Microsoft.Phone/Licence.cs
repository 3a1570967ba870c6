// Stand-in of the store's licence (Microsoft.Phone.Marketplace.LicenseInformation): every app runs as an unpaid trial; only a test's own call to PhoneStandIn.StoreLicence.SetPaid makes it paid, until the next app start.
using PhoneStandIn;

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        public bool IsTrial()
        {
            return !StoreLicence.Paid;
        }
    }
}

namespace PhoneStandIn
{
    /// <summary>The store's answer about this app's licence: trial and unpaid unless a test says otherwise.</summary>
    public static class StoreLicence
    {
        static StoreLicence()
        {
            Handset.ResetHandlers += () => Paid = false;
        }

        internal static bool Paid { get; private set; }

        /// <summary>For a test's own call only: the app counts as bought until the next app start.</summary>
        public static void SetPaid()
        {
            Paid = true;
        }
    }
}
