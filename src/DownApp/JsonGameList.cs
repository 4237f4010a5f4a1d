namespace DownApp
{
    /// <summary>
    /// Unset strings stay null and an unset Size stays zero.
    /// </summary>
    public class JsonGameList
    {
        public string GameType { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// The file's length in bytes (the list's key "ID").
        /// </summary>
        public long Size { get; set; }
    }
}
