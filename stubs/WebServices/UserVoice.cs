// Stand-in of UserVoice (<subdomain>.uservoice.com): OAuth sign-in, forums with suggestions, votes and comments, knowledge base, tickets and users, kept in memory per subdomain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PhoneStandIn
{
    internal sealed class UserVoice : WebService
    {
        private const string Domain = ".uservoice.com";
        private readonly Dictionary<string, Site> sites = new Dictionary<string, Site>();

        public override bool Serves(string host) { return host.EndsWith(Domain); }

        public override WebAnswer Answer(WebCall call)
        {
            // Every subdomain answers and gets a site of its own, made on its first call and
            // seeded the same way. All its forums, votes, tickets and tokens live only in this
            // process's memory and are gone when it ends, whereas the real service keeps them.
            string subdomain = call.Url.Host.ToLowerInvariant().Replace(Domain, "");
            Site site;
            lock (sites) { if (!sites.TryGetValue(subdomain, out site)) sites[subdomain] = site = new Site(); }
            lock (site) return site.Answer(call);
        }

        private sealed class User { public int Id; public string Name, Email; public bool Owner; }
        private sealed class RequestToken { public string Secret, Callback, Verifier; }
        private sealed class Comment { public int Id; public string Text; public User Creator; public DateTime Created; }

        private sealed class Suggestion
        {
            public int Id, ForumId;
            public string Title, Text, Referrer;
            public User Creator;
            public DateTime Created;
            public readonly Dictionary<int, int> Votes = new Dictionary<int, int>();
            public readonly List<Comment> Comments = new List<Comment>();
        }

        private sealed class Article { public int Id, TopicId, Uses; public string Question, Answer; }
        private sealed class Ticket { public int Id; public string Subject, Message; public User Contact; public DateTime Created; }

        /// <summary>One subdomain's account: its owner and user, forum, knowledge base, tickets and the tokens it granted.</summary>
        private sealed class Site
        {
            private const int PerPage = 10;
            private readonly User owner = new User { Id = 1, Name = "Forum Owner", Email = "owner@example.com", Owner = true };
            private readonly User phoneUser = new User { Id = 2, Name = "Phone User", Email = "user@example.com" };
            private readonly Dictionary<int, string> forums = new Dictionary<int, string> { { 236060, "Feedback for our apps" } };
            private readonly Dictionary<int, string> topics = new Dictionary<int, string> { { 1, "Getting started" }, { 2, "Tags" } };
            private readonly List<Suggestion> suggestions = new List<Suggestion>();
            private readonly List<Article> articles = new List<Article>();
            private readonly List<Ticket> tickets = new List<Ticket>();
            private readonly Dictionary<string, RequestToken> requestTokens = new Dictionary<string, RequestToken>();
            private readonly Dictionary<string, User> accessTokens = new Dictionary<string, User>();
            private int nextId = 100;

            public Site()
            {
                foreach (string title in new[] { "Write several tags in a row", "Copy a tag to another tag", "Show the free bytes of a tag" })
                {
                    Suggestion s = new Suggestion { Id = nextId++, ForumId = 236060, Title = title, Text = "", Creator = owner, Created = DateTime.UtcNow };
                    s.Votes[owner.Id] = 1;
                    suggestions.Add(s);
                }
                suggestions[0].Comments.Add(new Comment { Id = nextId++, Text = "Yes, for a whole box of stickers.", Creator = owner, Created = DateTime.UtcNow });
                articles.Add(new Article { Id = nextId++, TopicId = 1, Question = "How do I send feedback?", Answer = "Open the about page and choose feedback." });
                articles.Add(new Article { Id = nextId++, TopicId = 2, Question = "How do I read a tag?", Answer = "Hold the tag to the back of the phone." });
                articles.Add(new Article { Id = nextId++, TopicId = 2, Question = "Which tags can I write?", Answer = "Any NFC Forum tag that is not read-only." });
            }

            public WebAnswer Answer(WebCall call)
            {
                Dictionary<string, string> oauth = call.OAuth;
                string consumerKey = oauth.GetValueOrDefault("oauth_consumer_key");
                string token = oauth.GetValueOrDefault("oauth_token");
                Match m;

                // Sign-in: OAuth 1.0a request token, the user's approval at authorize, access token; owner tokens for a trusted client.
                if (call.Is("POST", "/oauth/request_token", out m))
                {
                    // Only the presence of a consumer key is checked. Unlike a real OAuth 1.0a
                    // provider, this stub checks neither the key's value nor any request
                    // signature, nonce or timestamp.
                    if (string.IsNullOrEmpty(consumerKey)) return Error(401, "consumer key required");
                    string requestToken = NewToken();
                    requestTokens[requestToken] = new RequestToken { Secret = NewToken(), Callback = oauth.GetValueOrDefault("oauth_callback") };
                    return WebAnswer.Form("oauth_token=" + requestToken + "&oauth_token_secret=" + requestTokens[requestToken].Secret + "&oauth_callback_confirmed=true");
                }
                // Unlike the real service, no sign-in or approval page is ever shown. The request
                // token is approved at once, and the browser is redirected straight to the
                // callback.
                if (call.Is("GET", "/oauth/authorize", out m))
                {
                    // The phone's user signs in and approves: the browser is sent back to the callback with the verifier.
                    string requestToken = call["oauth_token"] ?? "";
                    if (!requestTokens.TryGetValue(requestToken, out RequestToken pending)) return Error(401, "unknown request token");
                    pending.Verifier = NewToken();
                    // With no callback, the redirect goes to the literal "oob" plus the token and
                    // verifier. Under OAuth 1.0a an out-of-band callback means the provider shows
                    // the verifier to the user rather than redirecting.
                    string callback = string.IsNullOrEmpty(pending.Callback) ? "oob" : pending.Callback;
                    WebAnswer redirect = new WebAnswer { Status = 302, ContentType = "text/html", Body = "" };
                    redirect.Headers["Location"] = callback + (callback.Contains("?") ? "&" : "?") + "oauth_token=" + requestToken + "&oauth_verifier=" + pending.Verifier;
                    return redirect;
                }
                if (call.Is("POST", "/oauth/access_token", out m))
                {
                    // The request token's secret is never checked. Only the token and the matching
                    // verifier from the authorize step decide whether an access token is granted.
                    if (token == null || !requestTokens.TryGetValue(token, out RequestToken approved) || approved.Verifier == null
                        || approved.Verifier != oauth.GetValueOrDefault("oauth_verifier")) return Error(401, "request token not approved");
                    requestTokens.Remove(token);
                    return WebAnswer.Form("oauth_token=" + Grant(phoneUser, out string secret) + "&oauth_token_secret=" + secret);
                }
                if (call.Is("POST", "/api/v1/users/login_as_owner", out m))
                {
                    if (string.IsNullOrEmpty(consumerKey)) return Error(401, "consumer key required");
                    return WebAnswer.Json(200, new { token = new { oauth_token = Grant(owner, out string secret), oauth_token_secret = secret } });
                }

                // A token the account never granted (or no longer knows) must be replaced by signing in again.
                User user = null;
                if (!string.IsNullOrEmpty(token) && !accessTokens.TryGetValue(token, out user)) return Error(422, "invalid access token, sign in again");

                if (call.Is("GET", "/api/v1/users/current.json", out m))
                    return user == null ? SignIn() : WebAnswer.Json(200, new { user = Json(user) });

                if (call.Is("GET", "/api/v1/forums/(\\d+)/suggestions.json", out m))
                {
                    if (!forums.ContainsKey(Id(m))) return Error(404, "forum not found");
                    return Page(call, "suggestions", suggestions.Where(s => s.ForumId == Id(m)).Select(Json));
                }
                if (call.Is("POST", "/api/v1/forums/(\\d+)/suggestions.json", out m))
                {
                    if (user == null) return SignIn();
                    if (!forums.ContainsKey(Id(m))) return Error(404, "forum not found");
                    Suggestion s = new Suggestion { Id = nextId++, ForumId = Id(m), Title = call["suggestion[title]"], Text = call["suggestion[text]"], Referrer = call["suggestion[referrer]"], Creator = user, Created = DateTime.UtcNow };
                    s.Votes[user.Id] = Number(call["suggestion[votes]"]);
                    suggestions.Add(s);
                    return WebAnswer.Json(200, new { suggestion = Json(s) });
                }
                if (call.Is("GET", "/api/v1/suggestions/search.json", out m))
                {
                    string query = call["query"] ?? "";
                    return Page(call, "suggestions", suggestions.Where(s => (s.Title + " " + s.Text).Contains(query, StringComparison.OrdinalIgnoreCase)).Select(Json));
                }
                if (call.Is("POST", "/api/v1/forums/(\\d+)/suggestions/(\\d+)/votes.json", out m))
                {
                    if (user == null) return SignIn();
                    Suggestion s = Find(m);
                    if (s == null) return Error(404, "suggestion not found");
                    s.Votes[user.Id] = Number(call["to"]);
                    return WebAnswer.Json(200, new { suggestion = Json(s) });
                }
                if (call.Is("GET", "/api/v1/forums/(\\d+)/suggestions/(\\d+)/comments.json", out m))
                {
                    Suggestion s = Find(m);
                    if (s == null) return Error(404, "suggestion not found");
                    return WebAnswer.Json(200, new { comments = s.Comments.Select(Json) });
                }
                if (call.Is("POST", "/api/v1/forums/(\\d+)/suggestions/(\\d+)/comments.json", out m))
                {
                    if (user == null) return SignIn();
                    Suggestion s = Find(m);
                    if (s == null) return Error(404, "suggestion not found");
                    Comment c = new Comment { Id = nextId++, Text = call["comment[text]"], Creator = user, Created = DateTime.UtcNow };
                    s.Comments.Add(c);
                    return WebAnswer.Json(200, new { comment = Json(c) });
                }

                if (call.Is("GET", "/api/v1/articles.json", out m))
                    return Page(call, "articles", articles.Select(Json));
                if (call.Is("GET", "/api/v1/topics/(\\d+)/articles.json", out m))
                {
                    if (!topics.ContainsKey(Id(m))) return Error(404, "topic not found");
                    return Page(call, "articles", articles.Where(a => a.TopicId == Id(m)).Select(Json));
                }
                if (call.Is("POST", "/api/v1/articles/(\\d+)/useful.json", out m))
                {
                    if (user == null) return SignIn();
                    Article a = articles.FirstOrDefault(x => x.Id == Id(m));
                    if (a == null) return Error(404, "article not found");
                    a.Uses++;
                    return WebAnswer.Json(200, new { article = Json(a) });
                }

                if (call.Is("GET", "/api/v1/tickets/search.json", out m))
                {
                    if (user == null || !user.Owner) return SignIn();
                    string query = call["query"] ?? "";
                    return Page(call, "tickets", tickets.Where(t => string.Equals(t.Contact.Email, query, StringComparison.OrdinalIgnoreCase)).Select(Json));
                }
                if (call.Is("POST", "/api/v1/tickets.json", out m))
                {
                    if (user == null) return SignIn();
                    Ticket t = new Ticket { Id = nextId++, Subject = call["ticket[subject]"], Message = call["ticket[message]"], Contact = user, Created = DateTime.UtcNow };
                    tickets.Add(t);
                    return WebAnswer.Json(200, new { ticket = Json(t) });
                }
                return Error(404, "no such resource");
            }

            private string Grant(User user, out string secret)
            {
                string accessToken = NewToken();
                // Only the access token is stored. The secret handed back is never kept, so
                // requests signed with it are not verified, unlike the real service.
                accessTokens[accessToken] = user;
                secret = NewToken();
                return accessToken;
            }

            private Suggestion Find(Match m)
            {
                return suggestions.FirstOrDefault(s => s.ForumId == Id(m) && s.Id == int.Parse(m.Groups[2].Value));
            }

            private static WebAnswer Page(WebCall call, string name, IEnumerable<object> all)
            {
                List<object> items = all.ToList();
                int page = Math.Max(1, Number(call["page"]));
                return WebAnswer.Json(200, new Dictionary<string, object>
                {
                    { "page", page }, { "per_page", PerPage }, { "total", items.Count },
                    { name, items.Skip((page - 1) * PerPage).Take(PerPage) },
                });
            }

            private static WebAnswer SignIn() { return Error(401, "sign in required"); }

            private static WebAnswer Error(int status, string message)
            {
                return WebAnswer.Json(status, new { errors = new { type = status == 404 ? "record_not_found" : "unauthorized", message = message } });
            }

            private static int Id(Match m) { return int.Parse(m.Groups[1].Value); }
            private static int Number(string s) { return int.TryParse(s, out int n) ? n : 0; }
            private static string NewToken() { return Guid.NewGuid().ToString("N").Substring(0, 20); }
            private static string Time(DateTime t) { return t.ToString("yyyy-MM-ddTHH:mm:ssZ"); }

            private static object Json(User u) { return new { id = u.Id, name = u.Name, email = u.Email, roles = new { owner = u.Owner } }; }

            private static object Json(Suggestion s)
            {
                return new
                {
                    id = s.Id, title = s.Title, text = s.Text, referrer = s.Referrer, vote_count = s.Votes.Values.Sum(),
                    comments_count = s.Comments.Count, created_at = Time(s.Created), forum = new { id = s.ForumId },
                    creator = new { id = s.Creator.Id, name = s.Creator.Name },
                };
            }

            private static object Json(Comment c) { return new { id = c.Id, text = c.Text, created_at = Time(c.Created), creator = new { id = c.Creator.Id, name = c.Creator.Name } }; }

            private object Json(Article a)
            {
                return new { id = a.Id, question = a.Question, answer_html = a.Answer, uses = a.Uses, topic = new { id = a.TopicId, name = topics[a.TopicId] } };
            }

            private static object Json(Ticket t)
            {
                return new
                {
                    id = t.Id, ticket_number = t.Id, subject = t.Subject, state = "open", created_at = Time(t.Created),
                    contact = new { name = t.Contact.Name, email = t.Contact.Email }, messages = new[] { new { body = t.Message } },
                };
            }
        }
    }
}
