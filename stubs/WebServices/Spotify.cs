// Stand-in of Spotify's search service (api.spotify.com): artists, albums or tracks from a small catalogue, searched by the query and
// answered as XML (a list named after the type, one element per hit with its Spotify link, name and artist).
using System;
using System.Linq;
using System.Xml.Linq;

namespace PhoneStandIn
{
    internal sealed class Spotify : WebService
    {
        private static readonly XNamespace Music = "http://www.spotify.com/ns/music/1";

        /// <summary>The catalogue: type, id, name, artist's id and name (none for an artist).</summary>
        private static readonly (string Type, string Id, string Name, string ArtistId, string Artist)[] Catalogue =
        {
            ("artist", "3kTagReaders0000000000a", "The Tag Readers", null, null),
            ("artist", "5nearFieldOrchestra000b", "Near Field Orchestra", null, null),
            ("artist", "1miraLund000000000000c", "Mira Lund", null, null),
            ("album", "2closeRangeAlbum00000d", "Close Range", "3kTagReaders0000000000a", "The Tag Readers"),
            ("album", "6fieldNotesAlbum00000e", "Field Notes", "1miraLund000000000000c", "Mira Lund"),
            ("track", "4tapToPlayTrack000000f", "Tap to Play", "3kTagReaders0000000000a", "The Tag Readers"),
            ("track", "7closeRangeTrack00000g", "Close Range", "3kTagReaders0000000000a", "The Tag Readers"),
            ("track", "0northernFieldTrack00h", "Northern Field", "1miraLund000000000000c", "Mira Lund")
        };

        public override bool Serves(string host) { return host == "api.spotify.com"; }

        /// <summary>GET /v1/search?query=TEXT&amp;type=artist|album|track: the items of that type whose name or artist holds every word.</summary>
        public override WebAnswer Answer(WebCall call)
        {
            string type = call["type"];
            if (!call.Is("GET", "/v1/search", out _))
                return new WebAnswer { Status = 404, ContentType = "text/plain", Body = "Not found" };
            if (type != "artist" && type != "album" && type != "track")
                return new WebAnswer { Status = 400, ContentType = "text/plain", Body = "Unknown search type" };
            string[] words = (call["query"] ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            XElement list = new XElement(Music + (type + "s"), Catalogue
                .Where(i => i.Type == type && words.Length > 0 && words.All(w => (i.Name + " " + i.Artist).ToLowerInvariant().Contains(w)))
                .Select(i => new XElement(Music + type, new XAttribute("href", "spotify:" + type + ":" + i.Id),
                    new XElement(Music + "name", i.Name),
                    i.Artist == null ? null : new XElement(Music + "artist", new XAttribute("href", "spotify:artist:" + i.ArtistId), new XElement(Music + "name", i.Artist)))));
            return new WebAnswer { ContentType = "application/xml; charset=utf-8", Body = new XDocument(list).ToString() };
        }
    }
}
