/*
 * Progress callbacks for uploads and downloads, each reporting bytes transferred so far against
 * the total byte count.
 */
namespace SharedCore.WebServices
{
    public interface WebServiceUploadCallbacks
    {
        void UploadProgress(long bytesUploaded, long totalBytes);
    }

    public interface WebServiceDownloadCallbacks
    {
        void DownloadProgress(long bytesDownloaded, long totalBytes);
    }
}
