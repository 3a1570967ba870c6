/*
 * Holds a display name and the phone number that goes with it.
 */
namespace NFCAppLauncher
{
    public class CallNumberData
    {
        public string Name { get; set; }
        public string Number { get; set; }
    }
}
