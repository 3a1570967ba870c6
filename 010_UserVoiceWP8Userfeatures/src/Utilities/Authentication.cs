/*
 * Signs a user or the owner in to the UserVoice API with OAuth 1, then sends again the request
 * that needed the login. Authenticate makes three calls in order on one client: the request token,
 * the authorize page, whose redirect carries the verifier, and the access token. Each call needs
 * what the one before it wrote into Tokens. Both logins end in repeatLastRequest, which reads
 * lastRequested.lastRequest and RequestParameters and puts the answer into the matching
 * UservoiceRequests field. Any failed step shows one message box.
 */
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using RestSharp;
using RestSharp.Authenticators;
using UserVoice_WP8_Userfeatures.Data;

namespace UserVoice_WP8_Userfeatures.Utilities
{
    /// <summary>
    /// logs the user (OAuth: request token, authorization, access token) or the owner in,
    /// keeps the tokens in Tokens and then repeats the request saved in lastRequested
    /// </summary>
    public class Authentication
    {
        //main method for the user login - called when a request needs a logged in user
        public async Task Authenticate()
        {
            // Urls.BaseUrl is a format string that takes the subdomain as {0}.
            var restClient = new RestClient(string.Format(Urls.BaseUrl, Urls.subDomain));
            //request token, signed with the consumer pair only
            restClient.Authenticator = OAuth1Authenticator.ForRequestToken(Tokens.ConsumerKey, Tokens.ConsumerSecret, Urls.oAuthCallBackUri);
            var response = await restClient.ExecuteAwait(new RestRequest(paths.requestTokenPath, Method.POST));
            // Only status 200 goes on; any other status falls through to the failure message at
            // the end.
            if ((int)response.StatusCode == 200)
            {
                // The reply is form-encoded, as in oauth_token=...&oauth_token_secret=..., so it
                // is parsed like a query string.
                var requestToken = HttpUtility.ParseQueryString(response.Content);
                Tokens.oAuthToken = requestToken["oauth_token"];
                Tokens.oAuthTokenSecret = requestToken["oauth_token_secret"];

                //the user logs in on the authorize page, which sends the browser back to the callback uri with the verifier
                restClient.Authenticator = null;
                // The verifier comes in the redirect's Location header, so the redirect must not
                // be followed; following it would leave no header to read.
                restClient.FollowRedirects = false;
                // The token is appended as raw text to paths.authorizePath.
                response = await restClient.ExecuteAwait(new RestRequest(paths.authorizePath + "oauth_token=" + Tokens.oAuthToken, Method.GET));
                // If there is no Location header, for example when a 200 login form comes back,
                // there is no verifier and the login fails.
                var location = response.Headers.FirstOrDefault(h => h.Name == "Location");
                if (location != null)
                {
                    string callback = location.Value.ToString();
                    // Example: ".../login_done?oauth_token=t&oauth_verifier=v" gives "v". With no
                    // '?', IndexOf returns -1 and the whole string is parsed.
                    Tokens.oAuthVerifier = HttpUtility.ParseQueryString(callback.Substring(callback.IndexOf('?') + 1))["oauth_verifier"];

                    //exchange the authorized request token for the user's access token
                    restClient.Authenticator = OAuth1Authenticator.ForAccessToken(Tokens.ConsumerKey, Tokens.ConsumerSecret, Tokens.oAuthToken, Tokens.oAuthTokenSecret, Tokens.oAuthVerifier);
                    // This call is signed with the consumer pair, the request token pair and the
                    // verifier together.
                    response = await restClient.ExecuteAwait(new RestRequest(paths.accessTokenPath, Method.POST));
                    if ((int)response.StatusCode == 200)
                    {
                        var accessToken = HttpUtility.ParseQueryString(response.Content);
                        // From here on, user requests are signed with these tokens in place of the
                        // request token.
                        Tokens.AccessToken = accessToken["oauth_token"];
                        Tokens.AccessTokenSecret = accessToken["oauth_token_secret"];
                        // Returning here skips the failure message; any other way of reaching the
                        // end shows it.
                        await this.repeatLastRequest();
                        return;
                    }
                }
            }
            MessageBox.Show("The login failed. Please try again.");
        }

