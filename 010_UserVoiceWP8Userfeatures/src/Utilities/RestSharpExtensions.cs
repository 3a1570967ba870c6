using System.Threading.Tasks;
using RestSharp;

namespace UserVoice_WP8_Userfeatures.Utilities
{
    public static class RestSharpExtensions
    {
        //sends the request with RestSharp's callback API and lets the caller await the response
        public static Task<IRestResponse> ExecuteAwait(this RestClient client, RestRequest request)
        {
            var taskCompletionSource = new TaskCompletionSource<IRestResponse>();
            client.ExecuteAsync(request, (response, asyncHandle) => taskCompletionSource.SetResult(response));
            return taskCompletionSource.Task;
        }
    }
}
