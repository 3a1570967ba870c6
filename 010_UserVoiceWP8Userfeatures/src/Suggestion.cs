using System;
using System.Threading.Tasks;
using UserVoice_WP8_Userfeatures.Data;
using RestSharp;
using System.Net;
using System.Windows;
using UserVoice_WP8_Userfeatures;
using RestSharp.Authenticators;
using UserVoice_WP8_Userfeatures.Utilities;
using Microsoft.Phone.Tasks;

namespace UserVoice_WP8_Userfeatures
{
    /// <summary>
    /// Each public method stores its arguments in RequestParameters, awaits a private sender that
    /// builds and sends the request, and returns the body on 200. On 401 or 422 it asks the user to
    /// log in and starts authentication; other failures show a message.
    /// </summary>
    public class Suggestion
    {
        /////////////////////////////////////////////////////////////////////
        //  functionality referring to the GETTING AND SHOWING ALL THE SUGGESTIONS
        /////////////////////////////////////////////////////////////////////

        //along with Task<string> getALl(...) represents the asynchrounus work with UserVoice api customized for getting all the suggestions
        //this part creates the actual restClient and request and sends it through the RestSharpExtensions.cs class
        //along with RestSharpExtensions.cs class it allows the client to send the request and then wait for the response
        private async Task<IRestResponse> GetAllSuggestions()
        {
            // A new client is built on every call, so a change to Urls.subDomain or Tokens takes
            // effect on the next request.
            var restClient = new RestClient(string.Format("https://{0}.uservoice.com", Urls.subDomain));
            // A null token and secret sign the request with the consumer pair only, so listing
            // needs no logged-in user. The vote, create and comment calls pass the user's access
            // token and secret as well.
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(Tokens.ConsumerKey, Tokens.ConsumerSecret, null, null);
            var restRequest = new RestRequest(String.Format("api/v1/forums/{0}/suggestions.json", RequestParameters.forumId), Method.GET);
            restRequest.AddHeader("If-Modified-Since", DateTime.Now.ToString());
            // With forum 5 and page 3 the request becomes GET
            // api/v1/forums/5/suggestions.json?page=3.
            restRequest.AddParameter("page", RequestParameters.page);
            // Every RequestParameters value this request needs is read before this await. A later
            // call that overwrites those shared fields while this one is in flight cannot change
            // what was already sent. Keep any new reads above the await.
            var restResponse = await restClient.ExecuteAwait(restRequest);
            return restResponse;
        }

        //main function to get all the suggestions, calls asynchronously all the required subfunctions
        //gets the number form where to start showing suggestions (pagination) store two integer attributes
        public async Task<string> getAll(int forumid, object page = null)
        {
            //result to return
            string returnResult = "";
            
            // getAll passes its inputs to GetAllSuggestions only through the shared
            // RequestParameters fields, so they must be assigned before the call below. It returns
            // the response body on 200 and "" on every other status, after telling the user.
            RequestParameters.forumId = forumid;
            if (page != null)
            {
                // Convert.ToInt32 accepts a number or a numeric string. "3" gives 3, while 2.5
                // gives 2 and 3.5 gives 4 because it rounds to even. A non-numeric string throws
                // FormatException before any request is sent.
                RequestParameters.page = Convert.ToInt32(page);
            }
            //default page number
            else {
                // The page field is shared with search, so it is reset to 1 here rather than left
                // at the value from the previous call.
                RequestParameters.page = 1;
            }

                //waits untill the response depicts the ending of the executionof the part where we get all the suggestions
                var restResponse = await GetAllSuggestions();
                //checking of all possible responses
              
                if (restResponse.StatusCode != HttpStatusCode.OK)
                {
                    // HttpStatusCode names 422 "UnprocessableEntity", so the number is compared.
                    if ((int)restResponse.StatusCode == 422)
                    {
                        //alert the user about the need of authenticating and start the authentication
                        MessageBox.Show("Please log in first","authentication required", MessageBoxButton.OK);
                        // The kind of request that was denied is stored, as an int cast of the
                        // PossibleRequests value, before login starts.
                        lastRequested.lastRequest = (int)Data.PossibleRequests.getApplicationSuggestions;
                        Authentication authWindow = new Authentication();
                        authWindow.Authenticate();
                    }
                    else
                    {
                        //give some warnings to the user and show unauthenticated view
                        //if the user will want to log in, he will need to do that from the settings
                        //wp popup based on the query parameters
                        switch (restResponse.StatusCode)
                        {
                            // 401 takes the same route as 422: message, record the request kind,
                            // then start login.
                            case HttpStatusCode.Unauthorized: //just to be sure s few other checks
                                MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);
                                lastRequested.lastRequest = (int)Data.PossibleRequests.getApplicationSuggestions;
                                Authentication authWindow = new Authentication();
                                authWindow.Authenticate();
                                break;
                            case HttpStatusCode.NotFound:
                                MessageBox.Show("The content you requested was not found. Please try again.");
                                break;
                            // Any other non-200 status ends here with the generic message and an
                            // empty result; no login is started.
                            default:
                                MessageBox.Show("We are not able to get the requested data. Please try again");
                                break;
                        }
                    }
                }
                //if everything worked properly contnet gets returned from the function
                if (restResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Only 200 counts as success. Any other status, including other 2xx codes,
                    // leaves the result as "", so callers must treat an empty string as failure.
                    returnResult = restResponse.Content;
                }

