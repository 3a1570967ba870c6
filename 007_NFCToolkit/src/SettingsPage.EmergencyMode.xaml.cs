using Microsoft.Phone.Controls;

namespace NFCToolkit
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        /// <summary>
        /// Switches emergency mode on or off, as a custom profile's "Emergency Mode" asks from a tag.
        /// </summary>
        public static void ToggleEmergencyMode()
        {
            App.ModeStringFromNFC = App.ModeStringFromNFC == "emergencyMode" ? "normalMode" : "emergencyMode";
            App.ModeString = App.ModeStringFromNFC;
        }
    }
}
