// Stand-in for SQLiteNetExtensions.Extensions (package SQLiteNetExtensions): writing an object and its links. The
// related objects themselves are not written; what is written is the foreign keys and intermediate rows that link
// them to the object, and TextBlob properties as JSON text.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class WriteOperations
    {
        /// <summary>
        /// Inserts the object and links its related objects. No relationship here cascades an insert, so recursive
        /// changes nothing.
        /// </summary>
        public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            conn.RunInTransaction(() =>
            {
                RefreshOwnKeys(conn, element);
                conn.Insert(element);
                UpdateLinks(conn, element);
            });
        }

        /// <summary>
        /// Deletes the objects. No relationship here cascades a delete, so recursive changes nothing.
        /// </summary>
        public static void DeleteAll(this SQLiteConnection conn, System.Collections.IEnumerable objects, bool recursive = false)
        {
            conn.RunInTransaction(() =>
            {
                foreach (var element in objects)
                {
                    conn.Delete(element);
                }
            });
        }

        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            conn.RunInTransaction(() =>
            {
                RefreshOwnKeys(conn, element);
                conn.Update(element);
                UpdateLinks(conn, element);
            });
        }

        /// <summary>
        /// Sets the object's own columns from its relationships: foreign keys from the objects they point at (none:
        /// the key's default), TextBlob text from its property.
        /// </summary>
        static void RefreshOwnKeys(SQLiteConnection conn, object element)
        {
            var type = element.GetType();
            foreach (var (property, attribute) in Relationships.Of(type))
            {
                var value = property.GetValue(element);
                if (attribute is TextBlobAttribute blob)
                {
                    type.GetProperty(blob.TextProperty).SetValue(element, value == null ? null : JsonConvert.SerializeObject(value));
                    continue;
                }
                var ownKey = Relationships.ForeignKey(type, Relationships.Target(property));
                if (attribute is ManyToOneAttribute || (attribute is OneToOneAttribute && ownKey != null))
                {
                    ownKey.SetValue(element, value == null ? null : Relationships.PrimaryKey(conn, value));
                }
            }
        }

        /// <summary>
        /// Makes the stored links of the object match its lists: the children's foreign keys (children no longer
        /// listed get NULL) and the intermediate rows of many-to-many lists.
        /// </summary>
        static void UpdateLinks(SQLiteConnection conn, object element)
        {
            var type = element.GetType();
            var pk = Relationships.PrimaryKey(conn, element);
            foreach (var (property, attribute) in Relationships.Of(type))
            {
                var target = Relationships.Target(property);
                var inverse = attribute is OneToManyAttribute || (attribute is OneToOneAttribute && Relationships.ForeignKey(type, target) == null);
                if (!inverse && !(attribute is ManyToManyAttribute))
                {
                    continue;
                }
                var targetMap = conn.GetMapping(target);
                var items = Relationships.Items(property.GetValue(element));
                var keys = items.Select(item => Relationships.PrimaryKey(conn, item)).ToList();
                if (attribute is ManyToManyAttribute manyToMany)
                {
                    var between = conn.GetMapping(manyToMany.IntermediateType);
                    var toOwner = Relationships.ForeignKey(manyToMany.IntermediateType, type);
                    var toTarget = Relationships.ForeignKey(manyToMany.IntermediateType, target);
                    var ownerColumn = Relationships.Column(between, toOwner);
                    var targetColumn = Relationships.Column(between, toTarget);
                    var stored = conn.Query(between, $"select * from \"{between.TableName}\" where \"{ownerColumn}\" = ?", pk)
                        .Select(row => toTarget.GetValue(row)).ToList();
                    conn.Execute($"delete from \"{between.TableName}\" where \"{ownerColumn}\" = ?" + NotIn(targetColumn, keys),
                        new object[] { pk }.Concat(keys).ToArray());
                    foreach (var key in keys.Where(k => !stored.Contains(k)).Distinct())
                    {
                        var link = Activator.CreateInstance(manyToMany.IntermediateType);
                        toOwner.SetValue(link, pk);
                        toTarget.SetValue(link, key);
                        conn.Insert(link);
                    }
                }
                else
                {
                    var inverseKey = Relationships.ForeignKey(target, type);
                    var keyColumn = Relationships.Column(targetMap, inverseKey);
                    foreach (var item in items)
                    {
                        inverseKey.SetValue(item, pk);
                    }
                    conn.Execute($"update \"{targetMap.TableName}\" set \"{keyColumn}\" = NULL where \"{keyColumn}\" = ?" + NotIn(targetMap.PK.Name, keys),
                        new object[] { pk }.Concat(keys).ToArray());
                    if (keys.Count > 0)
                    {
                        conn.Execute($"update \"{targetMap.TableName}\" set \"{keyColumn}\" = ? where \"{targetMap.PK.Name}\" in ({Marks(keys)})",
                            new object[] { pk }.Concat(keys).ToArray());
                    }
                }
            }
        }

        static string NotIn(string column, List<object> keys)
        {
            return keys.Count == 0 ? "" : $" and \"{column}\" not in ({Marks(keys)})";
        }

        static string Marks(List<object> keys)
        {
            return string.Join(",", keys.Select(k => "?"));
        }
    }
}
