/*
 * Reports connectivity state for the app. An instance probes Bluetooth asynchronously and records
 * the outcome in bth. A static method treats the device as online if any network or location
 * indicator looks active.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Net.NetworkInformation;
using System.Device.Location;
using Windows.Networking.Proximity;

namespace DalvoNor.HelperClasses
{
    public class CheckForFlightMode
    {
        /// <summary>
        /// Written by FindPaired after the peer search completes, so it may still hold its previous
        /// value when read right after checkBlueTooth.
        /// </summary>
        public bool bth; // to check bluetooth or wifi.
        /// <summary>
        /// Returns immediately, because FindPaired is async void and cannot be awaited.
        /// </summary>
        public void checkBlueTooth()
        {
            FindPaired();
        }
        private async void FindPaired()
        {
            // Peer discovery must be started before FindAllPeersAsync can be called.
            PeerFinder.Start();//this statement //Need startng before accesing FindAllPeersAsync()
            try
            {
                var peers = await PeerFinder.FindAllPeersAsync(); //access BlueTooth location//might need ID_CAP_PROXIMITY capable https://msdn.microsoft.com/en-us/library/windows/apps/jj603604%28v=vs.105%29.aspx
                this.bth = true;
            }
            catch (Exception ex)
            {
                // Only this HResult sets bth to false; any other exception leaves bth unchanged.
                if (ex.HResult == unchecked((int)0x8007048F))
                {
                    this.bth = false;
                    // Bluetooth or Wi-Fi is off. Handle gracefully.
                }
            }
        }
        /// <summary>
        /// Returns true if any single check passes. It also returns true when the location watcher
        /// status is neither Disabled nor Ready, for example Initializing or NoData.
        /// </summary>
        public static bool CheckNetwork()
        {
            bool flag = false;//To check Network is alive or not
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                flag = true;
            }
            if (DeviceNetworkInformation.IsNetworkAvailable)
            {
                flag = true;
            }
            if (DeviceNetworkInformation.IsCellularDataEnabled)
            {
                flag = true;
            }
            if (DeviceNetworkInformation.IsWiFiEnabled)
            {
                flag = true;
            }
            if (DeviceNetworkInformation.IsCellularDataRoamingEnabled)
            {
                flag = true;
            }

            GeoCoordinateWatcher watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
            if (watcher.Status != GeoPositionStatus.Disabled && watcher.Status != GeoPositionStatus.Ready)
            {
                flag = true;
            }



            return flag;
        }


    }
}
