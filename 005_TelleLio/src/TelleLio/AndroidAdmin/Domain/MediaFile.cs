/*
 * A media record that can be built from a BIUploadDraft by copying the draft's file URL and media
 * type.
 */
using System;
using System.Collections.Generic;
using SharedCore.Domain;

namespace TelleLio.AndroidAdmin.Domain
{
    public class MediaFile
    {
        public long Id { get; set; }

        public DateTime DateAdded { get; set; }

        public string Url { get; set; }

        public string Album { get; set; }

        public int MediaType { get; set; }

        public MediaFile()
        {
        }

        public MediaFile(BIUploadDraft draft)
        {
            Url = draft.FileUrl;
            MediaType = draft.MediaType;
        }

        /// <summary>
        /// Writes mf's Url and MediaType into every draft in place before wrapping it, so the
        /// passed drafts change and every result shares mf's Url and MediaType; an empty list
        /// yields an empty one.
        /// </summary>
        public static List<MediaFile> GetDraftAsMediaFile(List<BIUploadDraft> drafts, MediaFile mf)
        {
        
            var mediaFiles = new List<MediaFile>();

            foreach (var draft in drafts)
            {

                draft.FileUrl = mf.Url;
                draft.MediaType = mf.MediaType;

                mediaFiles.Add(new MediaFile(draft));
            }

            return mediaFiles;
        }

    }
}
