/*
 * Webhook action names in OBJECT:EVENT form, with IsValid checking by reflection, ignoring case,
 * whether a string matches any public static field.
 */
using System;
using System.Linq;

namespace TelleLio.Models.Enums
{
    public static class WebhookActionTypes
    {
        public static readonly string ANSWERCOMPLETED = "ANSWER:COMPLETED";
        public static readonly string FORMPUBLISHED = "FORM:PUBLISHED";
        public static readonly string FORMUNPUBLISHED = "FORM:UNPUBLISHED";

        public static bool IsValid(string str)
        {
            // For example, "form:published" is valid, while null or an unlisted action returns
            // false.
            var values = typeof(WebhookActionTypes).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Select(s => s.GetValue(s).ToString());
            return values.Any(a => a.Equals(str, StringComparison.OrdinalIgnoreCase));
        }
    }
}
