using NfcInteractor.Resources;

namespace NfcInteractor
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// One shared resource instance serves every LocalizedStrings object that page bindings
        /// create.
        /// </summary>
        private static AppResources _localizedResources = new AppResources();
        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