            return returnResult;
        
        }

        /////////////////////////////////////////////////////////////////////
        //  searching specific suggestions subsection
        /////////////////////////////////////////////////////////////////////

        private async Task<IRestResponse> GetSearchSuggestions()
        {
            var restClient = new RestClient(string.Format("https://{0}.uservoice.com", Urls.subDomain));
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(Tokens.ConsumerKey, Tokens.ConsumerSecret, null, null);
            var restRequest = new RestRequest("/api/v1/suggestions/search.json", Method.GET);
            restRequest.AddHeader("If-Modified-Since", DateTime.Now.ToString());
            restRequest.AddParameter("query", RequestParameters.suggestionsSearchQuery);
            restRequest.AddParameter("page", RequestParameters.page);
            var restResponse = await restClient.ExecuteAwait(restRequest);
            return restResponse;
        }

        /// <summary>
        /// search follows the same pattern as getAll, but its path carries no forum id. It also
        /// rewrites the shared page field, so a later list call should pass its own page.
        /// </summary>
        public async Task<string> search(string query, object page = null)
        {
            string returnResult = "";
            RequestParameters.suggestionsSearchQuery = query;
            if (page != null)
            {
                RequestParameters.page = Convert.ToInt32(page);
            }
            //default page number
            else
            {
                RequestParameters.page = 1;
            }
                // MessageBox.Show runs in the continuation after this await. The call must be
                // started from the UI thread so the continuation, and with it the dialog, comes
                // back there.
                var restResponse = await GetSearchSuggestions();
                if (restResponse.StatusCode != HttpStatusCode.OK)
                {
                    if ((int)restResponse.StatusCode == 422)
                    {
                        //alert the user about the need of authenticating and start the authentication
                        MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                        lastRequested.lastRequest = (int)Data.PossibleRequests.searchSuggestions;
                        Authentication authWindow = new Authentication();
                        authWindow.Authenticate();
                    }
                    else
                    {
                        //give some warnings to the user and show unauthenticated view
                        //if the user will want to log in, he will need to do that from the settings
                        //wp popup based on the query parameters
                        switch (restResponse.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized: //just to be sure s few other checks
                                MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);
                                lastRequested.lastRequest = (int)Data.PossibleRequests.searchSuggestions;
                                Authentication authWindow = new Authentication();
                                authWindow.Authenticate();
                                break;
                            case HttpStatusCode.NotFound:
                                MessageBox.Show("The content you requested was not found. Please try again.");
                                break;
                            default:
                                MessageBox.Show("We are not able to get the requested data. Please try again");
                                break;
                        }
                    }
                }

                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        returnResult = restResponse.Content;
                    }

            return returnResult;
        
        }

        /////////////////////////////////////////////////////////////////////
        //  voting for a suggestion subsection
        /////////////////////////////////////////////////////////////////////

        //requete sender
        private async Task<IRestResponse> PostVoteOnSuggestion() {
            var restClient = new RestClient(string.Format("https://{0}.uservoice.com", Urls.subDomain));
            // Voting acts for the user, so the request carries the access token and secret along
            // with the consumer pair.
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(
                Tokens.ConsumerKey,
                Tokens.ConsumerSecret,
                Tokens.AccessToken,
                Tokens.AccessTokenSecret);

            //send post request to the appropriate url
            var restRequest = new RestRequest(string.Format("/api/v1/forums/{0}/suggestions/{1}/votes.json", RequestParameters.forumId, RequestParameters.suggestionId), Method.POST); //POST
            restRequest.AddHeader("Accept", "application/json");
            restRequest.Parameters.Clear();      //remove other parameters
            restRequest.RequestFormat = DataFormat.Json;

            //attach vote parameters
            restRequest.AddParameter("to", RequestParameters.vote);

            var restResponse = await restClient.ExecuteAwait(restRequest);

            return restResponse;
        }
        
        //additional part for starting the graphical actions right after execution of the post request for a vote
        public async Task<string> vote(int forumid, int suggestionid, int votes) {

            string returnResult = "";

            // Forum id, suggestion id and vote count all travel through RequestParameters. For
            // example, vote(5, 42, 1) posts to=1 to /api/v1/forums/5/suggestions/42/votes.json.
            RequestParameters.forumId = forumid;
            RequestParameters.suggestionId = suggestionid;
            RequestParameters.vote = votes;

                var restResponse = await PostVoteOnSuggestion();

                //in general won't get 422 but let it stay just in case
                if (restResponse.StatusCode != HttpStatusCode.OK)
                {
                    if ((int)restResponse.StatusCode == 422)
                    {

                        //alert the user about the need of authenticating and start the authentication
                        MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                        lastRequested.lastRequest = (int)Data.PossibleRequests.votePost;
                        Authentication authWindow = new Authentication();
                        authWindow.Authenticate();

                    }
                    else
                    {
                        //give some warnings to the user and show unauthenticated view
                        //if the user will want to log in, he will need to do that from the settings
                        //wp popup based on the query parameters

                        switch (restResponse.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized: //just to be sure s few other checks
                                MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);
                                lastRequested.lastRequest = (int)Data.PossibleRequests.votePost;
                                Authentication authWindow = new Authentication();
                                authWindow.Authenticate();
                                break;
                            case HttpStatusCode.NotFound:
                                MessageBox.Show("The content was not found. Please try again.");
                                break;
                            default:
                                MessageBox.Show("We are not able to get the requested data. Please try again");
                                break;
                        }
                    }
                }

                if (restResponse.StatusCode == HttpStatusCode.OK)
                {
                    returnResult = restResponse.Content;
                }
            return returnResult;
        
        }

        /////////////////////////////////////////////////////////////////////
        //  Create a Suggestion subsection
        /////////////////////////////////////////////////////////////////////

        //second step for executing the actual post request, awaiting the response
        private async Task<IRestResponse> PostNewSuggestion()
        {
            var restClient = new RestClient(string.Format("https://{0}.uservoice.com", Urls.subDomain));
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(
                Tokens.ConsumerKey,
                Tokens.ConsumerSecret,
                Tokens.AccessToken,
                Tokens.AccessTokenSecret);

            //send post request to the appropriate url
            var restRequest = new RestRequest(string.Format("api/v1/forums/{0}/suggestions.json", RequestParameters.forumId), Method.POST); //POST
            restRequest.AddHeader("Accept", "application/json");
            restRequest.Parameters.Clear();      //remove other parameters
            restRequest.RequestFormat = DataFormat.Json;

            //attach suggestion parameters
            restRequest.AddParameter("suggestion[title]", RequestParameters.newSuggestionTitle);
            restRequest.AddParameter("suggestion[text]", RequestParameters.newSuggestionText);
            restRequest.AddParameter("suggestion[votes]", RequestParameters.newSuggestionVotes);
            restRequest.AddParameter("suggestion[referrer]", RequestParameters.newSuggestionReferrer);
            
            var restResponse = await restClient.ExecuteAwait(restRequest);

            return restResponse;
        }

        //first step for executing the actual post request, preparing all the parts for a further request consturction
        public async Task<string> create(int forumid, string title, string text, string refferer, int votes)
        {

            string returnResult = "";
            RequestParameters.forumId = forumid;
            RequestParameters.newSuggestionTitle = title;
            RequestParameters.newSuggestionText = text;
            RequestParameters.newSuggestionReferrer = refferer;
            // PostNewSuggestion takes no arguments, so title, text, referrer and votes must all be
            // stored here before it runs. The votes value is sent as suggestion[votes].
            RequestParameters.newSuggestionVotes = votes;

            var restResponse = await PostNewSuggestion();

            //in general won't get 422 but let it stay just in case
            if (restResponse.StatusCode != HttpStatusCode.OK)
            {
                if ((int)restResponse.StatusCode == 422)
                {

                    //alert the user about the need of authenticating and start the authentication
                    MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                    lastRequested.lastRequest = (int)Data.PossibleRequests.createSuggestion;
                    Authentication authWindow = new Authentication();
                    authWindow.Authenticate();

                }
                else
                {
                    //give some warnings to the user and show unauthenticated view
                    //if the user will want to log in, he will need to do that from the settings
                    //wp popup based on the query parameters

                    switch (restResponse.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized: //just to be sure s few other checks
                            MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);
                            lastRequested.lastRequest = (int)Data.PossibleRequests.createSuggestion;
                            Authentication authWindow = new Authentication();
                            authWindow.Authenticate();
                            break;
                        case HttpStatusCode.NotFound:
                            MessageBox.Show("The content was not found. Please try again.");
                            break;
                        default:
                            MessageBox.Show("We are not able to get the requested data. Please try again");
                            break;
                    }
                }
            }

            if (restResponse.StatusCode == HttpStatusCode.OK)
            {
                returnResult = restResponse.Content;
            }
            return returnResult;

        }

        /////////////////////////////////////////////////////////////////////
        //  Get comments on a suggestion subsection
        /////////////////////////////////////////////////////////////////////


        private async Task<IRestResponse> GetCommentsForSuggestion()
        {
            var restClient = new RestClient(string.Format("https://{0}.uservoice.com", Urls.subDomain));
            // Unlike listing and searching, reading comments is signed with the user's access
            // token and secret as well as the consumer pair.
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(
            Tokens.ConsumerKey,
            Tokens.ConsumerSecret,
            Tokens.AccessToken,
            Tokens.AccessTokenSecret);
            var restRequest = new RestRequest(string.Format("/api/v1/forums/{0}/suggestions/{1}/comments.json", RequestParameters.forumId, RequestParameters.suggestionId), Method.GET);
            restRequest.AddHeader("If-Modified-Since", DateTime.Now.ToString());
            var restResponse = await restClient.ExecuteAwait(restRequest);
            return restResponse;
        }

        //returns all the comments for a suggestion
        //gets all the information about all the comments for a suggestion with identification forum and suggestion id
        //string content of the response is going to be send for json parsing, in the Suggestion Page code
        public async Task<string> getComments(int forumid, int suggestionid)
        {
            //string to return
            string returnResult = "";

            // Both ids must be set before the call. Forum 5 and suggestion 42 read
            // /api/v1/forums/5/suggestions/42/comments.json.
            RequestParameters.forumId = forumid;
            RequestParameters.suggestionId = suggestionid;
                var restResponse = await GetCommentsForSuggestion();
                if (restResponse.StatusCode != HttpStatusCode.OK)
                {
                    if ((int)restResponse.StatusCode == 422)
                    {
                        //alert the user about the need of authenticating and start the authentication
                        MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                        lastRequested.lastRequest = (int)Data.PossibleRequests.getCommentsForSuggestion;
                        Authentication authWindow = new Authentication();
                        authWindow.Authenticate();
                    }
                    else
                    {
                        //give some warnings to the user and show unauthenticated view
                        //if the user will want to log in, he will need to do that from the settings
                        //wp popup based on the query parameters
                        switch (restResponse.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized: //just to be sure s few other checks
                                MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);
                                lastRequested.lastRequest = (int)Data.PossibleRequests.getCommentsForSuggestion;
                                Authentication authWindow = new Authentication();
                                authWindow.Authenticate();
                                break;
                            case HttpStatusCode.NotFound:
                                MessageBox.Show("The content you requested was not found. Please try again.");
                                break;
                            default:
                                MessageBox.Show("We are not able to get the requested data. Please try again");
                                break;
                        }
                    }
                }

                if (restResponse.StatusCode == HttpStatusCode.OK)
                {
                    returnResult = restResponse.Content;
                }
            return returnResult;
        
        }

        /////////////////////////////////////////////////////////////////////
        //  Comment on a suggestion subsection
        /////////////////////////////////////////////////////////////////////

        //current user commentiing the suggestion, request sender
        private async Task<IRestResponse> PostCommentOnSuggestion()
        {

            //create restClient and request
            var restClient = new RestClient(string.Format("https://{0}.uservoice.com", Urls.subDomain));
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(
            Tokens.ConsumerKey,
            Tokens.ConsumerSecret,
            Tokens.AccessToken,
            Tokens.AccessTokenSecret);
            // This is the same path as the comment read; only the method differs. GET lists the
            // comments and POST adds one.
            var restRequest = new RestRequest(string.Format("/api/v1/forums/{0}/suggestions/{1}/comments.json", RequestParameters.forumId, RequestParameters.suggestionId), Method.POST);
            restRequest.AddHeader("Accept", "application/json");

            //clear previous settings
            restRequest.Parameters.Clear();
            restRequest.RequestFormat = DataFormat.Json;

            //add comment text parameter
            restRequest.AddParameter("comment[text]", RequestParameters.newCommentText);

            var restResponse = await restClient.ExecuteAwait(restRequest);

            return restResponse;
        }

        //main function that allows the user to comment
        //we send the post request and wait until the json with new comment comes bac to verify the success of the operation
        //string content of the response is going to be send for json parsing, in the Suggestion Page code
        public async Task<string> comment(int forumid, int suggestionid, string comment)
        {
            string returnResult = "";
            RequestParameters.forumId = forumid;
            RequestParameters.suggestionId = suggestionid;
            // The comment text is stored together with the ids before the call. The body comes
            // back only on 200 and is left for the caller to parse.
            RequestParameters.newCommentText = comment;

            var restResponse = await PostCommentOnSuggestion();
            //if the response was not OK, we will possibly inform the user about something strange
            if (restResponse.StatusCode != HttpStatusCode.OK)
            {
                if ((int)restResponse.StatusCode == 422)
                {

                    //alert the user about the need of authenticating and start the authentication
                    MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                    lastRequested.lastRequest = (int)Data.PossibleRequests.commentOnSuggestion;
                    Authentication authWindow = new Authentication();
                    authWindow.Authenticate();

                }
                else
                {
                    //give some warnings to the user and show unauthenticated view
                    //if the user will want to log in, he will need to do that from the settings
                    //wp popup based on the query parameters

                    switch (restResponse.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized: //just to be sure s few other checks
                            MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);
                            lastRequested.lastRequest = (int)Data.PossibleRequests.commentOnSuggestion;
                            Authentication authWindow = new Authentication();
                            authWindow.Authenticate();
                            break;
                        case HttpStatusCode.NotFound:
                            MessageBox.Show("The content was not found. Please try again.");
                            break;
                        default:
                            MessageBox.Show("We are not able to get the requested data. Please try again");
                            break;
                    }
                }
            }

            //if the response success and is hhtp 200, return the content of the response, in order to sned it afterwards
            //for further json parsing
            if (restResponse.StatusCode == HttpStatusCode.OK)
            {
                returnResult = restResponse.Content;
            }
            return returnResult;

        }
        
    }
}
