/*
 * Describes a Stripe billing plan with its amount, interval, trial settings and key/value
 * metadata.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class BIStripePlan : BaseModel
	{
		public BIStripePlan()
		{
			MetaData = new List<StripeMetadata>();
		}

		public List<StripeMetadata> MetaData { get; set; }
		public string Id { get; set; }
		public bool Active { get; set; }
		public decimal Amount { get; set; }
		public string BillingScheme { get; set; }
		public DateTime Created { get; set; }
		public string Currency { get; set; }
		public string Interval { get; set; }
		public long IntervalCount { get; set; }
		public bool IsLive { get; set; }
		public string Nickname { get; set; }
		public long? TrialPeriod { get; set; }
		public string Message { get; set; }
		/// <summary>
		/// True whenever TrialPeriod has any value, including 0. A null TrialPeriod gives false.
		/// TrialStart and TrialEnd do not affect it.
		/// </summary>
		public bool HasTrial
		{
			get
			{
				return TrialPeriod.HasValue;
			}
		}
		public DateTime? TrialStart { get; set; }
		public DateTime? TrialEnd { get; set; }

	}
}
