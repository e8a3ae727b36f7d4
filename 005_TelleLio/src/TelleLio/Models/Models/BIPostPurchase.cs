namespace TelleLio.Models.Models
{
	public class BIPostPurchase
	{
	}
}
