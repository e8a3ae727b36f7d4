/*
 * Truncate shortens strings longer than maxChars and appends "...", so results reach maxChars + 3
 * characters.
 */
namespace SharedCore
{
    public static class StringExtension
    {
        public static string Truncate(this string value, int maxChars)
        {
            if (value.Length > maxChars)
            {
                return value.Substring(0, maxChars) + "...";
            }

            return value;
        }
    }
}
