/*
 * Fetches knowledge-base articles from a UserVoice subdomain, either all of them or those of one
 * topic, and marks an article as useful. Each public method first stores its arguments in the
 * shared RequestParameters fields, then calls a private method that reads them back to build a
 * RestSharp request and awaits the response. Callers receive only the raw response body as a
 * string. The reads send the consumer key as a query parameter, while the useful mark is an OAuth
 * 1 signed POST.
 */
using System;
using System.Threading.Tasks;
using RestSharp;
using RestSharp.Authenticators;
using System.Windows;
using UserVoice_WP8_Userfeatures.Data;
using UserVoice_WP8_Userfeatures.Utilities;

namespace UserVoice_WP8_Userfeatures
{
    public class KnowledgeBase
    {
        private async Task<IRestResponse> GetAllKnowledgeBase()
        {
            var client = new RestClient("https://" + Urls.subDomain + ".uservoice.com");
            var request = new RestRequest("/api/v1/articles.json", Method.GET);

            request.AddHeader("If-Modified-Since", DateTime.Now.ToString());

            // Required parameters

            request.AddParameter("client", Tokens.ConsumerKey); // adds to POST or URL querystring based on Method
            // Optional Fields
            request.AddParameter("page", RequestParameters.page );

            return await client.ExecuteAwait(request);
        }



        public async Task<string> getAll(object page=null)
        {
            if (page != null)
            {
                // Convert.ToInt32 accepts a boxed int or a numeric string, so "3" gives page 3; a
                // non-numeric string throws before any request is sent.
                RequestParameters.page = Convert.ToInt32(page);
            }
            else { RequestParameters.page = 1; }
            var response = await GetAllKnowledgeBase();
            // The body is returned as raw text, with no parsing.
            var output = response.Content;
            return output;
        }
        private async Task<IRestResponse> GetKnowledgeBaseTopic()
        {
            var client = new RestClient("https://" + Urls.subDomain + ".uservoice.com");
            var request = new RestRequest(string.Format("/api/v1/topics/{0}/articles.json", RequestParameters.topicId, RequestParameters.page), Method.GET);

            request.AddHeader("If-Modified-Since", DateTime.Now.ToString());

            // Required parameters

            request.AddParameter("client", Tokens.ConsumerKey); // adds to POST or URL querystring based on Method
            // Optional Fields
            request.AddParameter("page", RequestParameters.page);

            return await client.ExecuteAwait(request);
        }


        public async Task<string> getTopic(int topicId, object page=null)
        {
            if (page != null)
            {
                RequestParameters.page = Convert.ToInt32(page);
            }
            else { RequestParameters.page = 1; }
            // The topic id must be stored before GetKnowledgeBaseTopic runs, because that method
            // reads it to build the path: topicId 5 gives /api/v1/topics/5/articles.json.
            RequestParameters.topicId = topicId;
            var response = await GetKnowledgeBaseTopic();
            var output = response.Content;
            return output;

        }
        private async Task<IRestResponse> MarkArticleAsUseful()
        {
            var client = new RestClient("https://" + Urls.subDomain + ".uservoice.com");
            // Only this request is signed, using both the consumer and access token pairs; the
            // read requests send just the consumer key.
            client.Authenticator = OAuth1Authenticator.ForProtectedResource(
        Tokens.ConsumerKey, Tokens.ConsumerSecret, Tokens.AccessToken, Tokens.AccessTokenSecret);

            var request = new RestRequest(string.Format("/api/v1/articles/{0}/useful.json", RequestParameters.articleId), Method.POST);

            return await client.ExecuteAwait(request);
        }


        public async Task<string> markHelpful(int articleid)
        {


            RequestParameters.articleId = articleid;
            var response = await MarkArticleAsUseful();
            var output = response.Content;
            return output;

        }
    }
}
