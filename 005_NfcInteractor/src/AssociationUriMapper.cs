using System;
using System.Net;
using System.Windows.Navigation;
using NfcInteractor.Resources;

namespace NfcInteractor
{
    /// <summary>
    /// Maps launches by a file of the app's type and by the app's protocol to the main page: an
    /// .ndef file comes with its fileToken, "nfcinteractor:compose" opens the composer.
    /// </summary>
    class AssociationUriMapper : UriMapperBase
    {
        private const string ProtocolPrefix = "nfcinteractor:";

        public override Uri MapUri(Uri uri)
        {
            var tempUri = uri.ToString();
            if (tempUri.StartsWith("/FileTypeAssociation"))
            {
                var fileToken = tempUri.Substring(tempUri.IndexOf("fileToken=", StringComparison.Ordinal) + "fileToken=".Length);
                return new Uri("/MainPage.xaml?fileToken=" + fileToken, UriKind.Relative);
            }
            tempUri = HttpUtility.UrlDecode(tempUri);
            var protocolStart = tempUri.IndexOf(ProtocolPrefix, StringComparison.OrdinalIgnoreCase);
            if (tempUri.StartsWith("/Protocol") && protocolStart >= 0)
            {
                var command = tempUri.Substring(protocolStart + ProtocolPrefix.Length).TrimStart('/');
                return new Uri("/MainPage.xaml?" + AppResources.ConstLaunchUriFromAppToApp + "=" + Uri.EscapeDataString(command), UriKind.Relative);
            }
            return uri;
        }
    }
}
