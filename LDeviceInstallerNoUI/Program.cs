/*
 * Writes per-user registry settings for a silent install, then creates a named global mutex and
 * releases it. Main runs startSilentInstall first, which reads a DeveloperMode value from the
 * user's hive and writes analytics values. Only after that does it touch the mutex through
 * MutexHelper. The hive is found by a SID looked up through WMI, falling back to
 * HKEY_CURRENT_USER.
 */
using LDeviceInstaller.Util;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Timers;
using System.Windows;

namespace LDeviceInstallerNoUI
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            startSilentInstall(args);
            // The bool result is ignored; if a mutex with this name already exists, nothing is
            // added for ReleaseAll to release.
            MutexHelper.RegisterMessage(MutexHelper.Messages.Open);
            MutexHelper.ReleaseAll();
            Console.WriteLine("finished assiging reg keys, install will continue");

        }

        /// <summary>
        /// Always returns 0; errors in mockWelcomeScreen are swallowed, but registry errors in
        /// mockAnalytics reach Main.
        /// </summary>
        public static int startSilentInstall(string[] args)
        {

            mockWelcomeScreen();
            mockAnalytics(args);
             
            return 0;
        }

        private static void mockAnalytics(string[] args)
        {
            string analyticsKey = @"SOFTWARE\Calbelia\FenleRix\Analytics";
            string enabledValueName = "Enabled";

            RegistryKey key;

            string hideAnalyticsKeyName = "HideAnalytics";
            key = Registry.CurrentUser.CreateSubKey(analyticsKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            key.SetValue(enabledValueName, "0");
            // Any argument containing "false" in any letter case hides analytics, e.g.
            // "/Analytics=FALSE" gives HideAnalytics "1"; both values are stored as strings.
            string hideAnalytics = args.Where(q => q.ToLower().Contains("false")).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(hideAnalytics))
            {
                key.SetValue(hideAnalyticsKeyName, "1");
            }
            else
            {
                key.SetValue(hideAnalyticsKeyName, "0");
            }
            key.Close();
        }

        private static void mockWelcomeScreen()
        {
            try
            {
                string baseKey = "";
                string staticRegistryPath = "";
                string userSid = GetCurrentUserSID();
                // A null SID from an empty WMI result throws here and lands in the empty catch.
                if (userSid.CompareTo("") != 0)
                {
                    baseKey = "HKEY_USERS\\" + userSid;
                    staticRegistryPath = baseKey + "\\SOFTWARE\\Calbelia\\FenleRix";
                }
                else
                {
                    staticRegistryPath = @"HKEY_CURRENT_USER\SOFTWARE\Calbelia\FenleRix";
                }
                string keyName = "DeveloperMode";
                // GetValue returns the default 0 when the value is missing but null when the key
                // is missing, and the cast then throws into the catch.
                int currentMode = (int)Registry.GetValue(staticRegistryPath, keyName, 0);
            }
            catch { }
        }

        
        /// <summary>
        /// Reads the interactive user name from WMI and translates it to a SID string; with several
        /// rows the last wins, a missing user name throws and yields "", and no rows leaves null.
        /// </summary>
        private static string GetCurrentUserSID()
        {
            string targetUser = null;
            try
            {
                string query = "SELECT * FROM Win32_ComputerSystem";
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection collection = searcher.Get();
                foreach (ManagementObject managementObject in collection)
                {
                    string username = managementObject["username"].ToString();
                    NTAccount userAccount = new NTAccount(username);
                    SecurityIdentifier securityIdentifier =
                        (SecurityIdentifier)userAccount.Translate(typeof(SecurityIdentifier));
                    targetUser = securityIdentifier.ToString();
                }
            }
            catch (Exception)
            {
                targetUser = "";
            }
            return targetUser;
        }
    }
}
