namespace TelleLio.Models.Models
{
	/// <summary>
	/// Base of the server entity models.
	/// </summary>
	public class BaseModel
	{
	}
}
