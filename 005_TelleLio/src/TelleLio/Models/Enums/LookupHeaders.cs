/*
 * Lookup header names, with GetFieldValues mapping each public static string field's name to its
 * current value, for example COUNTRY to "COUNTRY".
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TelleLio.Models.Enums
{
    public class LookupHeaders
    {
        public static Dictionary<string, string> GetFieldValues()
        {
            // An instance is created only so GetType can be called; the Where filter drops any
            // field whose type is not string.
            return new LookupHeaders().GetType()
                .GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(f => f.FieldType == typeof(string))
                .ToDictionary(f => f.Name, f => (string)f.GetValue(null));
        }
        public static string COUNTRY = "COUNTRY";
        public static string TIMEZONE = "TIMEZONE";
    }
}
