// Stand-in for the Google Play OBB downloader plugin: a plain stand-in. There is no Android here, so the downloader is never available and there is nothing to download (no expansion path, no OBB).
using UnityEngine;

public interface IGooglePlayObbDownloader
{
    string PublicKey { get; set; }
    string TestObbFullUrl { get; set; }
    long TestObbFileSize { get; set; }
    string GetExpansionFilePath();
    string GetMainOBBPath();
    string GetMainOBBFileName();
    void FetchOBB();
}

public static class GooglePlayObbDownloadManager
{
    static readonly IGooglePlayObbDownloader downloader = new NoObbDownloader();

    public static bool IsDownloaderAvailable() { return false; }

    public static IGooglePlayObbDownloader GetGooglePlayObbDownloader() { return downloader; }

    class NoObbDownloader : IGooglePlayObbDownloader
    {
        public string PublicKey { get; set; }
        public string TestObbFullUrl { get; set; }
        public long TestObbFileSize { get; set; }
        public string GetExpansionFilePath() { return null; }
        public string GetMainOBBPath() { return null; }
        public string GetMainOBBFileName() { return null; }
        public void FetchOBB() { Debug.Log("OBB downloader: nothing to download"); }
    }
}
