/*
 * Works out which Windows release the process runs on, both as a display string and as a number.
 * Both version methods start from Environment.OSVersion. For major versions 6 and 10 they also
 * read ProductName and CurrentBuild under the HKLM CurrentVersion key and treat build 22000 and
 * above as Windows 11. getDoubleOsVersion also honors a ForceOSVersion override under HKCU and
 * checks the WMI caption, which GetWMIOsCaptionValue caches in WMI_OS_CAPTION after the first
 * query. getFriendlyOsVersion appends the service pack and the bitness from getOSArchitecture.
 */
using Calbelia;
using Microsoft.Win32;
using System;
using System.Management;

namespace LanbeTro.Helpers
{
    public static class OsVersionHelper
    {
        /// <summary>
        /// Cache for GetWMIOsCaptionValue. An empty value means not yet queried, so an empty
        /// caption makes every call query WMI again.
        /// </summary>
        public static string WMI_OS_CAPTION = string.Empty;

        public static int getOSArchitecture()
        {
            // A 32-bit process on 64-bit Windows sees x86 here and the OS's own value in PROCESSOR_ARCHITEW6432.
            string pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") ?? Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            // Only the first three letters are compared, ignoring case: "x86" or a missing
            // variable gives 32, while "AMD64" or "ARM64" gives 64.
            return string.IsNullOrEmpty(pa) || String.Compare(pa, 0, "x86", 0, 3, true) == 0 ? 32 : 64;
        }

        public static string getFriendlyOsVersion()
        {
            var os = Environment.OSVersion;
            var ver = os.Version;
            string osName = "";
            // Names are built without the "Windows " prefix, which is added at the end only when
            // some branch has set a name.
            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    switch (ver.Minor)
                    {
                        case 0:
                            osName = "95";
                            break;

                        case 10:
                            if (ver.Revision.ToString() == "2222A")
                                osName = "98SE";
                            else
                                osName = "98";
                            break;

                        case 90:
                            osName = "Me";
                            break;

                        default:
                            break;
                    }
                    break;
                case PlatformID.Win32NT:
                    switch (ver.Major)
                    {
                        case 3:
                            osName = "NT 3.51";
                            break;

                        case 4:
                            osName = "NT 4.0";
                            break;

                        case 5:
                            if (ver.Minor == 0)
                                osName = "2000";
                            else
                                osName = "XP";
                            break;

                        case 6:
                            // ProductName and CurrentBuild let a 6.x version reported by the
                            // runtime still come out as Windows 10 or 11. For example, ProductName
                            // "Windows 10 Pro" with CurrentBuild "22631" yields "11.0".
                            RegistryKey rk1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                            if (rk1 != null)
                            {
                                string win10 = (String)rk1.GetValue("ProductName");
                                if (win10.StartsWith("Windows 10"))
                                {
                                    string build = (String)rk1.GetValue("CurrentBuild");
                                    int buildVal = 0;
                                    if (!String.IsNullOrEmpty(build))
                                    {
                                        Int32.TryParse(build, out buildVal);
                                        if (buildVal != 0 && buildVal < 22000)
                                        {
                                            osName = "10.0";
                                        }
                                        else if (buildVal != 0 && buildVal >= 22000)
                                        {
                                            osName = "11.0";
                                        }
                                    }
                                    if (osName != "")
                                    {
                                        // Leaves the inner switch once the build has decided the
                                        // name. A missing or unparsable build leaves osName empty
                                        // and falls through to the minor-version names below.
                                        break;
                                    }
                                }
                                else if (win10.StartsWith("Windows 11"))
                                {
                                    // This branch yields "11", not the "11.0" that the build check
                                    // and the major 10 and 11 cases produce.
                                    osName = "11";
                                    break;
                                }
                            }
                            // Minors 0 to 3 map to Vista, 7, 8 and 8.1; any other minor leaves the
                            // name empty.
                            if (ver.Minor == 0)
                                osName = "Vista";
                            else if (ver.Minor == 1)
                                osName = "7";
                            else if (ver.Minor == 2)
                                osName = "8";
                            else if (ver.Minor == 3)
                                osName = "8.1";
                            break;

                        case 10:
                            // Only 10.0 gets a name here, and only when ProductName starts with
                            // "Windows 10" (with a usable build) or "Windows 11". Otherwise the
                            // name stays empty and the method returns an empty string.
                            if (ver.Minor == 0)
                            {
                                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                                String win10 = (String)rk.GetValue("ProductName");
                                if (win10.StartsWith("Windows 10"))
                                {
                                    string build = (String)rk.GetValue("CurrentBuild");
                                    int buildVal = 0;
                                    if (!String.IsNullOrEmpty(build))
                                    {
                                        Int32.TryParse(build, out buildVal);
                                        if (buildVal != 0 && buildVal < 22000)
                                        {
                                            osName = "10.0";
                                        }
                                        else if (buildVal != 0 && buildVal >= 22000)
                                        {
                                            osName = "11.0";
                                        }
                                    }
                                }
                                if (win10.StartsWith("Windows 11"))
                                {
                                    osName = "11.0";
                                }
                            }
                            break;

                        case 11:
                            if (ver.Minor == 0)
                            {
                                osName = "11.0";
                            }

                            break;
                    }
                    break;
            }
            // Example: XP on a 32-bit OS with "Service Pack 3" gives "Windows XP Service Pack 3
            // 32-bit"; an unrecognised version returns an empty string.
            if (osName != "")
            {
                osName = "Windows " + osName;
                if (os.ServicePack != "")
                {
                    osName += " " + os.ServicePack;
                }

                osName += " " + getOSArchitecture() + "-bit";
            }
            return osName;
        }

