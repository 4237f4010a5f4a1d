namespace DownApp
{
    /// <summary>
    /// Newtonsoft.Json fills these properties by matching JSON keys to property names, so renaming
    /// a property changes which key it reads.
    /// </summary>
    public class JsonGameList
    {
        public string GameType { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// A long holds ids beyond the int range without overflow.
        /// </summary>
        public long ID { get; set; }
    }
}
