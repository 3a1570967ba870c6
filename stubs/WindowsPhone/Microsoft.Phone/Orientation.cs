// Stand-in of Microsoft.Phone.Controls' orientation change and of the phone's vibration and maker (Microsoft.Devices, Microsoft.Phone.Info).
using System;
using PhoneStandIn;

namespace Microsoft.Phone.Controls
{
    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation) { Orientation = orientation; }
        public PageOrientation Orientation { get; private set; }
    }
}

namespace Microsoft.Devices
{
    /// <summary>A vibration is printed as a `vibrate` line with its length.</summary>
    public sealed class VibrateController
    {
        private VibrateController() { }

        public static VibrateController Default { get; } = new VibrateController();

        public void Start(TimeSpan duration)
        {
            Handset.Print("vibrate", (int)duration.TotalMilliseconds + "ms");
        }

        public void Stop() { }
    }
}

namespace Microsoft.Phone.Info
{
    public static partial class DeviceStatus
    {
        public static string DeviceManufacturer { get { return "StandIn"; } }
    }
}
