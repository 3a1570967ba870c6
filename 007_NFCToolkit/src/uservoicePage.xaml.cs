using System;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Phone.Controls;
using Newtonsoft.Json.Linq;
using NFCToolkit.Helpers;
using UserVoice_WP8_Userfeatures;
using UserVoice_WP8_Userfeatures.Data;

namespace NFCToolkit
{
    /// <summary>
    /// Suggest a feature: the title and text are posted as a suggestion to the app's feedback
    /// forum on uservoice.com, and the suggestion the service made of them is shown.
    /// </summary>
    public partial class uservoicePage : PhoneApplicationPage
    {
        /// <summary>The forum of the app's feedback link, elvarex.uservoice.com/forums/236060-feedback-for-our-apps.</summary>
        private const int FeedbackForumId = 236060;

        public uservoicePage()
        {
            InitializeComponent();
            Urls.subDomain = "elvarex";
            Urls.oAuthCallBackUri = "https://elvarex.uservoice.com/login_done";
            Tokens.ConsumerKey = Constants.UserVoiceConsumerKey;
            Tokens.ConsumerSecret = Constants.UserVoiceConsumerSecret;
        }

        private async void suggestButton_Click(object sender, RoutedEventArgs e)
        {
            UservoiceRequests.postSuggestion = null;
            string answer = await new Suggestion().create(FeedbackForumId, SuggestionTitleTextBox.Text, SuggestionTextTextBox.Text, "NFC Toolkit", 1);
            // Without a signed-in user the library signs in first and posts again; that answer
            // arrives in UservoiceRequests.postSuggestion.
            for (int i = 0; answer == "" && UservoiceRequests.postSuggestion == null && i < 50; i++)
            {
                await Task.Delay(200);
            }
            answer = UservoiceRequests.postSuggestion ?? answer;
            if (answer == "")
            {
                return;
            }
            JToken suggestion = JObject.Parse(answer)["suggestion"];
            AnswerTextBlock.Text = String.Format("thank you! \"{0}\" is idea #{1} with {2} vote(s).", suggestion["title"], suggestion["id"], suggestion["vote_count"]);
        }
    }
}
