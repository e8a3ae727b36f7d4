/*
 * Form status names held as static readonly strings, plus a case-insensitive membership check done
 * by reflection over this class's public static fields.
 */
using System;
using System.Linq;

namespace TelleLio.Models.Enums
{
    public static class FormExtStatus
    {
        public static readonly string DRAFT = "Draft";
        public static readonly string PUBLISHED = "Published";
        public static readonly string UNPUBLISHED = "Unpublished";
        public static readonly string DELETED = "Deleted";

        public static bool IsValid(string str)
        {
            // For static fields GetValue ignores its argument, so each field's string is read;
            // "draft" matches Draft, while null or unknown text gives false.
            var values = typeof(FormExtStatus).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Select(s => s.GetValue(s).ToString());
            return values.Any(a => a.Equals(str, StringComparison.OrdinalIgnoreCase));
        }
    }
}
