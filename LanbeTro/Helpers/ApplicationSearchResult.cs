namespace LanbeTro.Helpers
{
    /// <summary>
    /// A supported application as a plugin describes it.
    /// </summary>
    public class ApplicationSearchResult
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public string ExeName { get; set; }
        public string FilePath { get; set; }
        public string Icon { get; set; }
    }
}
