// Stand-in of the Windows Phone Store's catalogue service (marketplaceedgeservice.windowsphone.com): the app search answered as the
// catalogue's Atom feed, from the Store web site's small catalogue (WindowsPhoneStore.cs) searched by the query.
using System.Linq;
using System.Xml.Linq;

namespace PhoneStandIn
{
    internal sealed class StoreCatalogue : WebService
    {
        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace Zune = "http://schemas.zune.net/catalog/apps/2008/02";

        public override bool Serves(string host) { return host == "marketplaceedgeservice.windowsphone.com"; }

        /// <summary>GET /v9/catalog/apps?...&amp;chunkSize=N&amp;q=TEXT: one entry per app found (id, title, icon's image id, publisher), at most N.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            if (!call.Is("GET", "/v9/catalog/apps", out _))
                return new WebAnswer { Status = 404, ContentType = "text/plain", Body = "Not found" };
            int chunk = int.TryParse(call["chunkSize"], out int n) ? n : 50;
            XElement feed = new XElement(Atom + "feed", new XAttribute(XNamespace.Xmlns + "a", Atom), new XAttribute("xmlns", Zune),
                new XElement(Atom + "title", "List Of Items"),
                WindowsPhoneStore.Search(call["q"]).Take(chunk).Select(app => new XElement(Atom + "entry",
                    new XElement(Atom + "title", app.Name),
                    new XElement(Atom + "id", "urn:uuid:" + app.Id),
                    new XElement(Zune + "image", new XElement(Zune + "id", "urn:uuid:" + app.Id)),
                    new XElement(Zune + "publisher", new XElement(Zune + "id", app.Publisher), new XElement(Zune + "name", app.Publisher)))));
            return new WebAnswer { ContentType = "application/atom+xml; charset=utf-8", Body = new XDocument(feed).ToString() };
        }
    }
}
