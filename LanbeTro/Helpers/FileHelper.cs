using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Calbelia;

namespace LanbeTro.Helpers
{
  public static class FileHelper
  {
        /// <summary>
        /// A helper function to open the generic help page,currently used by set analog buttons and set digital buttons pages. 
        /// This function finds the file with the path to the active language and then opens it. 
        /// </summary>
        /// <param name="filename">The name of the filename to be opened</param>
        /// <returns>The full path of the opened file</returns>
        public static string OpenGenericHelpPage(string filename)
        {
            GarlanixTracer.TraceInformation($"Start - filename: {filename}");
            var path = GetPathOfOpenGenericHelpPage(filename);
            try
            {
                Process.Start($"file://{path}");
                return path;
            }
            catch (Exception ex)
            {
                GarlanixTracer.TraceError($"Exception while opening a file :{path}");
                GarlanixTracer.TraceException(ex);
            }

            return null;
        }

        /// <summary>
        /// Common help page locator.
        /// </summary>
        /// <param name="filename">File name.</param>
        /// <returns>Full path to help file.</returns>
        public static string GetPathOfOpenGenericHelpPage(string filename)
        {
            GarlanixTracer.TraceInformation($"Start - filename: {filename}");
            CultureObject cultureObject = CultureHelper.Instance.CultureObject;
            var basePath = SpecialFolder.GetFolderPath(SpecialFolder.SpecialFolderId.CurrentAppLocation);
            var pathsToHelpPage = new List<string>();
            if (RegionHelper.IsJapanRegion())
            {
                pathsToHelpPage.Add($@"{basePath}\Web\{cultureObject.LanguageCode}-JP\{filename}.html");
            }
            pathsToHelpPage.Add($@"{basePath}\Web\{cultureObject.FullNameCode}\{filename}.html");
            pathsToHelpPage.Add($@"{basePath}\Web\{cultureObject.LanguageCode}\{filename}.html");
            pathsToHelpPage.Add($@"{basePath}\Web\en\{filename}.html");
            foreach (var path in pathsToHelpPage)
            {
                if (File.Exists(path))
                {
                    GarlanixTracer.TraceInformation($"Returning full path: {path}");
                    return path;
                }
            }
            GarlanixTracer.TraceWarning($"Didn't find page at path: {basePath} language: {cultureObject.LanguageCode} filename: {filename}");
            return null;
        }
    }
}
