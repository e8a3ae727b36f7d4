/*
 * Form status names, plus a check that a string is one of them.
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

        /// <summary>
        /// Reads every public static field by reflection and compares ignoring case, so "draft"
        /// passes and null fails. Any public static field added here joins the valid set.
        /// </summary>
        public static bool IsValid(string str)
        {
            return typeof(FormExtStatus).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Select(s => s.GetValue(s).ToString()).Any(a => a.Equals(str, StringComparison.OrdinalIgnoreCase));
        }
    }
}
