/*
 * Holds one Spotify search result for binding in the selection list.
 */
namespace NfcInteractor.Spotify
{
    public class SpotifyItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string Artist { get; set; }
    }
}
