using System;
using System.Linq;
using System.Threading.Tasks;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using UserVoice_WP8_Userfeatures.Data;
using UserVoice_WP8_Userfeatures.Utilities;
using System.Windows;

namespace UserVoice_WP8_Userfeatures
{
    /// <summary>
    /// Each public method returns the response body on 200 and an empty string on any other status.
    /// Failures show a message box or start a login.
    /// </summary>
    public class Ticket
    {
        //get tickets from a user
        async Task<IRestResponse> GetAllTicketsFromUser(string usermail)
        {
            //using RestSharp Library for Rest calls
            var restClient = new RestClient(string.Format(Urls.BaseUrl, Urls.subDomain));
            //use OAuth authentication with owner tokens for this request, tokens are placed in token data model
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(Tokens.ConsumerKey, Tokens.ConsumerSecret, Tokens.OwnerAccessToken, Tokens.OwnerAccessTokenSecret);
            //request allTickets has parameters query and page which are set before and then included in the request

            var request = new RestRequest(string.Format(paths.getSearchTicketsPath, RequestParameters.page), Method.GET);
            request.AddHeader("If-Modified-Since", DateTime.Now.ToString());
            // The query is the mail address passed in, not the one stored in RequestParameters.
            request.AddParameter("query", usermail);
            request.AddParameter("page", RequestParameters.page);
            //execute the request asynchronously
            var response = await restClient.ExecuteAwait(request);

            return response;
        }


        //main method for getting all tickets of a user - invoked from GUI
        public async Task<string> getAll(string usermail, object page = null)
        {
            string content = "";
            //RequestParameters can have been set if for example the user navigates through the pages
            //then this method is called with a page number
            if (page != null)
            {
                // A string page is parsed, so a non-numeric value throws before any request is
                // sent.
                RequestParameters.page = Convert.ToInt32(page);
            }
            else
            {
                RequestParameters.page = 1;
            }
            // This is stored before the call so the same search can be repeated once the owner
            // login completes.
            RequestParameters.userMail = usermail;//kept for repeating the request after the login
            //method for response of asynchronous request - see above
            var response = await this.GetAllTicketsFromUser(usermail);

            // Only exactly 200 counts as success. Any other 2xx status falls through to the
            // generic error message.
            if((int)response.StatusCode == 200)//if answer successfull save the response in "content"
            {
                content = response.Content;
            }
            else if(response.StatusCode == System.Net.HttpStatusCode.Unauthorized) //in this case the content does not need to be set
            {
                // The value 2 marks the ticket listing as the call to repeat. This call still
                // returns an empty string.
                lastRequested.lastRequest = 2;//set last request to know, what method to call again, if requested data arrives
                var auth = new Authentication();
                // This is awaited, but the request is not retried here. The caller gets an empty
                // string.
                await auth.loginAsOwner();
            }
                
            else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                MessageBox.Show("The content was not found. Please try again."); 
            }
                //else error message
            else
            {
                MessageBox.Show("We are not able to get the requested data. Please try again"); 
            }
            return content;
        }

        /// <summary>
        /// This is signed with the user's access tokens, so the user must have logged in, unlike
        /// the ticket search.
        /// </summary>
        async Task<IRestResponse> createNewTicket(string subject, string message)
        {
            var restClient = new RestClient(string.Format(Urls.BaseUrl, Urls.subDomain));
            //use the accesstokens, that are generated from user login
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(Tokens.ConsumerKey, Tokens.ConsumerSecret, Tokens.AccessToken, Tokens.AccessTokenSecret);
            //for create request, tickets path is needed, and parameters are place in the request
            var request = new RestRequest(paths.ticketsPath, Method.POST);
            // Bracketed names group both fields under ticket in the form body.
            request.AddParameter("ticket[subject]", subject);
            request.AddParameter("ticket[message]", message);
            var response = await restClient.ExecuteAwait(request);

            return response;
        }
        //main method for ticketCreation - invoked from GUI
        public async Task<string> create(string subject, string message)
        {
            string content = string.Empty;
            // Subject and message are stored before the call so the ticket can be created again
            // after login.
            RequestParameters.TicketSubject = subject;//kept for repeating the request after the login
            RequestParameters.TicketMessage = message;
            var response = await this.createNewTicket(subject, message);
            
            if ((int)response.StatusCode == 200)//if answer successfull save the response in "content"
            {
                content = response.Content;
            }
            else
            {
                //both 401 and 422 indicates a missing authentication, so a new authentication is needed
                if((int)response.StatusCode==422){
                    MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                    lastRequested.lastRequest = 3; //save the last request to know, what to request after a user has been logged in
                    var auth = new Authentication();
                    auth.Authenticate();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    MessageBox.Show("Please log in first", "authentication required", MessageBoxButton.OK);
                    lastRequested.lastRequest = 3;//save the last request to know, what to request after a user has been logged in
                    var auth = new Authentication();
                    auth.Authenticate();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    MessageBox.Show("The content was not found. Please try again.");
                }
                    //else a error Messagebox will be shown
                else
                {
                    MessageBox.Show("We are not able to get the requested data. Please try again");
                }
            }

            return content;
        }
    }
}
