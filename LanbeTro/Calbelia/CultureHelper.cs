/*
 * Reports the current UI culture's two-letter language and its full culture name.
 */
using System.Globalization;

namespace Calbelia
{
    public class CultureObject
    {
        public string LanguageCode { get; set; }
        public string FullNameCode { get; set; }
    }

    /// <summary>
    /// The user interface language, e.g. "en" / "en-US".
    /// </summary>
    public class CultureHelper
    {
        public static CultureHelper Instance { get; } = new CultureHelper();

        /// <summary>
        /// Built anew on each read, so it follows the calling thread's CurrentUICulture; "de-DE"
        /// gives "de" and "de-DE".
        /// </summary>
        public CultureObject CultureObject => new CultureObject
        {
            LanguageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
            FullNameCode = CultureInfo.CurrentUICulture.Name
        };
    }
}
