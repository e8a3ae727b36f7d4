/*
 * Plain result of a Stripe charge.
 */
using System;

namespace TelleLio.Models.Models
{
	public class BIStripeCharge
	{
		public BIStripeCharge()
		{
		}

		public string Id { get; set; }
		/// <summary>
		/// Amount is a whole-number long, unlike the decimal amounts on the other models.
		/// </summary>
		public long Amount { get; set; }
		public DateTime Created { get; set; }
		public string FailureCode { get; set; }
		public string FailureMessage { get; set; }
		public bool Paid { get; set; }
		public string Status { get; set; }
	}
}
