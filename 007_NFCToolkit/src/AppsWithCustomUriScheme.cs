/*
 * Plain data holder that pairs an app name with a URI scheme string.
 */
namespace NFCToolkit
{
    public class AppsWithCustomUriScheme
    {
        public string AppName { get; set; }
        public string UriScheme { get; set; }
    }
}
