// Stand-in of the curated list of top apps (apps.example, /nfc/apps_top.xml): the Store web site's small catalogue (WindowsPhoneStore.cs)
// as the list's XML, one app element per app with its id, title and icon.
using System.Linq;
using System.Xml.Linq;

namespace PhoneStandIn
{
    internal sealed class AppsTopList : WebService
    {
        public override bool Serves(string host) { return host == "apps.example"; }

        /// <summary>GET /nfc/apps_top.xml: the apps of the catalogue; any other path is not found.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            if (!call.Is("GET", "/nfc/apps_top\\.xml", out _))
                return new WebAnswer { Status = 404, ContentType = "text/plain", Body = "Not found" };
            XElement apps = new XElement("apps", WindowsPhoneStore.Apps.Select(a => new XElement("app", new XAttribute("id", a.Id), new XAttribute("title", a.Name),
                new XAttribute("icon", "http://cdn.marketplaceimages.windowsphone.com/v8/images/" + a.Id + "?imageType=ws_icon_small"))));
            return new WebAnswer { ContentType = "application/xml; charset=utf-8", Body = new XDocument(apps).ToString() };
        }
    }
}
