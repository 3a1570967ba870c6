/*
 * Turns custom nfctoolkit URIs into relative MainPage.xaml navigation URIs and carries the parsed
 * values along in a new query string. MapUri URL-decodes the incoming URI into a field. It then
 * checks for the addmyapp, writetag and home commands in that order, and the first match wins.
 * Each value is cut out by finding its fixed key name and the key that must follow it, so
 * parameters have to arrive in the expected order. Any exception while parsing returns the
 * original URI unchanged.
 */
using System;
using System.Windows.Navigation;

namespace NFCToolkit
{
    class UriSchemeMapper : UriMapperBase
    {
        /// <summary>
        /// Holds the decoded form of the URI from the most recent MapUri call; it is overwritten at
        /// the start of every call.
        /// </summary>
        string tempUri;
        private string UriStringForWritingTag;

        public override Uri MapUri(Uri uri)
        {
            // Decoding the whole string first lets the key names and & separators be found even
            // when they arrived percent-encoded.
            tempUri = System.Net.HttpUtility.UrlDecode(uri.ToString());
            if (tempUri.Contains("nfctoolkit:addmyapp"))
            {
                try
                {
                    int appnamestartIndex = tempUri.IndexOf("appname=") + "appname=".Length;
                    int appnameendIndex = tempUri.IndexOf("&urischeme");
                    // The length is (rest from start) minus (rest from the end marker), which
                    // equals appnameendIndex minus appnamestartIndex. For
                    // "...appname=Foo&urischeme=x", the two tails differ by 3, which yields "Foo".
                    // If "&urischeme" is absent, IndexOf gives -1, Substring throws, and the catch
                    // returns the original URI.
                    string appname = tempUri.Substring(appnamestartIndex, tempUri.Substring(appnamestartIndex).Length - tempUri.Substring(appnameendIndex).Length);

                    int urischemestartIndex = tempUri.IndexOf("urischeme=") + "urischeme=".Length;

                    // urischeme runs to the end of the string, so it must be the last parameter.
                    string urischeme = tempUri.Substring(urischemestartIndex);

                    return new Uri(string.Format("/MainPage.xaml?addmyapp&appname={0}&urischeme={1}", appname, urischeme), UriKind.Relative);
                }
                catch { return uri; }
            }
            if (tempUri.Contains("nfctoolkit:writetag"))
            {
                try
                {
                    int typestartIndex = tempUri.IndexOf("type=") + "type=".Length;
                    // The type value ends at the first & anywhere in the string, so no & may come
                    // before the type parameter.
                    int typeendIndex = tempUri.IndexOf("&");
                    string type = tempUri.Substring(typestartIndex, tempUri.Substring(typestartIndex).Length - tempUri.Substring(typeendIndex).Length);

                    switch (type)
                    {
                        case "smartposter":

                            int urlstartIndex = tempUri.IndexOf("url=") + "url=".Length;
                            int urlendIndex = tempUri.IndexOf("&title");
                            int titlestartIndex = tempUri.IndexOf("title=") + "title=".Length;
                            int titleendIndex = tempUri.IndexOf("&languagecode");
                            int languagecodestartIndex = tempUri.IndexOf("languagecode=") + "languagecode=".Length;

                            // url must be followed by &title, and title by &languagecode. The same
                            // tail-difference length rule as for appname applies here.
                            string url = tempUri.Substring(urlstartIndex, tempUri.Substring(urlstartIndex).Length - tempUri.Substring(urlendIndex).Length);
                            string title = tempUri.Substring(titlestartIndex, tempUri.Substring(titlestartIndex).Length - tempUri.Substring(titleendIndex).Length);
                            // The language code is always exactly two characters. A shorter
                            // remainder throws and falls through to the catch.
                            string language = tempUri.Substring(languagecodestartIndex, 2);

                            UriStringForWritingTag = string.Format("/MainPage.xaml?writetag=true&type=smartposter&url={0}&title={1}&languagecode={2}", url, title, language);
                            break;

                        case "text":

                            int contentstartIndex = tempUri.IndexOf("content=") + "content=".Length;
                            int contentendIndex = tempUri.IndexOf("&languagecode");
                            int languagecodestartIndex1 = tempUri.IndexOf("languagecode=") + "languagecode=".Length;

                            // content is bounded by the &languagecode marker.
                            string content = tempUri.Substring(contentstartIndex, tempUri.Substring(contentstartIndex).Length - tempUri.Substring(contentendIndex).Length);
                            string languagecode = tempUri.Substring(languagecodestartIndex1, 2);

                            UriStringForWritingTag = string.Format("/MainPage.xaml?writetag=true&type=text&content={0}&languagecode={1}", content, languagecode);
                            break;

                        case "mail":

                            int mailstartIndex = tempUri.IndexOf("mailaddress=") + "mailaddress=".Length;
                            int mailendIndex = tempUri.IndexOf("&mailsubject");
                            int subjectstartIndex = tempUri.IndexOf("mailsubject=") + "mailsubject=".Length;
                            int subjectendIndex = tempUri.IndexOf("&mailbody");
                            int bodystartIndex = tempUri.IndexOf("mailbody=") + "mailbody=".Length;

                            string mail = tempUri.Substring(mailstartIndex, tempUri.Substring(mailstartIndex).Length - tempUri.Substring(mailendIndex).Length);
                            string subject = tempUri.Substring(subjectstartIndex, tempUri.Substring(subjectstartIndex).Length - tempUri.Substring(subjectendIndex).Length);
                            // mailbody takes everything to the end, so it must come after
                            // mailaddress and mailsubject.
                            string body = tempUri.Substring(bodystartIndex);

                            UriStringForWritingTag = string.Format("/MainPage.xaml?writetag=true&type=mail&mailaddress={0}&mailsubject={1}&mailbody={2}", mail, subject, body);
                                   break;

                        case "settings":

                            int pagestartIndex = tempUri.IndexOf("page=") + "page=".Length;
                            // page takes the rest of the string, so it must be the final
                            // parameter.
                            string page = tempUri.Substring(pagestartIndex);

                            UriStringForWritingTag = string.Format("/MainPage.xaml?writetag=true&type=settings&page={0}", page);
                            break;

                        case "sysapp":

                            int namestartIndex = tempUri.IndexOf("name=") + "name=".Length;
                            string name = tempUri.Substring(namestartIndex);

                            UriStringForWritingTag = string.Format("/MainPage.xaml?writetag=true&type=sysapp&name={0}", name);
                            break;

                        case "launchapp":
                            int appstartIndex = tempUri.IndexOf("appname=") + "appname=".Length;
                            // appname here runs to the end of the string rather than stopping at
                            // an & marker.
                            var appname = tempUri.Substring(appstartIndex);

                            UriStringForWritingTag = string.Format("/MainPage.xaml?writetag=true&type=launchapp&appname={0}", appname);
                            break;
                    }
                    return new Uri(UriStringForWritingTag, UriKind.Relative);
                }
                catch { return uri; }
            }

            // home is checked only after the two parsing commands, and it needs no parameters.
            if (tempUri.Contains("nfctoolkit:home"))
            {
                return new Uri("/MainPage.xaml", UriKind.Relative);
            }
            // URIs that match none of the commands pass through unchanged.
            return uri;
        }
    }
}
