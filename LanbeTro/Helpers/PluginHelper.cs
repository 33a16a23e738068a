using LanbeTro.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace LanbeTro.Helpers
{
    /// <summary>
    /// Static lookups that locate a supported application's executable, check its version, build
    /// its launch shortcut, pick gallery images and start the bundled installer reset tools.
    /// </summary>
    public static class PluginHelper
    {
        // Plugin GUIDs
        public const string ACROBAT_READER_PLUGIN_GUID = "131719d1-666b-4075-adab-7ab6b5255713";

        public const string ACROBAT_PLUGIN_GUID = "171d75ca-a79f-4788-9cb6-3b38c94ec13b";

        public const string EDGE_PLUGIN_GUID = "26f0bda7-21d1-43a0-8a5a-b2b7ceb8ba1f";

        public const string EDGE_CHROMIUM_PLUGIN_GUID = "dfbaf1b7-a4fe-4f9c-9806-c332d47e9224";

        public const string CHROME_PLUGIN_GUID = "26f0bda7-7562-4c58-8a25-ddb00e9ebabd";

        public const string FIREFOX_PLUGIN_GUID = "26f0bda7-f03f-4e6e-a862-fe90c126ed84";

        public const string EXCEL_PLUGIN_GUID = "4caa44eb-cdf0-4ecd-b823-38b28187e59a";

        public const string PREMIERE_PLUGIN_GUID = "5a41d08c-ea91-4958-8543-8721072c6924";

        public const string SPOTIFY_GUID = "5bca6be6-fed8-4423-b509-82de912402ee";

        public const string ILLUSTRATOR_PLUGIN_GUID = "74350dfc-af50-4c6d-a794-713241725690";

        public const string INDESIGN_PLUGIN_GUID = "847b44c9-a9c5-45f7-927a-a6e1960ad317";

        public const string GLOBAL_PLUGIN_GUID = "9ce6ef53-2501-4ecc-93fe-06a076b1695e";

        public const string POWERPOINT_PLUGIN_GUID = "abc9594a-1092-4a3a-8a1d-d05e602a10b8";

        public const string PHOTOSHOP_PLUGIN_GUID = "b230b36c-c624-40e3-a120-5486fdf4df0e";

        public const string WORD_PLUGIN_GUID = "ca7c0911-fbf7-4e87-9c23-25987358303b";

        public const string LIGHTROOM_PLUGIN_GUID = "e9710460-cf66-49a2-80ed-5ee8a1b267e5";

        public const string VLC_PLUGIN_GUID = "fa2fecf3-5cb5-4c82-a55e-9f1dbd4ca7c8";

        public const string Zoom_PLUGIN_GUID = "3a1386c9-926f-4e5a-97b9-7d500db06f51";

        public const string Teams_PLUGIN_GUID = "190ff3c4-36ad-41e6-a0b7-47c25f182ece";

        public const string WeChat_PLUGIN_GUID = "c2bc3dda-9b95-4c59-a3e7-3c3c82c4e372";

        public const string WeChatStore_PLUGIN_GUID = "5a95685e-b8ac-46d9-9e58-8683e4c3ecb1";

        public const string MsTeams_PLUGIN_GUID = "279af6a3-0913-441a-a4ac-b3692d6e7411";

        /// <summary>
        /// Returns true if the plugin is in the list of plugins that require to run the PluginInstallerUtility.exe app.
        /// </summary>
        public static List<string> RequireAdminInstallerList = new List<string>()
        {
            PluginHelper.PHOTOSHOP_PLUGIN_GUID,
            PluginHelper.PREMIERE_PLUGIN_GUID,
            PluginHelper.ILLUSTRATOR_PLUGIN_GUID,
            PluginHelper.INDESIGN_PLUGIN_GUID,
            PluginHelper.LIGHTROOM_PLUGIN_GUID,
        };

        /// <summary>
        /// Returns true if the plugin is in the list of plugins that require to run the PluginInstallerUtility.exe app.
        /// </summary>
        public static List<string> RequireInstallerList = new List<string>()
        {
            // MS Office
            PluginHelper.EXCEL_PLUGIN_GUID,
            PluginHelper.POWERPOINT_PLUGIN_GUID,
            PluginHelper.WORD_PLUGIN_GUID
        };

        /// <summary>
        /// Returns true if the plugin is in the list of plugins that require to run the KeySet.exe app.
        /// </summary>
        public static List<string> KeyInjectionList = new List<string>()
        {
            // Browsers: Chrome, Edge, Firefox
            PluginHelper.CHROME_PLUGIN_GUID,
            PluginHelper.EDGE_PLUGIN_GUID,
            PluginHelper.EDGE_CHROMIUM_PLUGIN_GUID,
            PluginHelper.FIREFOX_PLUGIN_GUID,
            
            PluginHelper.SPOTIFY_GUID,
            PluginHelper.VLC_PLUGIN_GUID,

            // Acrobat plugins
            PluginHelper.ACROBAT_PLUGIN_GUID,
            PluginHelper.ACROBAT_READER_PLUGIN_GUID,

            // Zoom
            PluginHelper.Zoom_PLUGIN_GUID,

            // Teams
            PluginHelper.Teams_PLUGIN_GUID,

            // WeChat
            PluginHelper.WeChat_PLUGIN_GUID,

            // WeChat Store
            PluginHelper.WeChatStore_PLUGIN_GUID,

            // MS Teams
            PluginHelper.MsTeams_PLUGIN_GUID,
        };

        // This is a list of known folders for specific plugins we want to scan FIRST instead of Desktop and Start menu.
        // These are the actual full folder paths on the user's machines.
        private static readonly List<string> KnownFolderList = new List<string>
        {
            @"C:\Program Files\Microsoft Office\root\Office16\",
            @"C:\Program Files (x86)\Microsoft Office\root\Office16\",
            @"C:\Program Files\Microsoft Office 16\ClientX86\Root\Office16\",
            @"C:\Program Files (x86)\Microsoft Office 16\ClientX64\Root\Office16\",

            @"C:\Program Files\Microsoft Office\Office15\",
            @"C:\Program Files (x86)\Microsoft Office\Office15\",
            @"C:\Program Files\Microsoft Office 15\ClientX86\Root\Office15\",
            @"C:\Program Files (x86)\Microsoft Office 15\ClientX64\Root\Office15\",

            @"C:\Program Files\Microsoft Office\Office14\",
            @"C:\Program Files (x86)\Microsoft Office\Office14\",
            @"C:\Program Files\Microsoft Office 14\ClientX86\Root\Office14\",
            @"C:\Program Files (x86)\Microsoft Office 14\ClientX64\Root\Office14\",

            @"c:\Program Files\Adobe\Adobe Lightroom Classic CC\",

            Environment.ExpandEnvironmentVariables("%appdata%"),

            @"c:\Program Files\Adobe\",

            // WECHAT PATH: C:\Program Files\WindowsApps\TencentWeChatLimited.forWindows10_2.6.3.0_x86__sdtnhv12zgd7a\WeChatStore
            @"C:\Program Files\WindowsApps\TencentWeChatLimited.forWindows10_2.6.3.0_x86__sdtnhv12zgd7a\WeChatStore",

            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Programs\Accessories",
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar",
            Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\Teams\current",
            @"C:\Program Files\WindowsApps\MicrosoftTeams_21323.200.1078.109_x64__8wekyb3d8bbwe",
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\WindowsApps",
        };

        private static readonly List<string> SpecialFolderList = new List<string>
        {
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
            Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu),
            Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Programs\Accessories",
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Microsoft\Internet Explorer\Quick Launch\User Pinned\TaskBar",
            @"C:\Program Files\WindowsApps\TencentWeChatLimited.forWindows10_2.6.3.0_x86__sdtnhv12zgd7a\WeChatStore",
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\Teams\current",
        };

        #region Get Application EXE Path Methods
        /// <summary>
        /// Admin membership is checked before non-admin, so a GUID listed in both lists resolves to
        /// ADMIN. Null, empty or whitespace GUIDs, and GUIDs in neither list, give NONE.
        /// </summary>
        public static PluginInstallerLevel GetInstallerUtilityLevel(string guid)
        {
            if (!String.IsNullOrWhiteSpace(guid))
            {
                if (RequireAdminInstallerList.Contains(guid))
                {
                    return PluginInstallerLevel.ADMIN;
                }
                else if (RequireInstallerList.Contains(guid))
                {
                    return PluginInstallerLevel.NON_ADMIN;
                }
            }

            return PluginInstallerLevel.NONE;
        }

        /// <summary>
        /// Gets the path of the application's EXE using executableName
        /// </summary>
        /// <param name="executableName"></param>
        /// <param name="skipCache"></param>
        /// <returns></returns>
        public static String GetApplicationExePath(String executableName, bool skipCache = false)
        {
            // Stays empty when every lookup fails, so callers must test with IsNullOrWhiteSpace
            // rather than null.
            String appExePath = "";

            // Look in cache first
            if (DirectoryHelper.CachedPluginFilePathDictionary.ContainsKey(executableName) &&
                !String.IsNullOrWhiteSpace(DirectoryHelper.CachedPluginFilePathDictionary[executableName]) &&
                File.Exists(DirectoryHelper.CachedPluginFilePathDictionary[executableName]) && !skipCache)
            {
                // A cached entry is used only when it is non-blank, the file still exists and
                // skipCache is false; otherwise every search runs again and the result overwrites
                // the cache.
                appExePath = DirectoryHelper.CachedPluginFilePathDictionary[executableName];

                GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationExePath({executableName}) - Found exe path in cached dictionary: {appExePath}");
            }
            else // If not in cache, search the drive in order of predetermined methods
            {
                // NOTE: Order of the get application path methods here is important because this determines which methods have higher priority over others
                // EX: GetApplicationaPathInKnownFolders may return a dud app path sometimes because a subfolder of the app path exists in a known folder instead.
                // (e.g. GSuite -> Sfarm)

                appExePath = PluginHelper.GetApplicationPathFromRegistry(executableName);

                // Each fallback runs only when the previous one returned blank, so the registry
                // always wins over folder scans and shortcuts are the last resort.
                if (String.IsNullOrWhiteSpace(appExePath))
                {
                    appExePath = PluginHelper.GetApplicationPathInSystemFolder(executableName);

                    if (String.IsNullOrWhiteSpace(appExePath))
                    {
                        appExePath = PluginHelper.GetApplicationaPathInKnownFolders(executableName);

                        if (String.IsNullOrWhiteSpace(appExePath))
                        {
                            appExePath = PluginHelper.GetApplicationFromShortcutsFolders(executableName);
                        }
                    }
                }

                if (!String.IsNullOrWhiteSpace(appExePath))
                {
                    GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationExePath({executableName}) - Found exe path: {appExePath}");

                    // Only successful lookups are cached, so a missing application is searched for
                    // again on every call.
                    DirectoryHelper.AddAppPathToCache(executableName, appExePath);
                }
                else
                {
                    GarlanixTracer.TraceWarning($"PluginApplicationScanner.GetApplicationExePath({executableName}) - Could not find exe path");
                }
            }

            return appExePath;
        }

        /// <summary>
        /// Searches for shortcut folders (e.g. Desktop, Start menu, Taskbar pinned folder, Accessories folder)
        /// </summary>
        /// <param name="executableName"></param>
        /// <returns></returns>
        private static String GetApplicationFromShortcutsFolders(String executableName)
        {
            // Search shortcuts folder last, this should probably be the safer bet to use
            // since shortcuts in those folders should just be the path to the executable.
            foreach (String f in SpecialFolderList)
            {
                // Only the top level of each folder is scanned for .lnk files; shortcuts in
                // subfolders of the Start menu are not seen unless that subfolder is listed
                // itself.
                if (Directory.Exists(f))
                {
                    var shortcutFiles = Directory.GetFiles(f, "*.lnk");

                    foreach (var shortcut in shortcutFiles)
                    {
                        ShortcutItem shortcutItem = ShortcutHelper.ResolveShortcutWithCacheCheck(shortcut);

                        // This is a case-sensitive substring match on the whole target path, so
                        // "word.exe" does not match "WINWORD.EXE", and a folder name containing
                        // the executable name also matches.
                        if (shortcutItem != null && shortcutItem.FullPath.Contains(executableName))
                        {
                            return shortcutItem.FullPath;
                        }
                    }
                }
            }

            GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationFromShortcutsFolders({executableName}) - Failed");

            return String.Empty;
        }

        /// <summary>
        /// Gets the application path on the Registry
        /// </summary>
        /// <param name="executableName"></param>
        /// <returns></returns>
        private static String GetApplicationPathFromRegistry(String executableName)
        {
            String appPath = String.Empty;

            String registryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths";

            // Only the machine-wide App Paths key is read; per-user registrations under the
            // current user are not consulted.
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
            {
                if (key != null)
                {
                    foreach (var subKeyName in key.GetSubKeyNames())
                    {
                        // Subkey names are compared case-insensitively, so "excel.exe" matches
                        // "EXCEL.EXE".
                        if (subKeyName.Equals(executableName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            using (var subKey = key.OpenSubKey(subKeyName))
                            if (subKey != null)
                            {
                                // Reads the key's default value. A missing or non-string value
                                // becomes null and ends the search with a blank result.
                                appPath = subKey.GetValue(null) as String;

                                if (String.IsNullOrWhiteSpace(appPath))
                                {
                                    break;
                                }

                                // App Paths values are often stored in quotes; removing every
                                // quote turns "\"C:\\App\\app.exe\"" into C:\App\app.exe.
                                appPath = appPath.Replace("\"", "");
                                break;
                            }
                        }
                    }
                }
            }

            if (String.IsNullOrWhiteSpace(appPath))
            {
                GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationPathFromRegistry({executableName}) - Failed");
            }

            return appPath;
        }

        /// <summary>
        /// Searches the system folder for the application
        /// </summary>
        /// <param name="executableName"></param>
        /// <returns></returns>
        private static String GetApplicationPathInSystemFolder(String executableName)
        {
            String systemAppsPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\SystemApps";

            if (Directory.Exists(systemAppsPath))
            {
                var subDirectories = Directory.GetDirectories(systemAppsPath);

                foreach (var subDirPath in subDirectories)
                {
                    string subDirName = Path.GetFileName(subDirPath);
                    // The ".exe" suffix becomes an underscore to match package folders named like
                    // name_suffix. For example "Foo.exe" looks for "Foo_". The match is
                    // case-sensitive and the first folder in enumeration order that holds the exe
                    // wins.
                    if (subDirName != null && subDirName.Contains(executableName.Replace(".exe", "_")) && File.Exists(subDirPath + @"\" + executableName))
                    {
                        return (subDirPath + @"\" + executableName).Replace("\"", ""); // the exe is in the root folder of the sub-directory
                    }
                }
            }

            GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationPathInSystemFolder({executableName}) - Failed");

            return String.Empty;
        }

        /// <summary>
        /// Scans for any folder containing executableName and returns the path of the found executable.
        /// 
        /// NOTE: If it can't find it at the top directory directly, it will search all subdirectories.
        /// EX: GSuite -> (Sfarm)
        /// 
        /// </summary>
        /// <param name="executableName"></param>
        /// <returns></returns>
        private static String GetApplicationaPathInKnownFolders(String executableName)
        {
            foreach (String knownLocation in KnownFolderList)
            {
                if (Directory.Exists(knownLocation))
                {
                    // Perform quick search at top level directory first
                    String[] matchingFilePaths = Directory.GetFiles(knownLocation, executableName, SearchOption.TopDirectoryOnly);

                    if (matchingFilePaths.Any())
                    {
                        GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationaPathInKnownFolders({executableName}) - Found exe in path: {matchingFilePaths[0]}");

                        // Because KnownFolderList is walked in order, Office16 folders are tried
                        // before Office15 and Office14, and the desktop and Start menu entries
                        // come after those.
                        return matchingFilePaths[0]; // return first found result since this indicates that it resides in the top level directory
                    }
                    else // If not found, search in each subdirectory for the path.
                    {
                        // This branch is reached only when the top level has no match. Only
                        // immediate subfolders whose full path contains the exe name without
                        // extension are searched recursively.
                        var subdirectories = Directory.GetDirectories(knownLocation);

                        foreach (var subDir in subdirectories)
                        {
                            // Only search subdirectories that at least contains some characters
                            // from the exe name. This is to *hopefully* eliminate searching
                            // for subdirectories that don't contain the exe in them.
                            // This could help with improving the search performance on processing a list of exes.
                            if (subDir.Contains(Path.GetFileNameWithoutExtension(executableName)))
                            {
                                // A recursive search throws on folders the process may not
                                // read; such a subfolder is skipped and the search goes on.
                                try
                                {
                                    matchingFilePaths = Directory.GetFiles(subDir, executableName, SearchOption.AllDirectories);
                                }
                                catch (UnauthorizedAccessException e)
                                {
                                    GarlanixTracer.TraceWarning($"PluginApplicationScanner.GetApplicationaPathInKnownFolders({executableName}) - Skipped {subDir}: {e.Message}");
                                    continue;
                                }

                                if (matchingFilePaths.Any())
                                {
                                    return matchingFilePaths[0]; // return first found result
                                }
                            }
                        }
                    }
                }
            }

            GarlanixTracer.TraceInformation($"PluginApplicationScanner.GetApplicationaPathInKnownFolders({executableName}) - Failed");

            return String.Empty;
        }
        #endregion

        /// <summary>
        /// Only the major number is compared, against minVersion[0]; further minVersion entries are
        /// logged but ignored. A missing file returns false, and minVersion must have at least one
        /// element.
        /// </summary>
        public static bool DoesApplicationPassVersionRequirements(string exePath, List<int> minVersion)
        {
            if (File.Exists(exePath))
            {
                var productVersionInfo = FileVersionInfo.GetVersionInfo(exePath);
                // A null ProductVersion is treated as "0", so it passes only when minVersion[0] is
                // 0 or less.
                var productVersion = productVersionInfo.ProductVersion != null ? productVersionInfo.ProductVersion.Split('.') : new[] { "0" };

                GarlanixTracer.TraceInformation($"[PluginScanner] The current exe version at {exePath} is {String.Join(",", productVersion)}. The minimum allowed version is {String.Join(",", minVersion)}");

                // handle the ".NET Framework" Productversion, when the product version begins with the numbers
                // (e.g. 4.8.4600.87)
                if (Int32.TryParse(productVersion[0], out int result) && result >= minVersion[0])
                {
                    GarlanixTracer.TraceInformation($"[PluginScanner] {exePath} is a authorized version. Returning true...");

                    return true;
                }

                // handle the ".NET Framework" Productversion, when the product version begins with the numbers
                // separated by a , followed immediately followed by the version number
                // (e.g. 11,0,12931.0 (WinBuild.160101.0800))
                productVersion = productVersionInfo.ProductVersion != null ? productVersionInfo.ProductVersion.Split(',') : new[] { "0" };

                GarlanixTracer.TraceInformation($"[PluginScanner] The current exe version at {exePath} is {String.Join(",", productVersion)}. The minimum allowed version is {String.Join(",", minVersion)}");

                if (Int32.TryParse(productVersion[0], out result) && result >= minVersion[0])
                {
                    GarlanixTracer.TraceInformation($"[PluginScanner] {exePath} is a authorized version. Returning true...");

                    return true;
                }

                GarlanixTracer.TraceInformation($"[PluginScanner] {exePath.Substring(exePath.LastIndexOf(@"\", StringComparison.Ordinal) + 1)} is deprecated!. Returning false...");
            }

            return false;
        }

        public static ShortcutItem GetPluginShortcut(ApplicationSearchResult applicationSearchResult)
        {
            // Fills FilePath on the passed-in result, so the caller's object keeps the looked-up
            // path afterwards.
            if (String.IsNullOrWhiteSpace(applicationSearchResult.FilePath))
            {
                applicationSearchResult.FilePath = PluginHelper.GetApplicationExePath(applicationSearchResult.ExeName);
            }

            // If the application search result has been found to have a valid file path,
            // then create a shortcut item to represent the plugin application.
            if (!String.IsNullOrWhiteSpace(applicationSearchResult.FilePath) && File.Exists(applicationSearchResult.FilePath))
            {
                // A null return means no existing executable was found. An icon that fails to load
                // still yields a shortcut, just without bitmaps.
                ShortcutItem shortcutItem = new ShortcutItem(ShortcutItem.ShortcutItemType.Custom, applicationSearchResult.Name, applicationSearchResult.Guid, applicationSearchResult.FilePath, null, null)
                {
                    Exe = applicationSearchResult.ExeName,

                    IconPath = applicationSearchResult.Icon
                };

                try
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the icon file is not held
                    // open afterwards.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;

                    // A null or relative Icon makes the Uri constructor throw; the catch below
                    // logs that case.
                    bitmap.UriSource = new Uri(applicationSearchResult.Icon);
                    bitmap.EndInit(); // Note: Calling BitmapImage.EndInit will cause downloading/decoding of the image to occur.

                    // The same bitmap instance serves as both the small and the large icon.
                    shortcutItem.IconSmallBitmap = bitmap;
                    shortcutItem.IconLargeBitmap = bitmap;
                }
                catch (Exception e)
                {
                    GarlanixTracer.TraceWarning($"GetPluginShortcut({shortcutItem.FullPath}): Caught Exception extracting icons for plugin app: {e.Message}");
                }

                return shortcutItem;
            }

            return null;
        }

        /// <summary>
        /// Only the non-admin utility is started directly; the admin utility is started later from
        /// its Exited handler.
        /// </summary>
        public static void ResetPluginInstallerUtility()
        {
            // Always run the PluginInstallerUtility2.exe app first, to reset
            // any Windows Store apps before resetting Non-Windows Store apps.
            ResetNonAdminPluginInstallerUtility();
        }

        private static void ResetNonAdminPluginInstallerUtility()
        {
            GarlanixTracer.TraceInformation("PluginApplicationScanner.ResetNonAdminPluginInstallerUtility() - Start");

            // Note: This will get hit for Windows Store apps that require PluginInstallerUtility2.exe
            // because if they do require invoking PluginInstallerUtility2.exe to work properly, then
            // we always need to execute it in non-elevated mode.
            var pluginInstallerUtilityProcess2 = new Process
            {
                StartInfo =
                {
                    FileName = global::Calbelia.SpecialFolder.GetFolderPath(global::Calbelia.SpecialFolder.SpecialFolderId.InstallLocation) +
                                                                                      @"\PlugInInstallerUtility2.exe",
                    Arguments = "/k"
                },
                EnableRaisingEvents = true
            };

            // The Exited handler needs EnableRaisingEvents set to true, otherwise the follow-up
            // admin run never starts.
            pluginInstallerUtilityProcess2.Exited += InstallerProcess_Exited;

            try
            {
                // Start does not wait for the utility to finish, so this method returns while the
                // utility is still running.
                if (pluginInstallerUtilityProcess2.Start())
                {
                    GarlanixTracer.TraceInformation(
                        "PluginApplicationScanner.ResetNonAdminPluginInstallerUtility() - PluginInstallerUtility2.exe executed with following command line: " +
                        pluginInstallerUtilityProcess2.StartInfo.Arguments);
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceException(e);
            }
        }

        private static void ResetAdminPluginInstallerUtility()
        {
            GarlanixTracer.TraceInformation("PluginApplicationScanner.ResetAdminPluginInstallerUtility() - Start");

            var pluginInstallerUtilityProcess = new Process
            {
                StartInfo =
                {
                    FileName = global::Calbelia.SpecialFolder.GetFolderPath(global::Calbelia.SpecialFolder.SpecialFolderId.InstallLocation) +
                                                                                    @"\PlugInInstallerUtility.exe",
                    Arguments = "/k"
                }
            };
            try
            {
                pluginInstallerUtilityProcess.EnableRaisingEvents = true;
                if (pluginInstallerUtilityProcess.Start())
                {
                    GarlanixTracer.TraceInformation(
                        "PluginApplicationScanner.ResetAdminPluginInstallerUtility() - PluginInstallerUtility.exe executed with following command line: " +
                        pluginInstallerUtilityProcess.StartInfo.Arguments);
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceException(e);
            }
            pluginInstallerUtilityProcess.Dispose();
        }

        private static void InstallerProcess_Exited(object sender, EventArgs e)
        {
            var exitCode = ((Process)sender).ExitCode;
            ((Process)sender).Dispose();
            GarlanixTracer.TraceInformation("PluginApplicationScanner.InstallerProcess_Exited() - Result code: " + exitCode);
            // Handle for PlugInInstallerUtility2.exe execute successfully because PlugInInstallerUtility.exe need to be executed after PlugInInstallerUtility2.exe
            if (exitCode == 4097)
            {
                ResetAdminPluginInstallerUtility();
            }
        }

        #region Get Plugin File Image Methods

        /// <summary>
        /// Returns low resolution image path
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="imageName"></param>
        /// <param name="fallbackImage"></param>
        /// <returns></returns>
        public static String GetLowResolutionImagePath(String pluginInstallPath, String guid, String imageName, Boolean fallbackImage = true)
        {
            // pluginInstallPath is joined without a separator, so it must end with a backslash.
            // For example "C:\P\" and "abc" give "C:\P\abc\Gallery\".
            String galleryPath = $@"{pluginInstallPath}{guid}\Gallery\";

            GarlanixTracer.TraceInformation($"MainViewModel.GetImagePath() - Start - Path:{galleryPath}, Image:{imageName}");

            // If there is an image for this command, return it.
            if (!String.IsNullOrWhiteSpace(imageName))
            {
                String imagePath = $@"{galleryPath}{imageName}";

                if (File.Exists(imagePath))
                {
                    return imagePath;
                }
            }

            // Otherwise, return the default hard-coded image (from here in the UIUtilities.dll)
            if (fallbackImage)
            {
                // The fallback is a WPF pack URI string, not a file path, so File.Exists on it is
                // false.
                return new Uri(@"pack://application:,,,/Resources/unknown@2x.png").ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns image path
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="imageName"></param>
        /// <param name="fallbackImage"></param>
        /// <returns></returns>
        public static String GetImagePath(String pluginInstallPath, String guid, String imageName, Boolean fallbackImage = true)
        {
            String galleryPath = $@"{pluginInstallPath}{guid}\Gallery\";

            GarlanixTracer.TraceInformation($"MainViewModel.GetImagePath() - Start - Path:{galleryPath}, Image:{imageName}");

            // If there is an image for this command, return it.
            if (!String.IsNullOrWhiteSpace(imageName))
            {
                // Adding @2x to the image name for a higher resolution image
                String imagePath = $@"{galleryPath}{imageName.Replace(".png", "@2x.png")}";

                if (File.Exists(imagePath))
                {
                    return imagePath;
                }
            }

            // Otherwise, return the default hard-coded image (from here in the UIUtilities.dll)
            if (fallbackImage)
            {
                return new Uri(@"pack://application:,,,/Resources/unknown@2x.png").ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Searches through all known paths to find the image and return its path
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public static String GetImagePaths(String[] pluginInstallPaths, String guid, String imageName)
        {
            foreach (var p in pluginInstallPaths)
            {
                // Fallback is off so a missing file yields null, and the next install path is
                // tried in array order.
                var result = GetImagePath(p, guid, imageName, false);

                if (!string.IsNullOrWhiteSpace(result))
                {
                    return result;
                }
            }

            // When no install path has the image, the bare image name is returned rather than
            // null.
            return imageName;
        }
        #endregion

        /// <summary>
        /// Returns true if the device has been assigned a plugin, and returns any messages.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public static bool IsPluginSupportedByDevice(Dictionary<String, PluginModel> pluginsDictionary, String pluginGuid, uint deviceId)
        {
            // The checks short-circuit, so a missing plugin skips the device lookups. A device
            // needs both defaults and tools data to count as supported.
            if (!ContainsPlugin(pluginsDictionary, pluginGuid) ||
                !ContainsDefaultsData(pluginsDictionary, pluginGuid, deviceId) ||
                !ContainsToolsData(pluginsDictionary, pluginGuid, deviceId))
            {
                GarlanixTracer.TraceInformation(
                    $"Plugin {pluginGuid} NOT supported by device: {deviceId}");

                return false;
            }

            GarlanixTracer.TraceInformation($"Plugin {pluginGuid} supported by device: {deviceId}");

            return true;
        }

        /// <summary>
        /// Contains plugin method that checks if the pluginsDictionary is not empty, and if it contains pluginGuid
        /// </summary>
        /// <param name="pluginGuid"></param>
        /// <returns></returns>
        public static bool ContainsPlugin(Dictionary<String, PluginModel> pluginsDictionary, String pluginGuid)
        {
            // A null pluginGuid makes ContainsKey throw rather than return false.
            if (pluginsDictionary is null || !pluginsDictionary.ContainsKey(pluginGuid))
            {
                GarlanixTracer.TraceInformation($"Plugin data not found for plugin: {pluginGuid}");

                return false;
            }

            GarlanixTracer.TraceInformation($"Plugin data found for plugin: {pluginGuid}");

            return true;
        }

        /// <summary>
        /// Contains device method that checks if the pluginsDictionary is not empty, if it contains pluginGuid, and if it contains the device
        /// </summary>
        /// <param name="pluginGuid"></param>
        /// <returns></returns>
        public static bool ContainsDevice(Dictionary<String, PluginModel> pluginsDictionary, String pluginGuid, uint deviceId)
        {
            if (pluginsDictionary is null ||
                !pluginsDictionary.ContainsKey(pluginGuid) ||
                pluginsDictionary[pluginGuid].Devices is null ||
                !pluginsDictionary[pluginGuid].Devices.ContainsKey(deviceId))
            {
                GarlanixTracer.TraceInformation($"Plugin device data not found for plugin: {pluginGuid} and device: {deviceId}");
                return false;
            }

            GarlanixTracer.TraceInformation($"Plugin device data found for plugin: {pluginGuid} and device: {deviceId}");

            return true;
        }

        /// <summary>
        /// Checks if the pluginsDictionary is not empty, if it contains pluginGuid, if it contains the device, and if the device has existing tools data.
        /// </summary>
        /// <param name="pluginGuid"></param>
        /// <returns></returns>
        public static bool ContainsToolsData(Dictionary<String, PluginModel> pluginsDictionary, String pluginGuid, uint deviceId)
        {
            if (pluginsDictionary is null ||
                !pluginsDictionary.ContainsKey(pluginGuid) ||
                pluginsDictionary[pluginGuid].Devices is null ||
                !pluginsDictionary[pluginGuid].Devices.ContainsKey(deviceId) ||
                pluginsDictionary[pluginGuid].Devices[deviceId].Tools is null)
            {
                GarlanixTracer.TraceInformation($"Plugin tool data not found for plugin: {pluginGuid} and device: {deviceId}");
                return false;
            }

            GarlanixTracer.TraceInformation($"Plugin tool data found for plugin: {pluginGuid} and device: {deviceId}");

            return true;
        }

        /// <summary>
        /// Checks if the pluginsDictionary is not empty, if it contains pluginGuid, if it contains the device, and if the device has existing defaults data.
        /// </summary>
        /// <param name="pluginGuid"></param>
        /// <returns></returns>
        public static bool ContainsDefaultsData(Dictionary<String, PluginModel> pluginsDictionary, String pluginGuid, uint deviceId)
        {
            if (pluginsDictionary is null ||
                !pluginsDictionary.ContainsKey(pluginGuid) ||
                pluginsDictionary[pluginGuid].Devices is null ||
                !pluginsDictionary[pluginGuid].Devices.ContainsKey(deviceId) ||
                pluginsDictionary[pluginGuid].Devices[deviceId].Defaults is null)
            {
                GarlanixTracer.TraceInformation($"Plugin defaults data not found for plugin: {pluginGuid} and device: {deviceId}");
                return false;
            }

            GarlanixTracer.TraceInformation($"Plugin defaults data found for plugin: {pluginGuid} and device: {deviceId}");

            return true;
        }
    }
}