        //This function is needed since there are differences in how to query these OS's on different versions of Windows.
        //Rather than code many version specfic calls to WIN32 APIs it makes much more sense to simply manage the OSVersionInfo struct oursevles.
        public static double getDoubleOsVersion()
        {
            var os = Environment.OSVersion;
            var ver = os.Version;
            double ver2Return = -1; //set a default that fails in case our code is not changed on a new OS release.
            bool override_flag = false;

            // A ForceOSVersion value under this key replaces the runtime version for the switch
            // below. A missing value throws on ToString and is treated as empty.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("Software\\Calbelia\\FenleRix");
            if (rk != null)
            {
                string osVer;
                try
                {
                    osVer = rk.GetValue("ForceOSVersion").ToString().Trim();
                }
                catch (Exception)
                {
                    osVer = "";
                }

                if (osVer.Length > 0)
                {
                    // Each dot-separated part must be a whole number, and the full string must be
                    // a valid invariant-culture double, since these conversions sit outside the
                    // try. For example, "6.1" sets ver to 6.1 and ver2Return to 6.1.
                    string[] vers = osVer.Split('.');
                    int iMaj = 0;
                    int iMin = 0;
                    if (vers.Length != 0)
                    {
                        iMaj = Convert.ToInt32(vers[0]);
                        if (vers.Length > 1)
                        {
                            iMin = Convert.ToInt32(vers[1]);
                        }

                        ver = new Version(iMaj, iMin);
                        ver2Return = Convert.ToDouble(osVer, System.Globalization.CultureInfo.InvariantCulture);
                        // The flag only skips the registry lookup for major 6, so a forced "6.1"
                        // returns 7 rather than being turned into 10 or 11 by the registry.
                        override_flag = true;
                    }
                }
            }

            // This check runs before the switch and ignores any forced version, so a caption
            // containing "Windows 11" returns 11 even when ForceOSVersion is set.
            var caption = GetWMIOsCaptionValue();
            if (caption.Contains("Windows 11"))
            {
                return 11;
            }

            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    // Windows 9x has no numeric mapping here; only a forced version gives anything
                    // other than -1.
                    return ver2Return;

                case PlatformID.Win32NT:
                    switch (ver.Major)
                    {
                        case 3:
                            return 3;

                        case 4:
                            return 4;

                        case 5:
                            if (ver.Minor == 0)
                                return 5;
                            else
                                return 5.1;

                        case 6:
                            if (!override_flag)
                            {
                                RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
                                if (regKey != null)
                                {
                                    string win10 = (string)regKey.GetValue("ProductName");
                                    if (win10.StartsWith("Windows 10"))
                                    {

                                        string build = (string)regKey.GetValue("CurrentBuild");
                                        int buildVal = 0;
                                        if (!string.IsNullOrEmpty(build))
                                        {
                                            Int32.TryParse(build, out buildVal);
                                            if (buildVal != 0 && buildVal < 22000)
                                            {
                                                return 10.0;
                                            }
                                            else if (buildVal != 0 && buildVal >= 22000)
                                            {
                                                return 11.0;
                                            }
                                        }
                                    }
                                    else if (win10.StartsWith("Windows 11"))
                                    {
                                        return 11.0;
                                    }
                                }
                            }
                            // Minors 0 to 3 map to 6, 7, 8 and 8.1; any other minor breaks out to
                            // the default or forced value.
                            if (ver.Minor == 0)
                                return 6;
                            else if (ver.Minor == 1)
                                return 7;
                            else if (ver.Minor == 2)
                                return 8;
                            else if (ver.Minor == 3)
                                return 8.1;
                            break;

                        case 10:
                            // Unlike major 6, this lookup runs even when a version is forced, so a
                            // forced "10.0" still reports 11 on build 22000 or later.
                            if (ver.Minor == 0)
                            {
                                RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");

                                if (regKey != null)
                                {
                                    string win10 = (string)regKey.GetValue("ProductName");
                                    if (win10.StartsWith("Windows 10"))
                                    {
                                        string build = (string)regKey.GetValue("CurrentBuild");
                                        int buildVal = 0;
                                        if (!string.IsNullOrEmpty(build))
                                        {
                                            Int32.TryParse(build, out buildVal);
                                            if (buildVal != 0 && buildVal < 22000)
                                            {
                                                return 10.0;
                                            }
                                            else if (buildVal != 0 && buildVal >= 22000)
                                            {
                                                return 11.0;
                                            }
                                        }
                                    }
                                    else if (win10.StartsWith("Windows 11"))
                                    {
                                        return 11.0;
                                    }
                                }

                            }
                            // Falls through to ver2Return, so an unmatched 10.x gives -1, or the
                            // forced value, such as 10.5 for a forced "10.5".
                            break;

                        case 11:
                            if (ver.Minor == 0)
                                return 11.0;
                            break;
                    }
                    break;
            }
            return ver2Return;
        }

        public static string GetWMIOsCaptionValue()
        {
            // The first call runs the Win32_OperatingSystem query and keeps the Caption of the
            // last object returned; later calls reuse the cached text.
            if (string.IsNullOrEmpty(WMI_OS_CAPTION))
            {
                var caption = string.Empty;
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        caption = obj.Properties["Caption"].Value.ToString();
                    }
                }
                WMI_OS_CAPTION = caption;
            }
            return WMI_OS_CAPTION;
        }
    }
}
