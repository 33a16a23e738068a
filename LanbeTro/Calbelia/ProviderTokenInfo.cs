using Newtonsoft.Json;

namespace LanbeTro.Calbelia
{
    /// <summary>
    /// The sign-in provider's token reply.
    /// </summary>
    public class ProviderTokenInfo
    {
        [JsonProperty("id_token")]
        public string IdToken { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
