using System;
using NdefLibrary.Ndef;

namespace NdefExtensions
{
    /// <summary>
    ///     Wraps an NdefUriRecord with a Spotify link: "spotify:", the type in lower case, ":" and
    ///     the Spotify ID, e.g. "spotify:album:2xyz".
    /// </summary>
    public class NdefSpotifyRecord : NdefUriRecord
    {
        /// <summary>
        ///     What the Spotify ID names.
        /// </summary>
        public enum SpotifyUriType {Artist, Album, Track};

        private const String SpotifyScheme = "spotify:";

        public NdefSpotifyRecord()
        {
        }

        public NdefSpotifyRecord(NdefRecord other)
            : base(other)
        {
        }

        /// <summary>
        ///     The type the link names; Artist while it names none.
        /// </summary>
        public SpotifyUriType SpotifyType
        {
            get { return TypeOf(Uri) ?? SpotifyUriType.Artist; }
            set { Uri = SpotifyScheme + ConvertTypeToString(value) + ":" + SpotifyId; }
        }

        public String SpotifyTypeAsString
        {
            get { return ConvertTypeToString(SpotifyType); }
        }

        /// <summary>
        ///     The ID after the type; null while the URI is no Spotify link.
        /// </summary>
        public String SpotifyId
        {
            get { return TypeOf(Uri) == null ? null : Uri.Substring(Uri.IndexOf(':', SpotifyScheme.Length) + 1); }
            set { Uri = SpotifyScheme + SpotifyTypeAsString + ":" + value; }
        }

        /// <summary>
        ///     The type as the Spotify link and search name it: "artist", "album" or "track".
        /// </summary>
        public static String ConvertTypeToString(SpotifyUriType type)
        {
            return type.ToString().ToLowerInvariant();
        }

        // The type a Spotify link names, or null for any other URI.
        private static SpotifyUriType? TypeOf(String uri)
        {
            String[] parts = (uri ?? String.Empty).Split(':');
            if (parts.Length < 3 || parts[0] + ":" != SpotifyScheme)
                return null;
            foreach (SpotifyUriType type in Enum.GetValues(typeof(SpotifyUriType)))
            {
                if (ConvertTypeToString(type) == parts[1])
                    return type;
            }
            return null;
        }

        /// <summary>
        ///     True when the record is a URI record with a Spotify link of a known type.
        /// </summary>
        public static bool IsRecordType(NdefRecord record)
        {
            return NdefUriRecord.IsRecordType(record) && TypeOf(new NdefUriRecord(record).Uri) != null;
        }
    }
}
