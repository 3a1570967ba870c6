/*
 * Carries one destination string, with no validation or parsing.
 */
namespace NFCAppLauncher
{
    public class GetDirectionsData
    {
        public string Destination { get; set; }
    }
}
