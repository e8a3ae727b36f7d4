/*
 * One key/value metadata pair attached to a Stripe plan.
 */
namespace TelleLio.Models.Models
{
	public class StripeMetadata
	{
		public string Key { get; set; }
		public string Value { get; set; }

		public StripeMetadata()
		{
		}
	}
}
