/*
 * Plain enums for accent colors, a light or dark theme, and override options covering the system
 * tray, application bars, both, or neither.
 */
namespace Microsoft.Phone.Controls
{
    public enum AccentColor
    {
        Blue,
        Brown,
        Green,
        Pink,
        Purple,
        Red,
        Teal,
        Lime,
        Magenta,
        Mango,
        NokiaBlue,
        Gray,
        OrangeUK,
        O2Blue,
    }

    public enum Theme
    {
        Light,
        Dark,
    }

    public enum ThemeManagerOverrideOptions
    {
        None,
        SystemTrayColors,
        ApplicationBarColors,
        SystemTrayAndApplicationBars,
    }
}
