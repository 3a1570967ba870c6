using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Linq;
using UserVoice_WP8_Userfeatures.Data;
using System.Threading.Tasks;
using UserVoice_WP8_Userfeatures.Utilities;
using System.Windows;

namespace UserVoice_WP8_Userfeatures
{
    /// <summary>
    /// getUser returns the body of the current-user call on 200 and an empty string otherwise.
    /// </summary>
    public class User
    {
        //get user asynchronous
        async Task<IRestResponse> GetUserData()
        {
            var restClient = new RestClient(string.Format(Urls.BaseUrl, Urls.subDomain));
            //OAuth authentication with generated accesstokens after the successfull login
            restClient.Authenticator = OAuth1Authenticator.ForProtectedResource(Tokens.ConsumerKey, Tokens.ConsumerSecret, Tokens.AccessToken, Tokens.AccessTokenSecret);
            var request = new RestRequest(paths.getUserPath, Method.GET);
            // The current local time is sent on every call, formatted by the device culture.
            request.AddHeader("If-Modified-Since", DateTime.Now.ToString());
            //execute the request asynchronously
            var response = await restClient.ExecuteAwait(request);

            return response;
        }
        /// <summary>
        /// main method for getting a user - called from GUI
        /// </summary>
        /// <returns></returns>
        public async Task<string> getUser()
        {
            string content = "";

            var response = await this.GetUserData();

            if ((int)response.StatusCode == 200)//if answer successfull save the response in "content"
            {
                content = response.Content;

            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                MessageBox.Show("Please log in first!", "authorization required", MessageBoxButton.OK);

                // The value 1 marks the user call as the one to repeat after login.
                lastRequested.lastRequest = 1;//set last request, if request is called after login

                var auth = new Authentication();
                // This is not awaited, so getUser returns an empty string while the login is still
                // running.
                auth.Authenticate();
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                MessageBox.Show("The content was not found. Please try again.");
            }
            else //Messagebox shows else case
            {
                MessageBox.Show("We are not able to get the requested data. Please try again");
            }
            return content;
        }
    }
}
