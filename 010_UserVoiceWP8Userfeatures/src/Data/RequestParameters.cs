using System.IO.IsolatedStorage;

namespace UserVoice_WP8_Userfeatures.Data
{
    /// <summary>
    /// Static values live for the whole app and are shared by every caller. They are set before a
    /// request and read again to repeat it after a login.
    /// </summary>
    public class RequestParameters
    {
        /// <summary>
        /// RequestParameters, that are used in the rest calls
        /// get/set only specific parameters to avoid the nessesity of recall
        /// </summary>
        public static string userMail { get; set; }
		public static string TicketSubject { get; set; }
		public static string TicketMessage { get; set; }
		
        public static int vote { get; set; }
        /// <summary>
        /// getAll sets this to 1 when no page is passed, so it never keeps the previous page.
        /// </summary>
        public static int page { get; set; }
        public static int suggestionId { get; set; }
		public static int forumId { get; set; }
		public static string newSuggestionTitle { get; set; }
		public static string newSuggestionText { get; set; }
		public static int newSuggestionVotes { get; set; }
		public static string newSuggestionReferrer { get; set; }
		public static string suggestionsSearchQuery { get; set; }
		
		public static int articleId { get; set; }
		public static string newCommentText { get; set; }
		
		public static int topicId { get; set; }
    }
}
