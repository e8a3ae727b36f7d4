using System;

namespace TelleLio.Models.RequestModels.Impl
{
	/// <summary>
	/// Joins the signed-in user to another company (NewCompanyId).
	/// </summary>
	public class RegisterRequest : SpecRequestModel
	{
		public long NewCompanyId { get; set; }

		public override void BuildSigningString(string pApiKey)
		{
			GenerateSigningString(pApiKey, GetDictionary());
		}
	}

	/// <summary>
	/// Checks a promo code for a customer and service.
	/// </summary>
	public class RedeemPromoCodeRequest : SpecRequestModel
	{
		public string DiscountCode { get; set; }
		public long CustomerId { get; set; }
		public long ServiceId { get; set; }

		public override void BuildSigningString(string pApiKey)
		{
			GenerateSigningString(pApiKey, GetDictionary());
		}
	}

	/// <summary>
	/// Changes an appointment's status; a reschedule also carries the new date, times and quote.
	/// </summary>
	public class UpdateAppointmentStatusRequest : SpecRequestModel
	{
		public long AppointmentId { get; set; }
		public long QuoteId { get; set; }
		public DateTime AppointmentDate { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }

		public override void BuildSigningString(string pApiKey)
		{
			GenerateSigningString(pApiKey, GetDictionary());
		}
	}
}
