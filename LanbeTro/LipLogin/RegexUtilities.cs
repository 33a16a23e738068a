/*
 * Accepts an address with exactly one @, no whitespace, and a dot-separated domain. A null address
 * gives false.
 */
using System.Text.RegularExpressions;

namespace LanbeTro.LipLogin
{
    public class RegexUtilities
    {
        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");

        public bool IsValidEmail(string email)
        {
            return email != null && EmailPattern.IsMatch(email);
        }
    }
}
