namespace DownApp
{
    class JsonGameList
    {
        public string FileName { get; set; }
        public string Path { get; set; }
        public long ID { get; set; }
        public string GameType { get; set; }
    }
}
