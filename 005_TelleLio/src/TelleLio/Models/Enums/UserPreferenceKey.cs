namespace TelleLio.Models.Enums
{
    /// <summary>
    /// Preference keys, written in upper case without separators.
    /// </summary>
    public class UserPreferenceKey
    {
        public static string Gender = "GENDER";
        public static string ExcludeStaff = "EXCLSTAFF";
    }
}
