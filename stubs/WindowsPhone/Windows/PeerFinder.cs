// Stand-in of Windows.Networking.Proximity's peer finder and Windows.Networking.HostName: any search fails as the phone's does while Bluetooth is off
// (host `bluetooth off`); asked for paired Bluetooth devices (the "Bluetooth:Paired" identity), it finds this phone's paired devices; other peers, none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PhoneStandIn;
using Windows.Foundation;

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

        /// <summary>The devices paired with this phone: name and Bluetooth address, in brackets as the phone gives it.</summary>
        private static readonly (string Name, string Address)[] Paired =
        {
            ("Car Kit", "(00:1A:7D:DA:71:13)"),
            ("Headset", "(30:21:4B:0C:5E:22)"),
            ("Speaker", "(5C:F3:70:8B:12:0A)")
        };

        /// <summary>The phone's answer when Bluetooth is off.</summary>
        private const int BluetoothOff = unchecked((int)0x8007048F);

        public static void Start() { }

        public static IAsyncOperation<IReadOnlyList<PeerInformation>> FindAllPeersAsync()
        {
            if (!Handset.BluetoothOn)
                return Task.FromException<IReadOnlyList<PeerInformation>>(new Exception("Bluetooth is turned off.") { HResult = BluetoothOff }).AsAsyncOperation();
            if (!AlternateIdentities.ContainsKey("Bluetooth:Paired"))
                return Task.FromResult<IReadOnlyList<PeerInformation>>(new List<PeerInformation>()).AsAsyncOperation();
            IReadOnlyList<PeerInformation> paired = Paired.Select(d => new PeerInformation(d.Name, new HostName(d.Address))).ToList();
            return Task.FromResult(paired).AsAsyncOperation();
        }
    }
}
