// Stand-in for SQLiteNetExtensions (package SQLiteNetExtensions): how the relationship attributes of a type are found.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    /// <summary>
    /// Finds a type's relationship properties by reflection and what each links to: the element
    /// type of a list (a string is not a list) and the first [ForeignKey] property aimed at that
    /// type. Related values move as plain object lists, built from null, one value or a collection,
    /// and turned back into an array, List&lt;T&gt; or first item.
    /// </summary>
    internal static class Relationships
    {
        internal static IEnumerable<(PropertyInfo Property, RelationshipAttribute Attribute)> Of(Type type)
        {
            return type.GetRuntimeProperties()
                .Select(p => (p, p.GetCustomAttribute<RelationshipAttribute>(true)))
                .Where(r => r.Item2 != null);
        }

        internal static bool IsList(PropertyInfo property)
        {
            return property.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(property.PropertyType);
        }

        /// <summary>
        /// The type at the other end: the element type of a list, else the property's type.
        /// </summary>
        internal static Type Target(PropertyInfo property)
        {
            var type = property.PropertyType;
            if (!IsList(property))
            {
                return type;
            }
            return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        }

        /// <summary>
        /// The property of owner that is a [ForeignKey] to target, or null.
        /// </summary>
        internal static PropertyInfo ForeignKey(Type owner, Type target)
        {
            return owner.GetRuntimeProperties().FirstOrDefault(p =>
                p.GetCustomAttribute<ForeignKeyAttribute>(true) is ForeignKeyAttribute key && key.ForeignType.IsAssignableFrom(target));
        }

        internal static object PrimaryKey(SQLiteConnection conn, object element)
        {
            return conn.GetMapping(element.GetType()).PK.GetValue(element);
        }

        internal static string Column(TableMapping mapping, PropertyInfo property)
        {
            return mapping.FindColumnWithPropertyName(property.Name).Name;
        }

        internal static object ToPropertyValue(PropertyInfo property, List<object> items)
        {
            if (!IsList(property))
            {
                return items.FirstOrDefault();
            }
            var target = Target(property);
            if (property.PropertyType.IsArray)
            {
                var array = Array.CreateInstance(target, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(target));
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }

        internal static List<object> Items(object value)
        {
            if (value == null)
            {
                return new List<object>();
            }
            return value is IEnumerable items && !(value is string) ? items.Cast<object>().ToList() : new List<object> { value };
        }
    }
}
