// Stand-in of Windows.Networking.Proximity.PeerFinder: finding paired phones over Bluetooth; with the radios off (the host's `wifi off`) the search fails as the phone's does.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using PhoneStandIn;

namespace Windows.Networking.Proximity
{
    public sealed class PeerInformation
    {
        public string DisplayName { get; internal set; }
    }

    public static class PeerFinder
    {
        public static void Start() { }
        public static void Stop() { }

        public static IAsyncOperation<IReadOnlyList<PeerInformation>> FindAllPeersAsync()
        {
            if (!Handset.WifiEnabled)
            {
                Exception off = new Exception("The device is not ready for use.") { HResult = unchecked((int)0x8007048F) };
                return Task.FromException<IReadOnlyList<PeerInformation>>(off).AsAsyncOperation();
            }
            return Task.FromResult<IReadOnlyList<PeerInformation>>(new List<PeerInformation>()).AsAsyncOperation();
        }
    }
}
