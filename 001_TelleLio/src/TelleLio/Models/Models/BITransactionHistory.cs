/*
 * Records one payment transaction for a company: amount, date, description, payment type and
 * method, and the card or account used as a BIUserPayment.
 */
using System;

namespace TelleLio.Models.Models
{
	public class BITransactionHistory : BaseModel
	{
		public long TransactionId { get; set; }
		public long CompanyId { get; set; }
		public string TransactionUid { get; set; }
		public string PaymentType { get; set; }
		public string PaidWith { get; set; }
		public decimal AmountPaid { get; set; }
		public DateTime TransactionDate { get; set; }
		public string TransactionDescription { get; set; }
		public BIUserPayment PaymentSource { get; set; }
	}
}
