using Newtonsoft.Json;

namespace LanbeTro.Models
{
    /// <summary>
    /// Settings for reading plugin data files.
    /// </summary>
    public static class Converter
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None
        };
    }
}
