// Stand-in of Microsoft.Devices.VibrateController: the phone prints how long it vibrates.
using System;
using PhoneStandIn;

namespace Microsoft.Devices
{
    public sealed class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();

        public void Start(TimeSpan duration) { Handset.Print("vibrate", (int)duration.TotalMilliseconds + " ms"); }
        public void Stop() { }
    }
}
