// Stand-in of the Flurry analytics service (FlurryWP8SDK.Api): a session starts and ends; each is printed as an `analytics` line.
using PhoneStandIn;

namespace FlurryWP8SDK
{
    public static class Api
    {
        public static void StartSession(string apiKey)
        {
            Handset.Print("analytics", "session started");
        }

        public static void EndSession()
        {
            Handset.Print("analytics", "session ended");
        }
    }
}
