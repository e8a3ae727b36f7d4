using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	/// <summary>
	/// A filled form: its data sets, each holding the answers to the questions.
	/// </summary>
	public class BIForm : BaseModel
	{
		public BIForm()
		{
			FormData = new List<BIFormData>();
		}
		public long FormId { get; set; }
		public string FormName { get; set; }
		public bool CanEditAfterSubmit { get; set; }
		public List<BIFormData> FormData { get; set; }
	}

	public class BIFormData
	{
		public BIFormData()
		{
			Content = new List<BIFormContent>();
		}
		public long Id { get; set; }
		/// <summary>FormStatus: required, in process, complete, expired.</summary>
		public long Status { get; set; }
		public List<BIFormContent> Content { get; set; }
	}

	public class BIFormContent
	{
		public long QuestionId { get; set; }
		public long AnswerId { get; set; }
		public List<string> PostedAnswer { get; set; }
		/// <summary>The question itself (FormQuestionType, FormAnswerType), sent with the form's data.</summary>
		public int Sequence { get; set; }
		public int QuestionNumber { get; set; }
		public string QuestionDescription { get; set; }
		public long QuestionType { get; set; }
		public long AnswerType { get; set; }
		public bool IsRequired { get; set; }
		public long? NumberOfPhotos { get; set; }
		public string JumpOnAnswer { get; set; }
		public long? JumpTo { get; set; }
		public List<string> AnswerOptions { get; set; }
	}

	public class BIFormAnswerImage
	{
		public long ImageId { get; set; }
		public long FormId { get; set; }
		public long FormDataId { get; set; }
		public string Photo { get; set; }
	}

	public class BIFormHolder
	{
		public BIFormHolder()
		{
			Forms = new List<BIForm>();
		}
		public List<BIForm> Forms { get; set; }
	}

	/// <summary>
	/// A form sent to a customer, with its status (FormExtStatus) and the dates it went through.
	/// </summary>
	public class BIFormExt
	{
		public long FormId { get; set; }
		public long TrackingId { get; set; }
		public long? AnswerId { get; set; }
		public string FormDescription { get; set; }
		public string Status { get; set; }
		public bool CanViewForm { get; set; }
		public DateTime? CompletedOn { get; set; }
		public DateTime? ExpireOn { get; set; }
		public DateTime LastReminderOn { get; set; }
		public string ViewerUrl { get; set; }
		public string PDFFileName { get; set; }
		public string PDFBase64 { get; set; }
	}
}