        //gets the owner tokens, used for requests about all the users (tickets)
        public async Task loginAsOwner()
        {
            var restClient = new RestClient(string.Format(Urls.BaseUrl, Urls.subDomain));
            // Signed with the consumer pair only, with no token.
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(Tokens.ConsumerKey, Tokens.ConsumerSecret, null, null);
            var response = await restClient.ExecuteAwait(new RestRequest(paths.loginAsOwnerPath, Method.POST));
            if ((int)response.StatusCode == 200)
            {
                // The owner reply is JSON with token.oauth_token and token.oauth_token_secret; if
                // either property is missing, GetProperty throws.
                var token = JsonDocument.Parse(response.Content).RootElement.GetProperty("token");
                Tokens.OwnerAccessToken = token.GetProperty("oauth_token").GetString();
                Tokens.OwnerAccessTokenSecret = token.GetProperty("oauth_token_secret").GetString();
                // The owner login also repeats the saved request, for example the ticket search.
                await this.repeatLastRequest();
            }
            else
            {
                MessageBox.Show("The login failed. Please try again.");
            }
        }

        //requests again what got no answer without login, the answer is saved in UservoiceRequests
        private async Task repeatLastRequest()
        {
            // lastRequest is an int. User and Ticket store 1 to 3 directly, matching the enum's
            // explicit values, and the other requests follow on from 4. A number that matches no
            // case repeats nothing.
            switch ((PossibleRequests)lastRequested.lastRequest)
            {
                case PossibleRequests.getUser:
                    // The answer goes into a shared field, not back to the caller, so callers poll
                    // that field, as the suggestion page does with postSuggestion.
                    UservoiceRequests.User = await new User().getUser();
                    break;
                case PossibleRequests.getAllTicketsFromUser:
                    // The arguments are read from RequestParameters, not passed in, so they must
                    // still hold the values of the failed request.
                    UservoiceRequests.AllTicketsFromUser = await new Ticket().getAll(RequestParameters.userMail, RequestParameters.page);
                    break;
                case PossibleRequests.createTicket:
                    UservoiceRequests.newTicket = await new Ticket().create(RequestParameters.TicketSubject, RequestParameters.TicketMessage);
                    break;
                case PossibleRequests.getApplicationSuggestions:
                    UservoiceRequests.allSuggestions = await new Suggestion().getAll(RequestParameters.forumId, RequestParameters.page);
                    break;
                case PossibleRequests.searchSuggestions:
                    UservoiceRequests.searchSuggestion = await new Suggestion().search(RequestParameters.suggestionsSearchQuery, RequestParameters.page);
                    break;
                case PossibleRequests.votePost:
                    UservoiceRequests.voteForSuggestion = await new Suggestion().vote(RequestParameters.forumId, RequestParameters.suggestionId, RequestParameters.vote);
                    break;
                case PossibleRequests.createSuggestion:
                    UservoiceRequests.postSuggestion = await new Suggestion().create(RequestParameters.forumId, RequestParameters.newSuggestionTitle, RequestParameters.newSuggestionText, RequestParameters.newSuggestionReferrer, RequestParameters.newSuggestionVotes);
                    break;
                case PossibleRequests.getCommentsForSuggestion:
                    UservoiceRequests.allCommentsForSuggestion = await new Suggestion().getComments(RequestParameters.forumId, RequestParameters.suggestionId);
                    break;
                case PossibleRequests.commentOnSuggestion:
                    UservoiceRequests.postCommentOnSuggestion = await new Suggestion().comment(RequestParameters.forumId, RequestParameters.suggestionId, RequestParameters.newCommentText);
                    break;
            }
        }
    }
}
