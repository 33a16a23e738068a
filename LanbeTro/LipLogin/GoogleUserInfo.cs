/*
 * Holds the fields of a user-info JSON object; each property is bound by its JsonProperty name, so
 * Newtonsoft.Json maps snake_case keys such as given_name onto these properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanbeTro.LipLogin
{
    public class GoogleUserInfo
    {
        [JsonProperty("sub")]
        public string Sub { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("given_name")]
        public string GivenName { get; set; }

        [JsonProperty("family_name")]
        public string FamilyName { get; set; }

        [JsonProperty("profile")]
        public string Profile { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Bound as a bool, so a JSON true or false maps directly, and a missing key leaves it
        /// false.
        /// </summary>
        [JsonProperty("email_verified")]
        public bool IsEmailVerified { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }
    }
}
