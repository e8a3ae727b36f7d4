namespace SharedCore
{
    /// <summary>
    /// Use to format string data
    /// </summary>
    public static class StringExtension
	{
		/// <summary>
		/// Longer strings keep maxChars characters plus "...", so "abcdef" with 3 gives "abc..." (6
		/// chars). A null value throws.
		/// </summary>
		public static string Truncate(this string value, int maxChars)
		{
			return value.Length <= maxChars ? value : value.Substring(0, maxChars) + "...";
		}
	}
}
