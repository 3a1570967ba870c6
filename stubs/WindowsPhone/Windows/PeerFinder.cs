// Stand-in of Windows.Networking.Proximity's peer finder and Windows.Networking.HostName: this phone has no paired Bluetooth devices, so a search finds none; with the radios off it fails.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using PhoneStandIn;

namespace Windows.Networking
{
    public sealed class HostName
    {
        public HostName(string hostName) { CanonicalName = hostName; DisplayName = hostName; RawName = hostName; }
        public string CanonicalName { get; private set; }
        public string DisplayName { get; private set; }
        public string RawName { get; private set; }
    }
}

namespace Windows.Networking.Proximity
{
    public sealed class PeerInformation
    {
        internal PeerInformation(string displayName, HostName hostName) { DisplayName = displayName; HostName = hostName; }
        public string DisplayName { get; private set; }
        public HostName HostName { get; private set; }
    }

    public static class PeerFinder
    {
        public static IDictionary<string, string> AlternateIdentities { get; } = new Dictionary<string, string>();

        public static void Start() { }

        /// <summary>With the radios off (the host's `wifi off`) the search fails as the phone's does.</summary>
        public static IAsyncOperation<IReadOnlyList<PeerInformation>> FindAllPeersAsync()
        {
            if (!Handset.WifiEnabled)
            {
                Exception off = new Exception("The device is not ready for use.") { HResult = unchecked((int)0x8007048F) };
                return Task.FromException<IReadOnlyList<PeerInformation>>(off).AsAsyncOperation();
            }
            IReadOnlyList<PeerInformation> none = new List<PeerInformation>();
            return Task.FromResult(none).AsAsyncOperation();
        }
    }
}
