using System;
using System.Net;
using System.Windows.Navigation;

namespace NFCAppLauncher
{
    class AssociationUriMapper : UriMapperBase
    {
        private string tempUri;

        public override Uri MapUri(Uri uri)
        {
            // The link is decoded first, so encoded characters in the data arrive decoded on the
            // launch page.
            tempUri = HttpUtility.UrlDecode(uri.ToString());

            // URI association launch for NFC
            if (tempUri.Contains(App.AssociationUri))
            {
                // Get the index of all the association text then chop it off of the value for the string.
                // End Result of where the URI is translated to.
                int dataindex = tempUri.IndexOf(App.AssociationUri) + App.AssociationUri.Length;
                // get the substring of the remain data
                string appData = tempUri.Substring(dataindex);
                // return the URI for the launch page.
                return new Uri("/PerformLaunchAction.xaml?" + appData, UriKind.Relative);
            }
            // Any other navigation passes through unchanged.
            return uri;
        }
    }
}
