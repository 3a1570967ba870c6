// Stand-in of one outside host's web service: the call it is given and the answer it computes from it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

namespace PhoneStandIn
{
    /// <summary>A service stand-in, chosen by the host name of the call.</summary>
    internal abstract class WebService
    {
        public abstract bool Serves(string host);
        public abstract WebAnswer Answer(WebCall call);

        /// <summary>Metres between two points on the earth (great circle).</summary>
        protected static double Metres(double lat1, double lng1, double lat2, double lng2)
        {
            double rad = Math.PI / 180, dLat = (lat2 - lat1) * rad, dLng = (lng2 - lng1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    internal sealed class WebCall
    {
        public string Method;
        public Uri Url;
        public Dictionary<string, string> Headers;
        public string Body;

        public string Path { get { return "/" + Url.AbsolutePath.Trim('/'); } }

        /// <summary>A value from the form body or the query string.</summary>
        public string this[string name]
        {
            get
            {
                NameValueCollection form = Headers.TryGetValue("Content-Type", out string type) && type.StartsWith("application/x-www-form-urlencoded")
                    ? HttpUtility.ParseQueryString(Body) : new NameValueCollection();
                return form[name] ?? HttpUtility.ParseQueryString(Url.Query)[name];
            }
        }

        /// <summary>The OAuth 1.0 parameters of the Authorization header.</summary>
        public Dictionary<string, string> OAuth
        {
            get
            {
                Dictionary<string, string> oauth = new Dictionary<string, string>();
                if (Headers.TryGetValue("Authorization", out string auth) && auth.StartsWith("OAuth "))
                    foreach (Match m in Regex.Matches(auth, "(\\w+)=\"([^\"]*)\""))
                        oauth[m.Groups[1].Value] = Uri.UnescapeDataString(m.Groups[2].Value);
                return oauth;
            }
        }

        /// <summary>True when the call is <paramref name="method"/> on a path matching <paramref name="pattern"/>.</summary>
        public bool Is(string method, string pattern, out Match match)
        {
            match = Regex.Match(Path, "^" + pattern + "$");
            return Method == method && match.Success;
        }
    }

    internal sealed class WebAnswer
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public string Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static WebAnswer Json(int status, object value)
        {
            return new WebAnswer { Status = status, Body = JsonSerializer.Serialize(value) };
        }

        public static WebAnswer Form(string body)
        {
            return new WebAnswer { ContentType = "application/x-www-form-urlencoded", Body = body };
        }
    }
}
