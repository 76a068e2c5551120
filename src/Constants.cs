namespace Plugins.Socket
{
    public static class Constants
    {
        public const int DebugSocketServerPort = 8791;
        public const int ReleaseSocketServerPort = 8790;
        public const string DocumentExtensionPath = "/Document";
        public const bool DocumentExtensionIgnoreExtensions = true;
        public const double FlashPropertyCheckInterval = 10000; // ms: how often the server is started again when it is not listening
        public const double CacheRemoveItemsWhichAreOlderThan = 60; // minutes
        public const string DocumentUrlType = "url";
        public const string DocumentFileType = "file";
    }
}
