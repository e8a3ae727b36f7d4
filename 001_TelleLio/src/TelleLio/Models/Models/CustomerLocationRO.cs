/*
 * Tracks a customer's item or claim at a location. It holds status, claim number, relation and the
 * job admins involved.
 */
using System;
using System.Collections.Generic;

namespace TelleLio.Models.Models
{
	public class CustomerLocationRO
	{
		public CustomerLocationRO()
		{
			JobAdmins = new List<JobAdmin>();
		}

		/// <summary>
		/// Only CreateDate is a date type. The estimated and actual delivery dates are stored as
		/// strings.
		/// </summary>
		public DateTime? CreateDate { get; set; }
		public string CurrentStatus { get; set; }
		public string EstDeliveryDate { get; set; }
		public string DeliveredDate { get; set; }
		public string ClaimNumber { get; set; }
		public string LocationName { get; set; }
		public string Name { get; set; }
		public string Relation { get; set; }
		/// <summary>
		/// LocationId is nullable, unlike UserId and CompanyId, so a record can exist without a
		/// location.
		/// </summary>
		public long? LocationId { get; set; }
		public long UserId { get; set; }
		public long CompanyId { get; set; }
		public List<JobAdmin> JobAdmins { get; set; }
	}
}
