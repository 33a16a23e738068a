using System.Collections.Generic;

namespace LanbeTro.Helpers
{
    /// <summary>
    /// Executable name to full path, for applications already found on this machine.
    /// </summary>
    public static class DirectoryHelper
    {
        public static Dictionary<string, string> CachedPluginFilePathDictionary { get; } = new Dictionary<string, string>();

        public static void AddAppPathToCache(string exeName, string path)
        {
            CachedPluginFilePathDictionary[exeName] = path;
        }
    }
}
