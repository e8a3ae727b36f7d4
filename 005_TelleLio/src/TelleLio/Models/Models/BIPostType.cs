namespace TelleLio.Models.Enums
{
	/// <summary>
	/// Post kinds asked for in GetPosts; the values are those of PostTypes.
	/// </summary>
	public enum BIPostType
	{
		Photo = 1,
		Video = 2,
		Blog = 3,
		Promo = 4
	}
}
