using System;
using System.Reflection;
using Java.Lang;

namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// This class gets around the casting issue during instantiation
    /// </summary>
    public static class ObjectTypeHelper
    {
        /// <summary>
        /// Reads the managed object that a Java wrapper exposes through a property named Instance.
        /// Returns null when that property is missing or holds another type.
        /// </summary>
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propInfo = obj.GetType().GetProperty("Instance");
            if (propInfo == null) return null;

            return propInfo.GetValue(obj, null) as T;
        }
    }
}
