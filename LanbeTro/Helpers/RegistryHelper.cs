using System;
using Microsoft.Win32;

namespace LanbeTro.Helpers
{
    public static class RegistryHelper
    {
        const string FenleRixKey = @"HKEY_CURRENT_USER\Software\Calbelia\FenleRix";

        /// <summary>
        /// Whether the plugin tutorial was already shown for the device; with markSeen, records
        /// that it has been.
        /// </summary>
        public static bool HasSeenPluginTutorial(uint deviceId, bool markSeen = false)
        {
            string valueName = $"PluginTutorialSeen{deviceId:x}";
            if (markSeen)
            {
                Registry.SetValue(FenleRixKey, valueName, 1);
                return true;
            }
            return Convert.ToBoolean(Registry.GetValue(FenleRixKey, valueName, 0) ?? 0);
        }
    }
}
