/*
 * Shared font-size constants for specific pages, plus helpers that report whether the current
 * thread's UI culture is exactly English (US), Spanish (Spain) or French (France).
 */
namespace DalvoNor.HelperClasses
{
    public class ConstantsFontSize
    {
        public const int AboutPageNormalFont = 60;
        public const int AboutPageResizeFont = 43;
        public const int AboutPageFrenchResizeFont = 36;

        public const int NokiaMusicPageTitleFontSize = 48;
        public const int WriteTagPageTitleFontSize = 55;

        /// <summary>
        /// Compares the full culture name, so "en-GB" returns false; the Spanish and French checks
        /// below work the same way with "es-ES" and "fr-FR".
        /// </summary>
        public static bool IsItEnglish()
        {
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "en-US")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsItSpanish()
        {
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "es-ES")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool IsItFrench()
        {
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "fr-FR")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
