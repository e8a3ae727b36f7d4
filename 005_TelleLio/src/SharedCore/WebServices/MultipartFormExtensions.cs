using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SharedCore.WebServices
{
    /// <summary>
    /// Writes the parts of a multipart/form-data body: each a "--boundary" line, its headers, a blank
    /// line and its content. The closing "--boundary--" is the caller's.
    /// </summary>
    public static class MultipartFormExtensions
    {
        private const int ChunkSize = 4096;

        public static void WriteMultipartFormData(this Dictionary<string, string> pFields, Stream pStream, string pBoundary)
        {
            foreach (var field in pFields)
            {
                Write(pStream, "--" + pBoundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
            }
        }

        /// <summary>
        /// The file part, sent in chunks; pProgress (if any) hears the bytes sent after each one.
        /// </summary>
        public static void WriteMultipartFormData(this byte[] pFile, Stream pStream, string pFileName, WebServiceUploadCallbacks pProgress, string pBoundary, string pMimeType, string pFormKey)
        {
            Write(pStream, "--" + pBoundary + "\r\nContent-Disposition: form-data; name=\"" + pFormKey + "\"; filename=\"" + pFileName + "\"\r\nContent-Type: " + pMimeType + "\r\n\r\n");
            for (int sent = 0; sent < pFile.Length; sent += ChunkSize)
            {
                int count = System.Math.Min(ChunkSize, pFile.Length - sent);
                pStream.Write(pFile, sent, count);
                pProgress?.UploadProgress(sent + count, pFile.Length);
            }
            Write(pStream, "\r\n");
        }

        private static void Write(Stream pStream, string pText)
        {
            var bytes = Encoding.UTF8.GetBytes(pText);
            pStream.Write(bytes, 0, bytes.Length);
        }
    }
}
