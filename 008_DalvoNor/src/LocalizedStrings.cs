/*
 * Exposes one static AppResources instance through an instance property, so every LocalizedStrings
 * object reads the same resources.
 */
using DalvoNor.Resources;

namespace DalvoNor
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        private static DalvoNor.Resources.AppResources _localizedResources = new DalvoNor.Resources.AppResources();

        public DalvoNor.Resources.AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
