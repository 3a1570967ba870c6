namespace UserVoice_WP8_Userfeatures.Data
{
    /// <summary>
    /// requests that can be repeated after a login, saved in lastRequested.lastRequest
    /// User and Ticket save the numbers 1, 2 and 3 directly
    /// </summary>
    public enum PossibleRequests
    {
        getUser = 1,
        getAllTicketsFromUser = 2,
        createTicket = 3,
        getApplicationSuggestions,
        searchSuggestions,
        votePost,
        createSuggestion,
        getCommentsForSuggestion,
        commentOnSuggestion
    }
}
