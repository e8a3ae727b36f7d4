/*
 * Progress callback receiving a downloaded byte count and a total byte count, both as long.
 */
namespace SharedCore.WebServices
{
    public interface WebServiceDownloadCallbacks
    {
        void DownloadProgress(long bytesDownloaded, long totalBytes);
    }
}
