using Newtonsoft.Json;
using SQLite;
using SharedCore.Enums;
using System;
using System.Collections.Generic;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    /// <summary>
    /// Local row of one filled-in copy of a form (a form's data set), keyed by FormDataId.
    /// </summary>
    public class APPForm
    {
        [PrimaryKey, Indexed]
        public long FormDataId { get; set; }
        public long FormId { get; set; }
        public string FormName { get; set; }
        public long UserId { get; set; }
        public bool CanWrite { get; set; }
        public bool CanEditAfterSubmit { get; set; }
        public FormStatus StatusEnum { get; set; }
        public DateTime LastLocalUpdate { get; set; }

        public APPForm()
        {
        }

        public APPForm(BIForm pForm, BIFormData pFormData)
        {
            this.FormId = pForm.FormId;
            this.FormName = pForm.FormName;
            this.FormDataId = pFormData.Id;
            this.CanWrite = true;
            this.CanEditAfterSubmit = pForm.CanEditAfterSubmit;
            this.StatusEnum = (FormStatus)pFormData.Status;
        }

        // APPFormService keeps the forms it was sent and drops the others by comparing rows.
        public override bool Equals(object obj) => obj is APPForm other && other.FormDataId == FormDataId;
        public override int GetHashCode() => FormDataId.GetHashCode();
    }

    /// <summary>
    /// Local row of one question of a form data set and the answer given to it.
    /// </summary>
    public class APPFormContent
    {
        /// <summary>One row per question of a form data set, so a download or a saved answer replaces it.</summary>
        [PrimaryKey]
        public string Key { get { return FormDataId + ":" + QuestionId; } set { } }
        [Indexed]
        public long FormDataId { get; set; }
        [Indexed]
        public long QuestionId { get; set; }
        public long AnswerId { get; set; }
        public int Sequence { get; set; }
        public int QuestionNumber { get; set; }
        public string QuestionDescription { get; set; }
        public FormQuestionType QuestionTypeEnum { get; set; }
        public FormAnswerType AnswerTypeEnum { get; set; }
        public bool IsRequired { get; set; }
        public long? NumberOfPhotos { get; set; }
        public string JumpOnAnswer { get; set; }
        public long? JumpTo { get; set; }
        public string SupplementaryTitle { get; set; }
        public string SupplementaryText { get; set; }
        // The lists are stored as JSON text in their blob columns by the plain reads and writes too.
        [Ignore]
        public List<string> AnswerOptions { get; set; }
        public string AnswerOptionsBlob { get { return JsonConvert.SerializeObject(AnswerOptions); } set { AnswerOptions = JsonConvert.DeserializeObject<List<string>>(value ?? "[]") ?? new List<string>(); } }
        [Ignore]
        public List<string> PostedAnswer { get; set; }
        public string PostedAnswerBlob { get { return JsonConvert.SerializeObject(PostedAnswer); } set { PostedAnswer = JsonConvert.DeserializeObject<List<string>>(value ?? "[]") ?? new List<string>(); } }
        [Ignore]
        public List<APPFormContentPhotos> PhotoAnswers { get; set; }

        public APPFormContent()
        {
            this.AnswerOptions = new List<string>();
            this.PostedAnswer = new List<string>();
            this.PhotoAnswers = new List<APPFormContentPhotos>();
        }

        public APPFormContent(BIFormData pFormData, BIFormContent pContent) : this()
        {
            this.FormDataId = pFormData.Id;
            this.QuestionId = pContent.QuestionId;
            this.AnswerId = pContent.AnswerId;
            if (pContent.PostedAnswer != null)
            {
                this.PostedAnswer = pContent.PostedAnswer;
            }
            this.Sequence = pContent.Sequence;
            this.QuestionNumber = pContent.QuestionNumber;
            this.QuestionDescription = pContent.QuestionDescription;
            this.QuestionTypeEnum = (FormQuestionType)pContent.QuestionType;
            this.AnswerTypeEnum = (FormAnswerType)pContent.AnswerType;
            this.IsRequired = pContent.IsRequired;
            this.NumberOfPhotos = pContent.NumberOfPhotos;
            this.JumpOnAnswer = pContent.JumpOnAnswer;
            this.JumpTo = pContent.JumpTo;
            this.AnswerOptions = pContent.AnswerOptions ?? new List<string>();
        }

        // APPFormService drops the questions a download no longer holds by comparing rows.
        public override bool Equals(object obj) => obj is APPFormContent other && other.Key == Key;
        public override int GetHashCode() => Key.GetHashCode();
    }

    /// <summary>
    /// Local row of one photo given as (part of) the answer to a question; Data holds it base64 encoded.
    /// </summary>
    public class APPFormContentPhotos
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public long PhotoId { get; set; }
        public long FormDataId { get; set; }
        public long QuestionId { get; set; }
        public long AnswerId { get; set; }
        public long Index { get; set; }
        public string Data { get; set; }
        [Ignore]
        public byte[] DataBytes { get; set; }
        [Ignore]
        public bool HasChanged { get; set; }

        public APPFormContentPhotos()
        {
        }

        public APPFormContentPhotos(int pIndex, int pPhotoId, long pFormDataId, long pQuestionId, long pAnswerId, string pData)
        {
            this.Index = pIndex;
            this.PhotoId = pPhotoId;
            this.FormDataId = pFormDataId;
            this.QuestionId = pQuestionId;
            this.AnswerId = pAnswerId;
            this.Data = pData;
        }

        public APPFormContentPhotos(BIFormAnswerImage pImage, long pQuestionId, long pIndex)
        {
            this.PhotoId = pImage.ImageId;
            this.FormDataId = pImage.FormDataId;
            this.QuestionId = pQuestionId;
            this.Index = pIndex;
            this.Data = pImage.Photo;
        }
    }

    /// <summary>
    /// A form sent to a client (tracking, status, dates), as the forms lists show it.
    /// </summary>
    public class APPFormExt
    {
        [PrimaryKey]
        public long TrackingId { get; set; }
        public long FormId { get; set; }
        public long? AnswerId { get; set; }
        public string FormDescription { get; set; }
        public string Status { get; set; }
        public bool CanViewForm { get; set; }
        public DateTime? CompletedOn { get; set; }
        public DateTime? ExpireOn { get; set; }
        public DateTime LastReminderOn { get; set; }
        public string ViewerUrl { get; set; }
        public string PDFFileName { get; set; }

        public APPFormExt()
        {
        }

        public APPFormExt(BIFormExt pForm)
        {
            this.TrackingId = pForm.TrackingId;
            this.FormId = pForm.FormId;
            this.AnswerId = pForm.AnswerId;
            this.FormDescription = pForm.FormDescription;
            this.Status = pForm.Status;
            this.CanViewForm = pForm.CanViewForm;
            this.CompletedOn = pForm.CompletedOn;
            this.ExpireOn = pForm.ExpireOn;
            this.LastReminderOn = pForm.LastReminderOn;
            this.ViewerUrl = pForm.ViewerUrl;
            this.PDFFileName = pForm.PDFFileName;
        }
    }
}
