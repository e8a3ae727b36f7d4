/*
 * Plain result of a PayPal call: transaction id, status, authorisation URL, success flag and
 * message.
 */
namespace TelleLio.Models.Models
{
	public class BIPayPalReturn
	{
		public BIPayPalReturn()
		{

		}

		public string TransactionId { get; set; }
		public string Status { get; set; }
		public string AuthUrl { get; set; }
		public bool Success { get; set; }
		public string Message { get; set; }
	}
}
