// Stand-in of the Windows Phone Store web site (www.windowsphone.com): the app search page, answered from a small catalogue searched by the query,
// and an app's page by its id (name and icon in the head's meta tags).
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PhoneStandIn
{
    internal sealed class WindowsPhoneStore : WebService
    {
        private const string ImageHost = "http://cdn.marketplaceimages.windowsphone.com/v8/images/";

        /// <summary>The catalogue: app id, name, publisher.</summary>
        internal static readonly (string Id, string Name, string Publisher)[] Apps =
        {
            ("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0101", "Maps Plus", "Contoso"),
            ("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0102", "Offline Maps", "Fabrikam"),
            ("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0103", "Weather Now", "Contoso"),
            ("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0104", "NFC Tag Reader", "Northwind"),
            ("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0105", "地図 ナビ", "Tailspin"),
            ("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0106", "Café Finder", "Fabrikam")
        };

        public override bool Serves(string host) { return host == "www.windowsphone.com"; }

        /// <summary>The catalogue's apps whose name or publisher hold every word of <paramref name="query"/>.</summary>
        internal static (string Id, string Name, string Publisher)[] Search(string query)
        {
            string[] words = (query ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return Apps.Where(a => words.Length > 0 && words.All(w => (a.Name + " " + a.Publisher).ToLowerInvariant().Contains(w))).ToArray();
        }

        public override WebAnswer Answer(WebCall call)
        {
            if (call.Is("GET", "/s", out Match m)) return AppPage(call["appid"]);
            if (!call.Is("GET", "/[a-zA-Z]{2}-[a-zA-Z]{2}/store/search", out m)) return NotFound();
            StringBuilder rows = new StringBuilder();
            foreach (var app in Search(call["q"]))
                rows.Append("<tr><td class=\"medium\"><a href=\"/en-us/store/app/" + app.Id + "\" data-os2=\"storeSearchResult\" data-ov=\"Apps;" + app.Id + ";" + Html(app.Publisher)
                    + "\"><img src=\"" + ImageHost + app.Id + "?imageType=ws_icon_small\" alt=\"" + Html(app.Name) + "\"></a></td><td>" + Html(app.Publisher) + "</td></tr>");
            return new WebAnswer
            {
                ContentType = "text/html; charset=utf-8",
                Body = "<html><head><title>Search</title></head><body><table class=\"appList\"><tbody>" + rows + "</tbody></table></body></html>"
            };
        }

        private static WebAnswer NotFound()
        {
            return new WebAnswer { Status = 404, ContentType = "text/html", Body = "<html><body>Not found</body></html>" };
        }

        /// <summary>An app's page: its name and large icon in the meta tags of the head, after the content type.</summary>
        private static WebAnswer AppPage(string appId)
        {
            string id = (appId ?? "").Trim('{', '}').ToLowerInvariant();
            var app = Apps.FirstOrDefault(a => a.Id == id);
            if (app.Id == null) return NotFound();
            return new WebAnswer
            {
                ContentType = "text/html; charset=utf-8",
                Body = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta property=\"og:title\" content=\"" + Html(app.Name)
                    + "\"><meta property=\"og:image\" content=\"" + ImageHost + app.Id + "?imageType=ws_icon_large\"><title>" + Html(app.Name) + "</title></head><body><h1>"
                    + Html(app.Name) + "</h1><p>" + Html(app.Publisher) + "</p></body></html>"
            };
        }

        /// <summary>Text as the site writes it in attributes: markup characters and non-ASCII letters as character references.</summary>
        private static string Html(string text)
        {
            return string.Concat(text.Select(c => c > 127 || c == '<' || c == '&' || c == '"' ? "&#x" + ((int)c).ToString("X") + ";" : c.ToString()));
        }
    }
}
