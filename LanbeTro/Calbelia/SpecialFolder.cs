/*
 * Maps a folder id to a path. The two data ids append the fixed product subfolder to the
 * machine-wide or per-user Windows data folder. Every other id gives the directory the app domain
 * was loaded from.
 */
using System;
using System.IO;

namespace Calbelia
{
    /// <summary>
    /// The program's folders, without a trailing separator.
    /// </summary>
    public static class SpecialFolder
    {
        public enum SpecialFolderId
        {
            CurrentAppLocation,
            InstallLocation,
            CommonApplicationData,
            SFID_PRODUCT_DATA_LOCALAPPDATA
        }

        const string ProductFolder = @"Calbelia\FenleRix";

        public static string GetFolderPath(SpecialFolderId id)
        {
            switch (id)
            {
                case SpecialFolderId.CommonApplicationData:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductFolder);
                case SpecialFolderId.SFID_PRODUCT_DATA_LOCALAPPDATA:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ProductFolder);
                // CurrentAppLocation and InstallLocation both end up here, as would any id added
                // later without its own case.
                default:
                    // The application runs from its install folder.
                    return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            }
        }
    }
}
