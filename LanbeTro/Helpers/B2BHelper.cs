using System;
using Microsoft.Win32;

namespace LanbeTro.Helpers
{
    /// <summary>
    /// Reads optional policy flags from HKLM. Each reader opens the key on every call, so a
    /// registry change takes effect on the next call without a restart.
    /// </summary>
    public static class B2BHelper
    {
        private const string B2B_ADVANCED_FEATURES_REGISTRY_PATH = @"SOFTWARE\Calbelia\FenleRix\B2B";
        private const string FLOW_DISABLED_REGISTRY_KEY = "DisableFlow";
        private const string AUTO_UPDATE_DISABLED_REGISTRY_KEY = "DisableUpdate";
        private const string QUIET_INSTALLATION_REGISTRY_KEY = "QuietInstall";
        private const string ANALYTICS_DISABLED_REGISTRY_KEY = "DisableAnalytics";
        private const string SSO_DISABLED_REGISTRY_KEY = "DisableSSO";

        /// <summary>
        /// Gets whether Flow is disabled or not.
        /// </summary>
        /// <returns>
        /// True if the DisableFlow value under HKLM is set to true; otherwise false.
        /// </returns>
        public static bool IsFlowDisabled()
        {
            try
            {
                // The 64-bit view is forced so a 32-bit process reads the same key as a 64-bit one
                // instead of the WOW6432Node redirect.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey subkey = key.OpenSubKey(B2B_ADVANCED_FEATURES_REGISTRY_PATH))
                {
                    // A missing key means no policy was set, and the method falls through to
                    // false.
                    if (subkey != null)
                    {
                        // A null default tells an absent value apart from one that is present.
                        object disableFlow = subkey.GetValue(FLOW_DISABLED_REGISTRY_KEY, defaultValue: null);
                        if (disableFlow != null)
                        {
                            // A DWORD gives false for 0 and true for any nonzero value. Strings
                            // must be "True" or "False" in any case. Other strings such as "1"
                            // throw FormatException, and binary data throws InvalidCastException;
                            // both are caught and give false.
                            return Convert.ToBoolean(disableFlow);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceError($"IsFlowDisabled() - Exception : {e.Message}");
                GarlanixTracer.TraceException(e);
            }

            // Reached when the key is missing, the value is missing or the conversion fails, so
            // every flag is off unless set explicitly.
            return false;
        }

        /// <summary>
        /// Gets whether Auto Update is disabled or not.
        /// </summary>
        /// <returns>
        /// True if the DisableUpdate value under HKLM is set to true; otherwise false.
        /// </returns>
        public static bool IsUpdateDisabled()
        {
            try
            {
                // Same lookup as IsFlowDisabled, so it has the same value rules: nonzero DWORD or
                // "True" gives true, and any failure gives false.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey subkey = key.OpenSubKey(B2B_ADVANCED_FEATURES_REGISTRY_PATH))
                {
                    if (subkey != null)
                    {
                        object disableUpdate = subkey.GetValue(AUTO_UPDATE_DISABLED_REGISTRY_KEY, defaultValue: null);
                        if (disableUpdate != null)
                        {
                            return Convert.ToBoolean(disableUpdate);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceError($"IsUpdateDisabled() - Exception : {e.Message}");
                GarlanixTracer.TraceException(e);
            }

            return false;
        }

        /// <summary>
        /// Gets whether quiet installation is enabled or not.
        /// </summary>
        /// <returns>
        /// True if the QuietInstall value under HKLM is set to true; otherwise false.
        /// </returns>
        public static bool IsQuietInstall()
        {
            try
            {
                // Same lookup as IsFlowDisabled, so it has the same value rules: nonzero DWORD or
                // "True" gives true, and any failure gives false.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey subkey = key.OpenSubKey(B2B_ADVANCED_FEATURES_REGISTRY_PATH))
                {
                    if (subkey != null)
                    {
                        object quietInstall = subkey.GetValue(QUIET_INSTALLATION_REGISTRY_KEY, defaultValue: null);
                        if (quietInstall != null)
                        {
                            return Convert.ToBoolean(quietInstall);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceError($"IsQuietInstall() - Exception : {e.Message}");
                GarlanixTracer.TraceException(e);
            }

            return false;
        }

        /// <summary>
        /// Gets whether analytics are disabled or not.
        /// </summary>
        /// <returns>
        /// True if the DisableAnalytics value under HKLM is set to true; otherwise false.
        /// </returns>
        public static bool IsAnalyticsDisabled()
        {
            try
            {
                // Same lookup as IsFlowDisabled, so it has the same value rules: nonzero DWORD or
                // "True" gives true, and any failure gives false.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey subkey = key.OpenSubKey(B2B_ADVANCED_FEATURES_REGISTRY_PATH))
                {
                    if (subkey != null)
                    {
                        object analyticsDisabled = subkey.GetValue(ANALYTICS_DISABLED_REGISTRY_KEY, defaultValue: null);
                        if (analyticsDisabled != null)
                        {
                            return Convert.ToBoolean(analyticsDisabled);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceError($"IsAnalyticsDisabled() - Exception : {e.Message}");
                GarlanixTracer.TraceException(e);
            }

            return false;
        }

        /// <summary>
        /// Gets whether SSO is disabled or not.
        /// </summary>
        /// <returns>
        /// True if the DisableSSO value under HKLM is set to true; otherwise false.
        /// </returns>
        public static bool IsSSODisabled()
        {
            try
            {
                // Same lookup as IsFlowDisabled, so it has the same value rules: nonzero DWORD or
                // "True" gives true, and any failure gives false.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (RegistryKey subkey = key.OpenSubKey(B2B_ADVANCED_FEATURES_REGISTRY_PATH))
                {
                    if (subkey != null)
                    {
                        object disableSSO = subkey.GetValue(SSO_DISABLED_REGISTRY_KEY, defaultValue: null);
                        if (disableSSO != null)
                        {
                            return Convert.ToBoolean(disableSSO);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceError($"IsSSODisabled() - Exception : {e.Message}");
                GarlanixTracer.TraceException(e);
            }

            return false;
        }
    }
}
