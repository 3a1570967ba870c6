/*
 * Two internal holders for parsed record contents. NdefUriRtd keeps a prefix and the rest of a URI
 * and joins them on request. NdefTextRtd keeps a language, an encoding name and the text.
 */
namespace ndefReader
{
    internal class NdefUriRtd
    {
        public string Identifier
        {
            get;
            set;
        }

        public string Uri
        {
            get;
            set;
        }

        /// <summary>
        /// Plain concatenation: Identifier "ab" and Uri "cd" give "abcd". A null part counts as
        /// empty, so the result is never null.
        /// </summary>
        public string GetFullUri()
        {
            return Identifier + Uri;
        }
    }

    internal class NdefTextRtd
    {
        public string Language
        {
            get;
            set;
        }

        public string Encoding
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }
    }
}
