// Stand-in of the Mimvi app search service (api.mimvi.com): the Store web site's small catalogue (WindowsPhoneStore.cs) searched by the
// query, answered as JSON (apps, each with its download link, title, author, image, price and rating).
using System.Linq;

namespace PhoneStandIn
{
    internal sealed class Mimvi : WebService
    {
        public override bool Serves(string host) { return host == "api.mimvi.com"; }

        /// <summary>GET /1.1/search?q=TEXT&amp;platform=windows&amp;start=N&amp;count=M: the apps found from N on, at most M; other platforms hold none.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            if (!call.Is("GET", "/1\\.1/search", out _))
                return new WebAnswer { Status = 404, ContentType = "text/plain", Body = "Not found" };
            if (string.IsNullOrWhiteSpace(call["q"]))
                return WebAnswer.Json(400, new { error = "q is required" });
            int start = int.TryParse(call["start"], out int s) ? s : 0;
            int count = int.TryParse(call["count"], out int c) ? c : 20;
            var found = call["platform"] != "windows" ? WindowsPhoneStore.Apps.Take(0) : WindowsPhoneStore.Search(call["q"]).Skip(start).Take(count);
            return WebAnswer.Json(200, new
            {
                apps = found.Select((a, i) => new
                {
                    download_url = "http://www.windowsphone.com/s?appid=" + a.Id,
                    title = a.Name,
                    author = a.Publisher,
                    image_url = "http://cdn.marketplaceimages.windowsphone.com/v8/images/" + a.Id + "?imageType=ws_icon_small",
                    price = a.Name.Length % 2 == 0 ? "free" : "0.99",
                    rating = 3.0 + a.Name.Length % 3 * 0.5
                }).ToArray()
            });
        }
    }
}
