/*
 * Declares five cart model classes that have no members of their own.
 */
namespace TelleLio.Models.Models
{
	public class BICartItem
	{
	}

	public class BICartExtPayment
	{
	}

	public class BICartGratuity
	{
	}

	public class BICartGiftCard
	{
	}

	public class BICartAppointmentUpdate
	{
	}
}
