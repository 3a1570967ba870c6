// Stand-in of the phone's running-in-background event and device name, as Application Insights reads them.
using System;

namespace Microsoft.Phone.Shell
{
    public sealed class RunningInBackgroundEventArgs : EventArgs { }

    public partial class PhoneApplicationService
    {
        public event EventHandler<RunningInBackgroundEventArgs> RunningInBackground;
    }
}

namespace Microsoft.Phone.Info
{
    public static partial class DeviceStatus
    {
        public static string DeviceName { get { return "StandIn Phone"; } }
    }
}
