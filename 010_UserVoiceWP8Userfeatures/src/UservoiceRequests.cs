/*
 * Keeps app-wide static strings, one per UserVoice operation such as knowledge base, user,
 * tickets, suggestions and comments. Each starts null and lives for the process, so any page can
 * set or read it.
 */
namespace UserVoice_WP8_Userfeatures
{
/// <summary>
/// values saved for requesting workarounds, if the requested data doesn't arrive immediately
/// </summary>
    public class UservoiceRequests
    {
        public static string KnowledgeBase { get; set; }

        public static string KnowledgeBaseTopic { get; set; }
        public static string User { get; set; }
        public static string AllTicketsFromUser { get; set; }
        /// <summary>
        /// Only this name and the two suggestion-posting names start lowercase.
        /// </summary>
        public static string newTicket { get; set; }
        public static string allSuggestions { get; set; }
        public static string voteForSuggestion { get; set; }
        public static string postSuggestion { get; set; }
        public static string searchSuggestion { get; set; }
        public static string allCommentsForSuggestion { get; set; }
        public static string postCommentOnSuggestion { get; set; }
    }
}
