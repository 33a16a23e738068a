/*
 * Holds one launchable entry. Type, display name, guid and full path are fixed at construction.
 * The executable name, icon path and the two WPF bitmaps can be set later. ShortcutHelper fills in
 * only the name and path.
 */
using System.Windows.Media.Imaging;

namespace LanbeTro.Helpers
{
    /// <summary>
    /// A launchable application entry for the UI.
    /// </summary>
    public class ShortcutItem
    {
        public enum ShortcutItemType
        {
            Custom
        }

        public ShortcutItem(ShortcutItemType type, string name, string guid, string fullPath, BitmapSource iconSmallBitmap, BitmapSource iconLargeBitmap)
        {
            Type = type;
            Name = name;
            Guid = guid;
            FullPath = fullPath;
            IconSmallBitmap = iconSmallBitmap;
            IconLargeBitmap = iconLargeBitmap;
        }

        public ShortcutItemType Type { get; }
        public string Name { get; }
        public string Guid { get; }
        public string FullPath { get; }
        public string Exe { get; set; }
        public string IconPath { get; set; }
        public BitmapSource IconSmallBitmap { get; set; }
        public BitmapSource IconLargeBitmap { get; set; }
    }
}
