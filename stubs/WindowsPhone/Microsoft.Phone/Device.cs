// Stand-in of Microsoft.Phone.Info and Microsoft.Phone.Net.NetworkInformation: the phone's own facts and its Wi-Fi, set by the host.
using System;
using System.Net.Sockets;
using PhoneStandIn;

namespace Microsoft.Phone.Info
{
    public static partial class DeviceStatus
    {
        public static string DeviceFirmwareVersion { get { return "StandIn.1.0"; } }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsWiFiEnabled { get { return Handset.WifiEnabled; } }
        public static bool IsNetworkAvailable { get { return Handset.WifiEnabled; } }
        public static bool IsCellularDataEnabled { get { return false; } }
        public static bool IsCellularDataRoamingEnabled { get { return false; } }
    }

    public sealed class NetworkInterfaceInfo
    {
        internal NetworkInterfaceInfo(string name) { InterfaceName = name; }
        public string InterfaceName { get; private set; }
    }

    public static class SocketExtensions
    {
        /// <summary>The interface the socket goes out on: the Wi-Fi network the host named, while Wi-Fi is on.</summary>
        public static NetworkInterfaceInfo GetCurrentNetworkInterface(this Socket socket)
        {
            return Handset.WifiEnabled ? new NetworkInterfaceInfo(Handset.WifiName) : null;
        }
    }
}
