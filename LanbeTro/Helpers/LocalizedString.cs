namespace LanbeTro.Helpers
{
    /// <summary>
    /// Plugin LocalizedString object initialization
    /// </summary>
    public class LocalizedString
    {
        /// <summary>
        /// The key that identifies the string; value holds its translated text.
        /// </summary>
        public string ID { get; set; }

        public string value { get; set; }
    }
}
