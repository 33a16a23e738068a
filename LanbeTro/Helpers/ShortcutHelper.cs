/*
 * Finds the local target path of a Windows shell link by parsing the .lnk binary layout directly.
 * The outcome for each path is remembered in a static dictionary. A link with no local base path,
 * or one that fails to parse, is remembered as null, so it is not read again while the process
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LanbeTro.Helpers
{
    public static class ShortcutHelper
    {
        static readonly Dictionary<string, ShortcutItem> ResolvedShortcuts = new Dictionary<string, ShortcutItem>();

        /// <summary>
        /// The local target of a .lnk file (its LinkInfo's LocalBasePath), or null when it has
        /// none. Each file is read once.
        /// </summary>
        public static ShortcutItem ResolveShortcutWithCacheCheck(string lnkPath)
        {
            if (ResolvedShortcuts.TryGetValue(lnkPath, out ShortcutItem cached))
                return cached;

            ShortcutItem shortcutItem = null;
            try
            {
                byte[] link = File.ReadAllBytes(lnkPath);
                // LinkFlags sits at 0x14 in the fixed 0x4C-byte header. Parsing continues right
                // after that header.
                int linkFlags = BitConverter.ToInt32(link, 0x14);
                int offset = 0x4C;
                if ((linkFlags & 0x1) != 0) // HasLinkTargetIDList
                    offset += 2 + BitConverter.ToUInt16(link, offset);
                if ((linkFlags & 0x2) != 0 && (BitConverter.ToInt32(link, offset + 0x8) & 0x1) != 0) // HasLinkInfo, VolumeIDAndLocalBasePath
                {
                    // LinkInfo+0x10 holds the LocalBasePath offset relative to the start of
                    // LinkInfo. The path runs up to the first zero byte and is decoded with
                    // Encoding.Default.
                    int start = offset + BitConverter.ToInt32(link, offset + 0x10);
                    // If no zero byte is found, IndexOf returns -1 and GetString throws. The catch
                    // below then leaves the result null.
                    int end = Array.IndexOf(link, (byte)0, start);
                    string target = Encoding.Default.GetString(link, start, end - start);
                    // The entry is named after the link file without its extension. Its guid and
                    // both icons are null.
                    shortcutItem = new ShortcutItem(ShortcutItem.ShortcutItemType.Custom, Path.GetFileNameWithoutExtension(lnkPath), null, target, null, null);
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceWarning($"Could not resolve shortcut {lnkPath}: {e.Message}");
            }

            ResolvedShortcuts[lnkPath] = shortcutItem;
            return shortcutItem;
        }
    }
}
