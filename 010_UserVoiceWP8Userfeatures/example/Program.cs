// Example of 010: each job once against the UserVoice stand-in, signing in when the service asks for it; web calls, message boxes and results are printed.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PhoneStandIn;
using UserVoice_WP8_Userfeatures;
using UserVoice_WP8_Userfeatures.Data;

namespace UserVoiceExample
{
    public static class Program
    {
        private const int Forum = 236060;

        public static async Task Main()
        {
            WebServices.Start();
            Urls.subDomain = "elvarex";
            Urls.oAuthCallBackUri = "https://elvarex.uservoice.com/login_done";
            Tokens.ConsumerKey = "example-key";
            Tokens.ConsumerSecret = "example-secret";
            Suggestion suggestion = new Suggestion();
            KnowledgeBase knowledgeBase = new KnowledgeBase();
            Ticket ticket = new Ticket();

            Show("suggestions", await suggestion.getAll(Forum));
            Show("search", await suggestion.search("copy"));
            Show("comments", await suggestion.getComments(Forum, 100));

            // Nobody is signed in yet: the service answers 401, the library signs in and repeats the request.
            Show("user", await new User().getUser());
            Show("user after login", Until(() => UservoiceRequests.User));

            Show("vote", await suggestion.vote(Forum, 100, 2));
            Show("create", await suggestion.create(Forum, "Read tags in the car", "Start the app from a tag on the dashboard.", "example", 1));
            Show("comment", await suggestion.comment(Forum, 100, "Please add it."));
            Show("articles", await knowledgeBase.getAll());
            Show("topic", await knowledgeBase.getTopic(2));
            Show("useful", await knowledgeBase.markHelpful(104));
            Show("ticket", await ticket.create("Tag not written", "The tag stays empty."));

            // Searching tickets needs the owner: the first call signs in as owner and the answer arrives in UservoiceRequests.
            Show("tickets", await ticket.getAll("user@example.com"));
            Show("tickets after owner login", UservoiceRequests.AllTicketsFromUser);
        }

        private static void Show(string job, string json)
        {
            Handset.Print("result", job + " " + (json == "" ? "(empty)" : json));
        }

        private static string Until(Func<string> answer)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (answer() == null && waited.Elapsed < TimeSpan.FromSeconds(10)) Thread.Sleep(20);
            return answer();
        }
    }
}
