using System.Globalization;

namespace Calbelia
{
    public static class RegionHelper
    {
        const int JapanGeoId = 122;

        /// <summary>
        /// The geographical id of the user's nation (45 China, 122 Japan, ...).
        /// </summary>
        public static int GetUserGeoId()
        {
            return RegionInfo.CurrentRegion.GeoId;
        }

        public static bool IsJapanRegion()
        {
            return GetUserGeoId() == JapanGeoId;
        }
    }
}
