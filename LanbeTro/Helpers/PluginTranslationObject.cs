using System.Collections.Generic;

namespace LanbeTro.Helpers
{
    /// <summary>
    /// Holds a plugin's translated strings; the list starts empty rather than null.
    /// </summary>
    public class PluginTranslationObject
    {
        public List<LocalizedString> LocalizedStrings { get; set; }

        /// <summary>
        /// Constructor for the plugin translation object
        /// </summary>
        public PluginTranslationObject()
        {
            LocalizedStrings = new List<LocalizedString>();
        }
    }
}
