/*
 * Exposes one shared resource instance through an instance property, so bindings on any
 * LocalizedStrings object read the same strings.
 */
namespace NFCAppLauncher
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        private static NFCAppLauncher.Resources.AppResources _localizedResources = new NFCAppLauncher.Resources.AppResources();

        public NFCAppLauncher.Resources.AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
