/*
 * Progress callback receiving an uploaded byte count and a total byte count, both as long.
 */
namespace SharedCore.WebServices
{
    public interface WebServiceUploadCallbacks
    {
        void UploadProgress(long bytesUploaded, long totalBytes);
    }
}
