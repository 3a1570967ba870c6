// Stand-in of the phone's store licence (Windows.ApplicationModel.Store): every app is a trial, unpaid, unless a test's own
// call to PhoneStandIn.StoreLicence.SetPaid says otherwise; the app's store link comes from the ProductID of its manifest.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace Windows.ApplicationModel.Store
{
    public sealed class LicenseInformation
    {
        internal LicenseInformation() { }
        public bool IsActive { get { return true; } }
        public bool IsTrial { get { return !PhoneStandIn.StoreLicence.Paid; } }
    }

    public static class CurrentApp
    {
        public static LicenseInformation LicenseInformation { get; } = new LicenseInformation();

        public static Guid AppId
        {
            get
            {
                using (Stream s = Application.Current.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
                {
                    XElement app = s == null ? null : XDocument.Load(s).Descendants().FirstOrDefault(e => e.Name.LocalName == "App");
                    return app == null ? Guid.Empty : Guid.Parse((string)app.Attribute("ProductID"));
                }
            }
        }

        public static Uri LinkUri { get { return new Uri("http://www.windowsphone.com/s?appid=" + AppId.ToString("D")); } }
    }
}
