using NFCLegoRobot.Resources;

namespace NFCLegoRobot
{
	/// <summary>
	/// Provides access to string resources.
	/// </summary>
	public class LocalizedStrings
	{
        private static AppResources _localizedResources = new AppResources();

        /// <summary>
        /// Instance getter over one static AppResources, so XAML bindings on any page share the
        /// same resources.
        /// </summary>
        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
