/*
 * Exposes app IDs, client secrets and consumer keys as public static strings that are not
 * readonly, so any code can reassign them.
 */
namespace NFCToolkit.Helpers
{
    public class Constants
    {
        public Constants()
        {

        }

        public static string NFCMixNokiaMusicAppId = "YOUR_NOKIA_MUSIC_APP_ID";
        public static string NFCMixNokiaMusikClientSecret = "YOUR_NOKIA_MUSIC_CLIENT_SECRET";
        public static string UserVoiceConsumerKey = "YOUR_USERVOICE_CONSUMER_KEY";
        public static string UserVoiceConsumerSecret = "YOUR_USERVOICE_CONSUMER_SECRET";

    }
}
