/*
 * Reads a JSON localization package from the app's Strings folder and serves dialog strings and
 * images chosen by device. GetString reloads the file through LoadLocalization on every call,
 * which rebuilds the shared LocalizationDict. It then looks up the device, the language and the
 * key, falling back to English and finally to an empty string. Device ids map to one of two keys:
 * the Ixtarel id selects its own strings and image, and every other id uses the default ones.
 */
using Calbelia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace LanbeTro.Helpers
{
    public static class ConfigDialogConstants
    {
        public static string LocalizationFilePath { get; set; } = $@"{SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CurrentAppLocation)}\Strings\{LocalizationFileName}";
        public static string ForceShowDialogAgainFlag = "ForceShowDialogAgain";
        /// <summary>
        /// Overwritten from the package's ForceShowDialogAgain value each time LoadLocalization
        /// reads it.
        /// </summary>
        public static bool ForceShowDialogAgain = false;
        public static string DefaultImageFileName = "configdialogdefaultimage.png";
        public static string IxtarelImageFileName = "configdialogtravaimage.png";
        public static string Strings = "strings";
        public const string HyperLink1 = "Link1";
        public const string HyperLink2 = "Link2";
        public const string HyperLink3 = "Link3";
        public const string HyperLink4 = "Link4";
        public const string HyperLink5 = "Link5";
        public const string Default_Device = "default";
        /// <summary>
        /// The device key used in the JSON is the Ixtarel numeric id written in hex without the 0x
        /// prefix.
        /// </summary>
        public const string Ixtarel_Device = "6b350";
        public const string LocalizationFileName = "configdialogpackage.json";
        public const uint Ixtarel_DeviceId = 0x6b350;
    }

    /// <summary>
    /// Loads the localized strings and images of the configuration dialog
    /// from the application's Strings folder.
    /// </summary>
    public static class ConfigDialogHelper
    {
        /// <summary>
        /// Nested as device key, then language code, then string key to text; it stays null until a
        /// load reaches the point of rebuilding it.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Dictionary<string, string>>> LocalizationDict
        {
            get; private set;
        }

        public static bool LoadLocalization()
        {
            if (File.Exists(ConfigDialogConstants.LocalizationFilePath))
            {
                try
                {
                    // Expected shape: a top-level ForceShowDialogAgain boolean and a strings
                    // object of device objects, each holding language objects of key-to-text
                    // pairs. Malformed JSON or a missing strings section ends in the catch below,
                    // which returns false.
                    JObject jObject = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(ConfigDialogConstants.LocalizationFilePath));
                    ConfigDialogConstants.ForceShowDialogAgain = jObject[ConfigDialogConstants.ForceShowDialogAgainFlag].Value<bool>();
                    JObject stringsJsonObject = jObject[ConfigDialogConstants.Strings].ToObject<JObject>();

                    LocalizationDict = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
                    foreach (KeyValuePair<string, JToken> deviceKeyValue in stringsJsonObject)
                    {
                        // Each device and language token is written back to JSON text and parsed
                        // again, so every language entry must be a flat object of string values.
                        JObject deviceJsonObject = JsonConvert.DeserializeObject<JObject>(deviceKeyValue.Value.ToString());
                        Dictionary<string, Dictionary<string, string>> deviceLocalizationDict = new Dictionary<string, Dictionary<string, string>>();
                        foreach (KeyValuePair<string, JToken> localizationKeyValue in deviceJsonObject)
                        {
                            Dictionary<string, string> localizationDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(localizationKeyValue.Value.ToString());
                            deviceLocalizationDict.Add(localizationKeyValue.Key, localizationDict);
                        }
                        LocalizationDict.Add(deviceKeyValue.Key, deviceLocalizationDict);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    GarlanixTracer.TraceError($"LoadLocalization from json file: exception: {e.Message}");
                    return false;
                }
            }

            return false;
        }

        public static string GetString(string key, string lang, uint deviceId)
        {
            string device = ConfigDialogConstants.Default_Device;
            if (deviceId == ConfigDialogConstants.Ixtarel_DeviceId)
            {
                device = ConfigDialogConstants.Ixtarel_Device;
            }

            // The file is read and parsed again on every call, so edits to it take effect on the
            // next lookup. A missing or unreadable file yields an empty string.
            if (LoadLocalization())
            {
                Dictionary<string, Dictionary<string, string>> deviceLocalizationDict;
                if (LocalizationDict.TryGetValue(device, out deviceLocalizationDict))
                {
                    Dictionary<string, string> localizationDict;
                    string localizedString;
                    // Example: lang "fr-CA" looks in "fr". A key missing there is retried in "en"
                    // before the method gives up with an empty string.
                    if (deviceLocalizationDict.TryGetValue(GetLocaleLang(lang), out localizationDict) && localizationDict.TryGetValue(key, out localizedString))
                    {
                        return localizedString;
                    }

                    string enLocalizedString;
                    if (deviceLocalizationDict.TryGetValue("en", out localizationDict) && localizationDict.TryGetValue(key, out enLocalizedString))
                    {
                        return enLocalizedString;
                    }
                }

                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Keeps the region only for the four listed Portuguese and Chinese variants. Anything else
        /// is cut at the first hyphen, so "de-AT" becomes "de" and "en" stays "en". A null lang
        /// throws at the split.
        /// </summary>
        private static string GetLocaleLang(string lang)
        {
            if (lang == "pt-BR" || lang == "pt-PT" || lang == "zh-CN" || lang == "zh-TW")
            {
                return lang;
            }
            return lang.Split('-')[0];
        }

        public static string GetImagePath(uint deviceId)
        {
            string imagePath = string.Empty;
            if (deviceId == ConfigDialogConstants.Ixtarel_DeviceId)
            {
                imagePath = $@"{SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CurrentAppLocation)}" + "\\Strings\\" + ConfigDialogConstants.IxtarelImageFileName;
            }
            else
            {
                imagePath = $@"{SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CurrentAppLocation)}" + "\\Strings\\" + ConfigDialogConstants.DefaultImageFileName;
            }

            // A missing image gives an empty string, not null, so callers test for empty.
            if (!File.Exists(imagePath))
            {
                return string.Empty;
            }

            return imagePath;
        }
    }
}
