// Stand-in for SQLiteNetExtensions.Extensions (package SQLiteNetExtensions): reading objects with their related
// objects. The objects read first get every relationship filled in; with recursive, the objects that a CascadeRead
// relationship loads get their CascadeRead relationships filled in too, each row read once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            var element = conn.Get<T>(pk);
            LoadChildren(conn, element, false, recursive, new Dictionary<(Type, object), object>());
            return element;
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false)
            where T : new()
        {
            var query = conn.Table<T>();
            var elements = (filter == null ? query : query.Where(filter)).ToList();
            var loaded = new Dictionary<(Type, object), object>();
            foreach (var element in elements)
            {
                LoadChildren(conn, element, false, recursive, loaded);
            }
            return elements;
        }

        static void LoadChildren(SQLiteConnection conn, object element, bool onlyCascadeRead, bool recursive,
            Dictionary<(Type, object), object> loaded)
        {
            var type = element.GetType();
            loaded[(type, Relationships.PrimaryKey(conn, element))] = element;
            foreach (var (property, attribute) in Relationships.Of(type))
            {
                if (attribute is TextBlobAttribute blob)
                {
                    var text = (string)type.GetProperty(blob.TextProperty).GetValue(element);
                    // This stub always deserializes the blob text with Newtonsoft.Json, whereas
                    // the library uses whatever serializer was registered through
                    // TextBlobOperations.SetTextSerializer, which is JSON only by default.
                    property.SetValue(element, text == null ? null : JsonConvert.DeserializeObject(text, property.PropertyType));
                    continue;
                }
                if (onlyCascadeRead && !attribute.IsCascadeRead)
                {
                    continue;
                }
                var found = new List<object>();
                foreach (var row in Related(conn, element, property, attribute))
                {
                    var key = (row.GetType(), Relationships.PrimaryKey(conn, row));
                    if (loaded.TryGetValue(key, out var known))
                    {
                        found.Add(known);
                        continue;
                    }
                    found.Add(row);
                    if (recursive && attribute.IsCascadeRead)
                    {
                        LoadChildren(conn, row, true, recursive, loaded);
                    }
                    else
                    {
                        loaded[key] = row;
                    }
                }
                property.SetValue(element, Relationships.ToPropertyValue(property, found));
            }
        }

        static List<object> Related(SQLiteConnection conn, object element, PropertyInfo property, RelationshipAttribute attribute)
        {
            var type = element.GetType();
            var target = Relationships.Target(property);
            var targetMap = conn.GetMapping(target);
            var ownKey = Relationships.ForeignKey(type, target);
            if (attribute is ManyToOneAttribute || (attribute is OneToOneAttribute && ownKey != null))
            {
                var key = ownKey.GetValue(element);
                var row = key == null ? null : conn.Find(key, targetMap);
                return row == null ? new List<object>() : new List<object> { row };
            }
            var pk = Relationships.PrimaryKey(conn, element);
            if (attribute is ManyToManyAttribute manyToMany)
            {
                var between = conn.GetMapping(manyToMany.IntermediateType);
                var toOwner = Relationships.ForeignKey(manyToMany.IntermediateType, type);
                var toTarget = Relationships.ForeignKey(manyToMany.IntermediateType, target);
                return conn.Query(targetMap,
                    $"select * from \"{targetMap.TableName}\" where \"{targetMap.PK.Name}\" in " +
                    $"(select \"{Relationships.Column(between, toTarget)}\" from \"{between.TableName}\" where \"{Relationships.Column(between, toOwner)}\" = ?)",
                    pk);
            }
            var inverseKey = Relationships.ForeignKey(target, type);
            return conn.Query(targetMap,
                $"select * from \"{targetMap.TableName}\" where \"{Relationships.Column(targetMap, inverseKey)}\" = ?", pk);
        }
    }
}
