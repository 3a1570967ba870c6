/*
 * Redirects any navigation URI whose decoded text contains "robot" to the main page, carrying that
 * text as msg; other URIs pass through unchanged.
 */
using System;
using System.Linq;
using System.Windows.Navigation;
using System.Windows;
using System.Net;

namespace PhoneApp2
{
    /// <summary>
    /// Mapping a URI.
    /// </summary>
    class AssociationUriMapper : UriMapperBase
    {
        private string tempUri;

        public override Uri MapUri(Uri uri)
        {
            tempUri = HttpUtility.UrlDecode(uri.ToString());
            if (tempUri.Contains("robot"))
            {
                // MainPage's OnNavigatedTo reads msg and parses the robot link from it.
                return new Uri("/MainPage.xaml?msg=" + tempUri, UriKind.Relative);
            }
            return uri;
        }

    }
}
