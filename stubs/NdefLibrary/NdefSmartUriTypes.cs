// Stand-in for the NDEF library used by the phone apps: SMS, mailto, tel, geo and social records, each a smart URI with its own URI form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace NdefLibrary.Ndef
{
    /// <summary>SMS: "sms:&lt;number&gt;?body=&lt;percent-escaped text&gt;" (the body part only when there is a body).</summary>
    public class NdefSmsRecord : NdefSmartUriRecord
    {
        private const string Scheme = "sms:";

        public NdefSmsRecord()
        {
        }

        public NdefSmsRecord(NdefRecord other) : base(other)
        {
            if (!IsSmsUri(Uri)) throw new NdefException("The record does not hold an SMS URI.");
        }

        [IgnoreDataMember]
        public string SmsNumber
        {
            get { return Split().Key; }
            set { Build(value, SmsBody); }
        }

        [IgnoreDataMember]
        public string SmsBody
        {
            get { return Split().Value; }
            set { Build(SmsNumber, value); }
        }

        private KeyValuePair<string, string> Split()
        {
            if (!IsSmsUri(Uri)) return new KeyValuePair<string, string>(null, null);
            string rest = Uri.Substring(Scheme.Length);
            int query = rest.IndexOf('?');
            string number = query < 0 ? rest : rest.Substring(0, query);
            string body = null;
            if (query >= 0)
            {
                foreach (string part in rest.Substring(query + 1).Split('&'))
                {
                    if (part.StartsWith("body=", StringComparison.OrdinalIgnoreCase)) body = NdefTools.Unescape(part.Substring(5));
                }
            }
            return new KeyValuePair<string, string>(NdefTools.Unescape(number), body);
        }

        private void Build(string number, string body)
        {
            Uri = Scheme + (number ?? string.Empty) + (string.IsNullOrEmpty(body) ? string.Empty : "?body=" + NdefTools.Escape(body));
        }

        internal static bool IsSmsUri(string uri)
        {
            return NdefTools.StartsWithScheme(uri, Scheme);
        }
    }

    /// <summary>Mail: "mailto:&lt;address&gt;?subject=..&amp;body=.." with percent-escaped values, each part only when set.</summary>
    public class NdefMailtoRecord : NdefSmartUriRecord
    {
        private const string Scheme = "mailto:";

        public NdefMailtoRecord()
        {
        }

        public NdefMailtoRecord(NdefRecord other) : base(other)
        {
            if (!IsMailtoUri(Uri)) throw new NdefException("The record does not hold a mailto URI.");
        }

        [IgnoreDataMember]
        public string Address
        {
            get { return Parts()[0]; }
            set { Build(value, Subject, Body); }
        }

        [IgnoreDataMember]
        public string Subject
        {
            get { return Parts()[1]; }
            set { Build(Address, value, Body); }
        }

        [IgnoreDataMember]
        public string Body
        {
            get { return Parts()[2]; }
            set { Build(Address, Subject, value); }
        }

        private string[] Parts()
        {
            var parts = new string[3];
            if (!IsMailtoUri(Uri)) return parts;
            string rest = Uri.Substring(Scheme.Length);
            int query = rest.IndexOf('?');
            parts[0] = NdefTools.Unescape(query < 0 ? rest : rest.Substring(0, query));
            if (query >= 0)
            {
                foreach (string part in rest.Substring(query + 1).Split('&'))
                {
                    if (part.StartsWith("subject=", StringComparison.OrdinalIgnoreCase)) parts[1] = NdefTools.Unescape(part.Substring(8));
                    else if (part.StartsWith("body=", StringComparison.OrdinalIgnoreCase)) parts[2] = NdefTools.Unescape(part.Substring(5));
                }
            }
            return parts;
        }

        private void Build(string address, string subject, string body)
        {
            var query = new List<string>();
            if (!string.IsNullOrEmpty(subject)) query.Add("subject=" + NdefTools.Escape(subject));
            if (!string.IsNullOrEmpty(body)) query.Add("body=" + NdefTools.Escape(body));
            Uri = Scheme + (address ?? string.Empty) + (query.Count > 0 ? "?" + string.Join("&", query) : string.Empty);
        }

        internal static bool IsMailtoUri(string uri)
        {
            return NdefTools.StartsWithScheme(uri, Scheme);
        }
    }

    /// <summary>Phone call: "tel:&lt;number&gt;".</summary>
    public class NdefTelRecord : NdefSmartUriRecord
    {
        private const string Scheme = "tel:";

        public NdefTelRecord()
        {
        }

        public NdefTelRecord(NdefRecord other) : base(other)
        {
            if (!IsTelUri(Uri)) throw new NdefException("The record does not hold a tel URI.");
        }

        [IgnoreDataMember]
        public string TelNumber
        {
            get { return IsTelUri(Uri) ? Uri.Substring(Scheme.Length) : null; }
            set { Uri = Scheme + (value ?? string.Empty); }
        }

        internal static bool IsTelUri(string uri)
        {
            return NdefTools.StartsWithScheme(uri, Scheme);
        }
    }

    /// <summary>
    /// A place as a URI. The URI forms are chosen here, one per map application:
    /// GeoUri "geo:lat,lon"; BingMaps "bingmaps:?cp=lat~lon"; GeoWebRedirect "http://www.bing.com/maps/?cp=lat~lon";
    /// MsDriveTo / MsWalkTo "ms-drive-to:" / "ms-walk-to:" with "?destination.latitude=..&amp;destination.longitude=.."
    /// (and "&amp;destination.name=" from PlaceTitle); the Here types an app link with "?latlon=lat,lon" plus
    /// "&amp;title=" (PlaceTitle) and "&amp;appid=" (AppId) when set; NokiaMapsUri "http://m.ovi.me/?c=lat,lon".
    /// Numbers are written with the invariant culture.
    /// </summary>
    public class NdefGeoRecord : NdefSmartUriRecord
    {
        public enum NfcGeoType
        {
            GeoUri,
            BingMaps,
            GeoWebRedirect,
            MsDriveTo,
            MsWalkTo,
            HereDirections,
            HereDriveGuidance,
            HereWalkGuidance,
            HerePublicTransit,
            HereExploreShowMap,
            HereExploreShowPlace,
            NokiaMapsUri
        }

        private static readonly Dictionary<NfcGeoType, string> HereLinks = new Dictionary<NfcGeoType, string>
        {
            { NfcGeoType.HereDirections, "directions://v2.0/route/destination/" },
            { NfcGeoType.HereDriveGuidance, "guidance-drive://v2.0/navigate/destination/" },
            { NfcGeoType.HereWalkGuidance, "guidance-walk://v2.0/navigate/destination/" },
            { NfcGeoType.HerePublicTransit, "transit://v2.0/route/destination/" },
            { NfcGeoType.HereExploreShowMap, "explore-maps://v2.0/show/map/" },
            { NfcGeoType.HereExploreShowPlace, "explore-maps://v2.0/show/place/" }
        };

        private double _latitude, _longitude;
        private NfcGeoType _geoType;
        private string _appId, _placeTitle;

        public NdefGeoRecord()
        {
            UpdateUri();
        }

        [IgnoreDataMember]
        public double Latitude
        {
            get { return _latitude; }
            set { _latitude = value; UpdateUri(); }
        }

        [IgnoreDataMember]
        public double Longitude
        {
            get { return _longitude; }
            set { _longitude = value; UpdateUri(); }
        }

        [IgnoreDataMember]
        public NfcGeoType GeoType
        {
            get { return _geoType; }
            set { _geoType = value; UpdateUri(); }
        }

        [IgnoreDataMember]
        public string AppId
        {
            get { return _appId; }
            set { _appId = value; UpdateUri(); }
        }

        [IgnoreDataMember]
        public string PlaceTitle
        {
            get { return _placeTitle; }
            set { _placeTitle = value; UpdateUri(); }
        }

        public static bool IsHereMapsType(NfcGeoType geoType)
        {
            return HereLinks.ContainsKey(geoType);
        }

        public override bool CheckIfValid()
        {
            if (double.IsNaN(_latitude) || _latitude < -90 || _latitude > 90) throw new NdefException("The latitude must be between -90 and 90.");
            if (double.IsNaN(_longitude) || _longitude < -180 || _longitude > 180) throw new NdefException("The longitude must be between -180 and 180.");
            return base.CheckIfValid();
        }

        private void UpdateUri()
        {
            string lat = _latitude.ToString(CultureInfo.InvariantCulture);
            string lon = _longitude.ToString(CultureInfo.InvariantCulture);
            switch (_geoType)
            {
                case NfcGeoType.GeoUri:
                    Uri = "geo:" + lat + "," + lon;
                    break;
                case NfcGeoType.BingMaps:
                    Uri = "bingmaps:?cp=" + lat + "~" + lon;
                    break;
                case NfcGeoType.GeoWebRedirect:
                    Uri = "http://www.bing.com/maps/?cp=" + lat + "~" + lon;
                    break;
                case NfcGeoType.MsDriveTo:
                case NfcGeoType.MsWalkTo:
                    Uri = (_geoType == NfcGeoType.MsDriveTo ? "ms-drive-to:" : "ms-walk-to:")
                          + "?destination.latitude=" + lat + "&destination.longitude=" + lon
                          + (string.IsNullOrEmpty(_placeTitle) ? string.Empty : "&destination.name=" + NdefTools.Escape(_placeTitle));
                    break;
                case NfcGeoType.NokiaMapsUri:
                    Uri = "http://m.ovi.me/?c=" + lat + "," + lon;
                    break;
                default:
                    string link;
                    if (!HereLinks.TryGetValue(_geoType, out link)) link = HereLinks[NfcGeoType.HereExploreShowMap];
                    Uri = link + "?latlon=" + lat + "," + lon
                          + (string.IsNullOrEmpty(_placeTitle) ? string.Empty : "&title=" + NdefTools.Escape(_placeTitle))
                          + (string.IsNullOrEmpty(_appId) ? string.Empty : "&appid=" + NdefTools.Escape(_appId));
                    break;
            }
        }
    }

    /// <summary>
    /// A social network page as a URI, with forms chosen here: Twitter "http://twitter.com/u",
    /// LinkedIn "http://www.linkedin.com/in/u", Facebook "http://www.facebook.com/u", Xing
    /// "http://www.xing.com/profile/u", VKontakte "http://vk.com/u", FoursquareWeb
    /// "http://foursquare.com/u", FoursquareApp "foursquare://users/u", Skype "skype:u?call",
    /// GooglePlus "https://plus.google.com/u", YouTube "http://www.youtube.com/watch?v=u",
    /// YouTubeChannel "http://www.youtube.com/channel/u". NewCustumSocialLink takes the user name as
    /// the whole link. For the YouTube types and the custom link a name that already carries a scheme
    /// is written as it is; one without a scheme gets "http://".
    /// </summary>
    public class NdefSocialRecord : NdefSmartUriRecord
    {
        // The first nine follow the composer's picker (a picker index is cast to this enum); the
        // last three are the ones the DalvoNor app adds.
        public enum NfcSocialType
        {
            Twitter,
            LinkedIn,
            Facebook,
            Xing,
            VKontakte,
            FoursquareWeb,
            FoursquareApp,
            Skype,
            GooglePlus,
            YouTube,
            YouTubeChannel,
            NewCustumSocialLink
        }

        private static readonly Dictionary<NfcSocialType, string> Links = new Dictionary<NfcSocialType, string>
        {
            { NfcSocialType.Twitter, "http://twitter.com/{0}" },
            { NfcSocialType.LinkedIn, "http://www.linkedin.com/in/{0}" },
            { NfcSocialType.Facebook, "http://www.facebook.com/{0}" },
            { NfcSocialType.Xing, "http://www.xing.com/profile/{0}" },
            { NfcSocialType.VKontakte, "http://vk.com/{0}" },
            { NfcSocialType.FoursquareWeb, "http://foursquare.com/{0}" },
            { NfcSocialType.FoursquareApp, "foursquare://users/{0}" },
            { NfcSocialType.Skype, "skype:{0}?call" },
            { NfcSocialType.GooglePlus, "https://plus.google.com/{0}" },
            { NfcSocialType.YouTube, "http://www.youtube.com/watch?v={0}" },
            { NfcSocialType.YouTubeChannel, "http://www.youtube.com/channel/{0}" }
        };

        private string _socialUserName;
        private NfcSocialType _socialType;

        public NdefSocialRecord()
        {
            UpdateUri();
        }

        [IgnoreDataMember]
        public string SocialUserName
        {
            get { return _socialUserName; }
            set { _socialUserName = value; UpdateUri(); }
        }

        [IgnoreDataMember]
        public NfcSocialType SocialType
        {
            get { return _socialType; }
            set { _socialType = value; UpdateUri(); }
        }

        public override bool CheckIfValid()
        {
            if (string.IsNullOrEmpty(_socialUserName)) throw new NdefException("The social network user name is missing.");
            return base.CheckIfValid();
        }

        private void UpdateUri()
        {
            string name = _socialUserName ?? string.Empty;
            bool linkType = _socialType == NfcSocialType.YouTube || _socialType == NfcSocialType.YouTubeChannel
                            || _socialType == NfcSocialType.NewCustumSocialLink;
            string link;
            if (linkType && HasScheme(name)) Uri = name;
            else if (Links.TryGetValue(_socialType, out link)) Uri = string.Format(CultureInfo.InvariantCulture, link, name);
            else Uri = name.Length == 0 ? string.Empty : "http://" + name;
        }

        private static bool HasScheme(string text)
        {
            int colon = text.IndexOf(':');
            if (colon <= 0) return false;
            for (int i = 0; i < colon; i++)
            {
                char c = text[i];
                if (!(char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.')) return false;
            }
            return char.IsLetter(text[0]);
        }
    }
}
