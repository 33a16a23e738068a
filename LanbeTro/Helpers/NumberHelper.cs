/*
 * Parses a hex string, with or without a lowercase 0x prefix, into a uint; null, empty or "null"
 * gives 0.
 */
using System;
using System.Globalization;

namespace LanbeTro.Helpers
{
    public static class NumberHelper
    {
        public static uint ConvertHexStringToUint(string hexValue)
        {
            if (string.IsNullOrEmpty(hexValue) || hexValue.Equals("null", StringComparison.InvariantCultureIgnoreCase))
            {
                return 0;
            }

            if (hexValue.StartsWith("0x"))
            {
                hexValue = hexValue.Substring(2, hexValue.Length - 2);
            }

            // Parsed as int and then cast, so "FFFFFFFF" becomes -1 and then 4294967295.
            return (uint)int.Parse(hexValue, NumberStyles.HexNumber);
        }
    }
}
