/*
 * Turns a file path into a WPF image. A path that ends in .png and exists is loaded directly as a
 * BitmapImage. Any other path goes through the Shell32 icon extractor, and the large icon it
 * returns is copied into a BitmapSource. Native icon handles are released before returning, and
 * null comes back when no icon was extracted or the extraction threw.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace LanbeTro.Helpers
{
    public static class ApplicationIconHelper
    {
        /// <summary>
        /// A wrapper over the win32 API to get the icons from the path
        /// </summary>
        [DllImport("Shell32", EntryPoint = "ExtractIconEx")]
        public static extern int ExtractIconEx(string sFile, int iIndex, out IntPtr piLargeVersion, out IntPtr piSmallVersion, int amountIcons);

        [DllImport("User32")]
        private static extern bool DestroyIcon(IntPtr hIcon);
       
        /// <summary>
        /// Helper method to get the icon from its path
        /// </summary>
        public static BitmapSource GetExeLargeIcon(string iconPath, int iconIndex = 0)
        {
            GarlanixTracer.TraceInformation($"ApplicationIconHelper.GetExeLargeIcon() - Getting the icon from path :{iconPath}");
            // The suffix test is case-sensitive, so a file ending in .PNG goes to the icon
            // extractor instead.
            if (iconPath.EndsWith(".png") && File.Exists(iconPath))
            {
                return new BitmapImage(new Uri(iconPath));
            }
            try
            {
                IntPtr largeIconHandle, smallIconHandle;
                ExtractIconEx(iconPath, iconIndex, out largeIconHandle, out smallIconHandle, 1);
                // Only the large icon is used, so the small handle from the same call is released
                // at once.
                DestroyIcon(smallIconHandle);
                if (largeIconHandle != IntPtr.Zero)
                {
                    var returnBitmap = Imaging.CreateBitmapSourceFromHIcon(largeIconHandle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    DestroyIcon(largeIconHandle);
                    return returnBitmap;
                }
            }
            catch (Exception e)
            {
                GarlanixTracer.TraceError($"ApplicationIconHelper.GetExeLargeIcon({iconPath}): Caught Exception extracting icons: {e.Message}");
            }
            return null;
        }
    }
}
