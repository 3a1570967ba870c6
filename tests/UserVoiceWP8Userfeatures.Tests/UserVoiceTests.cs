/*
 * Calls the client classes Suggestion, KnowledgeBase, Ticket, User and Authentication, and checks
 * the JSON text each call returns. The constructor resets the static Urls, Tokens, lastRequested
 * and UservoiceRequests state, so each test starts with no tokens on a new subdomain.
 * Handset.Output collects message boxes and web lines into a list that background threads also
 * write to. A call that lacks a valid login returns an empty string at once and starts a sign-in.
 * The repeated request's answer later lands in a UservoiceRequests field, which Arrived polls for.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using PhoneStandIn;
using UserVoice_WP8_Userfeatures;
using UserVoice_WP8_Userfeatures.Data;
using UserVoice_WP8_Userfeatures.Utilities;
using Xunit;

namespace UserVoiceWP8Userfeatures.Tests
{
    public class UserVoiceTests
    {
        /// <summary>
        /// This is the forum id passed to every suggestion call.
        /// </summary>
        private const int Forum = 236060;
        /// <summary>
        /// Both web threads and the test write to this list, so every access locks it.
        /// </summary>
        private readonly List<string> lines = new List<string>();
        private readonly Suggestion suggestion = new Suggestion();
        private readonly KnowledgeBase knowledgeBase = new KnowledgeBase();
        private readonly Ticket ticket = new Ticket();

        /// <summary>Each test gets a fresh account (its own subdomain), no tokens and no saved answers.</summary>
        public UserVoiceTests()
        {
            // xUnit creates a new instance for each test, so this whole reset runs before every
            // test.
            WebServices.Start();
            Handset.Output = (what, text) => { lock (lines) lines.Add(what + " " + text); };
            // A random eight-character subdomain keeps data made by one test apart from the next.
            // For example, Creates_a_suggestion expects a total of 4 against the three suggestions
            // listed elsewhere.
            Urls.subDomain = "test" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Urls.oAuthCallBackUri = "https://app.example/login_done";
            Tokens.ConsumerKey = "test-key";
            Tokens.ConsumerSecret = "test-secret";
            // With every token cleared, the first protected call finds no login.
            Tokens.AccessToken = Tokens.AccessTokenSecret = Tokens.OwnerAccessToken = Tokens.OwnerAccessTokenSecret = null;
            lastRequested.lastRequest = 0;
            // These fields receive the answers of requests repeated after a sign-in. Nulling them
            // lets Arrived tell a new answer from one left over by an earlier test.
            UservoiceRequests.voteForSuggestion = UservoiceRequests.postCommentOnSuggestion = UservoiceRequests.newTicket = UservoiceRequests.AllTicketsFromUser = null;
        }

        /// <summary>The lines printed so far; web calls go on printing from other threads meanwhile.</summary>
        private List<string> Printed()
        {
            // The copy is taken under the lock, so assertions iterate a snapshot while other
            // threads keep adding lines.
            lock (lines) return new List<string>(lines);
        }

        /// <summary>
        /// This sign-in is awaited by the test, unlike the ones the client starts on its own.
        /// </summary>
        private static Task SignIn() { return new Authentication().Authenticate(); }

        /// <summary>An answer that arrives after a sign-in the job started without waiting for it.</summary>
        private static string Arrived(Func<string> answer)
        {
            // The answer is polled every 20 ms for up to 10 seconds. On timeout it returns null,
            // so the next Contains check fails instead of hanging.
            Stopwatch waited = Stopwatch.StartNew();
            while (answer() == null && waited.Elapsed < TimeSpan.FromSeconds(10)) Thread.Sleep(20);
            return answer();
        }

        private static int FirstId(string json, string list)
        {
            // Returns the id of the first element of the named array, such as "suggestions" or
            // "articles". It throws if that array is empty.
            return JsonDocument.Parse(json).RootElement.GetProperty(list)[0].GetProperty("id").GetInt32();
        }

        [Fact]
        public async Task Lists_suggestions_by_page()
        {
            string first = await suggestion.getAll(Forum);
            // Page 2 of three suggestions, at ten per page, is empty but still reports total 3.
            string second = await suggestion.getAll(Forum, 2);

            Assert.Contains("\"page\":1,\"per_page\":10,\"total\":3", first);
            Assert.Contains("\"title\":\"Copy a tag to another tag\"", first);
            Assert.Contains("\"page\":2,\"per_page\":10,\"total\":3,\"suggestions\":[]", second);
        }

        [Fact]
        public async Task Searches_suggestions()
        {
            string found = await suggestion.search("copy");

            Assert.Contains("\"total\":1", found);
            Assert.Contains("\"title\":\"Copy a tag to another tag\"", found);
        }

        [Fact]
        public async Task Vote_without_login_signs_in_and_votes_again()
        {
            int id = FirstId(await suggestion.getAll(Forum), "suggestions");

            // Without a token the vote returns an empty string and asks for a login. The vote is
            // repeated after sign-in, and its answer arrives in voteForSuggestion.
            Assert.Equal("", await suggestion.vote(Forum, id, 3));
            Assert.Contains("messagebox authorization required: Please log in first! -> OK", Printed());
            string voted = Arrived(() => UservoiceRequests.voteForSuggestion);
            Assert.Contains("\"id\":" + id + ",", voted);
            Assert.Contains("\"vote_count\":4", voted);
        }

        [Fact]
        public async Task Creates_a_suggestion()
        {
            await SignIn();

            string created = await suggestion.create(Forum, "Read tags in the car", "Start the app from a tag on the dashboard.", "tests", 2);

            Assert.Contains("\"title\":\"Read tags in the car\",\"text\":\"Start the app from a tag on the dashboard.\",\"referrer\":\"tests\",\"vote_count\":2", created);
            Assert.Contains("\"total\":4", await suggestion.getAll(Forum));
        }

        [Fact]
        public async Task Reads_the_comments_of_a_suggestion()
        {
            int id = FirstId(await suggestion.getAll(Forum), "suggestions");

            string comments = await suggestion.getComments(Forum, id);

            Assert.Contains("\"text\":\"Yes, for a whole box of stickers.\"", comments);
        }

        [Fact]
        public async Task Comment_with_an_expired_login_gets_422_signs_in_and_comments_again()
        {
            // A token the server rejects makes the comment get a 422, which starts the sign-in and
            // the repeated comment.
            Tokens.AccessToken = "expired";
            Tokens.AccessTokenSecret = "expired";

            Assert.Equal("", await suggestion.comment(Forum, FirstId(await suggestion.getAll(Forum), "suggestions"), "Please add it."));
            Assert.Contains("messagebox authentication required: Please log in first -> OK", Printed());
            string commented = Arrived(() => UservoiceRequests.postCommentOnSuggestion);
            Assert.Contains("\"text\":\"Please add it.\"", commented);
            Assert.Contains("\"name\":\"Phone User\"", commented);
        }

        [Fact]
        public async Task Lists_articles()
        {
            string articles = await knowledgeBase.getAll();

            Assert.Contains("\"total\":3", articles);
            Assert.Contains("\"question\":\"How do I send feedback?\"", articles);
        }

        [Fact]
        public async Task Lists_the_articles_of_a_topic()
        {
            string articles = await knowledgeBase.getTopic(2);

            Assert.Contains("\"total\":2", articles);
            Assert.Contains("\"question\":\"Which tags can I write?\"", articles);
            Assert.DoesNotContain("How do I send feedback?", articles);
        }

        [Fact]
        public async Task Marks_an_article_useful()
        {
            int id = FirstId(await knowledgeBase.getAll(), "articles");
            await SignIn();

            // The knowledge-base listing needs no login, but marking an article needs the sign-in
            // above.
            string marked = await knowledgeBase.markHelpful(id);

            Assert.Contains("\"id\":" + id + ",", marked);
            Assert.Contains("\"uses\":1", marked);
        }

        [Fact]
        public async Task Ticket_with_an_expired_login_gets_422_signs_in_and_is_created_again()
        {
            Tokens.AccessToken = "expired";
            Tokens.AccessTokenSecret = "expired";

            Assert.Equal("", await ticket.create("Tag not written", "The tag stays empty."));
            Assert.Contains("messagebox authentication required: Please log in first -> OK", Printed());
            string created = Arrived(() => UservoiceRequests.newTicket);
            Assert.Contains("\"subject\":\"Tag not written\",\"state\":\"open\"", created);
            Assert.Contains("\"email\":\"user@example.com\"", created);
        }

        [Fact]
        public async Task Searching_tickets_by_mail_signs_in_as_owner_and_searches_again()
        {
            await SignIn();
            await ticket.create("Tag not written", "The tag stays empty.");

            // getAll returns empty and stores its result in AllTicketsFromUser after an owner
            // login. The result is read without Arrived, so it must be set before getAll
            // completes.
            Assert.Equal("", await ticket.getAll("user@example.com"));
            Assert.Contains("web POST https://" + Urls.subDomain + ".uservoice.com/api/v1/users/login_as_owner -> 200", Printed());
            Assert.Contains("\"total\":1,\"tickets\":[{", UservoiceRequests.AllTicketsFromUser);
            Assert.Contains("\"subject\":\"Tag not written\"", UservoiceRequests.AllTicketsFromUser);
        }

        [Fact]
        public async Task Gets_the_current_user()
        {
            await SignIn();

            string user = await new User().getUser();

            Assert.Contains("\"name\":\"Phone User\",\"email\":\"user@example.com\"", user);
        }
    }
}
