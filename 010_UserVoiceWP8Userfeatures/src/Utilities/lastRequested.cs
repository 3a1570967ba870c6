namespace UserVoice_WP8_Userfeatures.Utilities
{
    /// <summary>
    /// the request that got no answer because a login was missing, as a PossibleRequests number
    /// </summary>
    public static class lastRequested
    {
        public static int lastRequest { get; set; }
    }
}
