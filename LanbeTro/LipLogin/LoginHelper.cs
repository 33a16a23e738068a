/*
 * Offers static checks used around login: whether a host answers a ping, whether a string is an
 * email address, and a per-user flag for showing the login request dialog. The flag is a DWORD
 * under the current user's 64-bit registry view, and reading it creates the value as 0 when it is
 * absent.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Mail;
using Microsoft.Win32;

namespace LanbeTro.LipLogin
{
    public static class LoginHelper
    {
        private const string _showLoginRegistryPath = @"SOFTWARE\Calbelia\FenleRix";
        private const string _showLoginRegistryKey = "ShowLoginRequestDialog";

        /// <summary>
        /// Pings only the host part of the URL and waits up to 3000 ms; a failed reply, a timeout
        /// or an exception gives false. The Uri is parsed before the try, so a malformed string
        /// throws to the caller.
        /// </summary>
        public static bool IsServerRunning(string server)
        {
            GarlanixTracer.TraceInformation("Start");

            Uri uri = new Uri(server);
            string hostname = uri.Host;
            bool pingStatus = false;

            try
            {
                using (Ping pingRequest = new Ping())
                if (pingRequest.Send(hostname, 3 * 1000).Status == IPStatus.Success)
                {
                    return true;
                }
            }
            catch
            {
            }
            return pingStatus;
        }
        public static bool IsCalbeliaServerRunning()
        {
            return LoginHelper.IsServerRunning("http://www.calbelia.com");
        }

        public static bool IsLIDSServerRunning()
        {
            return LoginHelper.IsServerRunning("http://www.calbelia.com");
        }

        public static bool IsRavigaServerRunning()
        {
            return LoginHelper.IsServerRunning("http://www.calbelia.com");
        }

        public static bool IsValidEmail(string email)
        {
            bool isEmail = false;

            try
            {
                MailAddress address = new MailAddress(email);
                if (address.Address == email)
                {
                    RegexUtilities regex = new RegexUtilities();
                    isEmail = regex.IsValidEmail(email);
                }
            }
            catch
            {

            }
            GarlanixTracer.TraceInformation($"Is email ({email}) valid: {isEmail}");
            return isEmail;
        }

        /// <summary>
        /// Reading never throws: a missing value is created as 0 and read as false, and any
        /// registry error also gives false.
        /// </summary>
        public static bool ShowLoginRequest
        {
            get => GetLoginRequestFlag();
            set => SetLoginRequestFlag(value);

        }

        private static void SetLoginRequestFlag(bool flag)
        {
            try
            {
                using (RegistryKey rKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                {
                    using (RegistryKey sKey = rKey.OpenSubKey(_showLoginRegistryPath, true))
                    {
                        sKey.SetValue(_showLoginRegistryKey, flag ? 1 : 0);
                    }
                }
            }
            catch (Exception ex)
            {
                GarlanixTracer.TraceError($"Exception: {ex}");
            }
        }

        private static bool GetLoginRequestFlag()
        {
            try
            {
                using (RegistryKey rKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                {
                    using (RegistryKey sKey = rKey.OpenSubKey(_showLoginRegistryPath, true))
                    {
                        object flag = sKey.GetValue(_showLoginRegistryKey, null);
                        if (flag != null)
                        {
                            // Convert.ToBoolean treats any nonzero stored number as true, so 1
                            // gives true and 0 gives false.
                            return Convert.ToBoolean(flag);
                        }
                        sKey.SetValue(_showLoginRegistryKey, 0, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception ex)
            {
                GarlanixTracer.TraceError($"Exception: {ex}");
            }
            return false;
        }
    }
}
