// Stand-in of the Facebook C# SDK's FacebookClient (Graph API calls): each call is a GET to graph.facebook.com (through the web services
// stand-in here), its JSON answer handed back as a dynamic object whose ToString() is the JSON text; a Graph error is thrown as the SDK does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Facebook
{
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message) : base(message) { }
    }

    public class FacebookOAuthException : FacebookApiException
    {
        public FacebookOAuthException(string message) : base(message) { }
    }

    /// <summary>A Graph API answer: its members readable as dynamic members, its text the JSON.</summary>
    public class JsonObject : DynamicObject
    {
        private readonly JsonElement json;

        internal JsonObject(JsonElement json) { this.json = json; }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = json.ValueKind == JsonValueKind.Object && json.TryGetProperty(binder.Name, out JsonElement value)
                ? (value.ValueKind == JsonValueKind.String ? value.GetString() : value.ValueKind == JsonValueKind.Object ? new JsonObject(value) : (object)value.ToString())
                : null;
            return true;
        }

        public override string ToString() { return json.GetRawText(); }
    }

    public class FacebookClient
    {
        private const string Graph = "https://graph.facebook.com/";

        public string AccessToken { get; set; }

        /// <summary>GET of a Graph path (or a whole Graph URL, as paging links are) with the parameters (an anonymous object or a dictionary).</summary>
        public Task<object> GetTaskAsync(string path, object parameters)
        {
            return Task.Run<object>(() =>
            {
                IEnumerable<KeyValuePair<string, object>> values = parameters as IDictionary<string, object>
                    ?? (parameters == null ? Enumerable.Empty<KeyValuePair<string, object>>()
                        : parameters.GetType().GetProperties().Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(parameters))));
                if (path == null) throw new ArgumentNullException("path");
                string url = path.StartsWith("http") ? path : Graph + path.TrimStart('/');
                List<string> query = values.Select(v => v.Key + "=" + Uri.EscapeDataString(Convert.ToString(v.Value))).ToList();
                if (!string.IsNullOrEmpty(AccessToken) && !url.Contains("access_token=")) query.Add("access_token=" + Uri.EscapeDataString(AccessToken));
                if (query.Count > 0) url += (url.Contains("?") ? "&" : "?") + string.Join("&", query);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                string text;
                try
                {
                    using (WebResponse response = request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        text = reader.ReadToEnd();
                }
                catch (WebException e) when (e.Response != null)
                {
                    using (StreamReader reader = new StreamReader(e.Response.GetResponseStream()))
                        text = reader.ReadToEnd();
                    JsonElement error = JsonDocument.Parse(text).RootElement.GetProperty("error");
                    string message = error.GetProperty("message").GetString();
                    if (error.TryGetProperty("type", out JsonElement type) && type.GetString() == "OAuthException") throw new FacebookOAuthException(message);
                    throw new FacebookApiException(message);
                }
                catch (WebException e)
                {
                    throw new HttpRequestException(e.Message, e);
                }
                return new JsonObject(JsonDocument.Parse(text).RootElement.Clone());
            });
        }
    }
}
