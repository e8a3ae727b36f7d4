// Stand-in for the Android host's calendar provider (content://com.android.calendar), written from the app's
// calls (EventCalendar): its Calendars and Events tables are kept in memory for the run. Insert stores the
// row and returns its id uri; Query returns the stored rows for the projection and for a selection of
// "column op ?" conditions joined by AND (==, =, !=, >=, <=, >, <, IN, NOT IN); Update and Delete change the
// rows a uri's id or a selection names and return how many. The device lists the events (AndroidHost.CalendarEvents).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Database;

namespace Android.Content
{
    static class CalendarProvider
    {
        const string Authority = "com.android.calendar";
        static readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>
        {
            ["calendars"] = new List<Dictionary<string, object>>(),
            ["events"] = new List<Dictionary<string, object>>(),
        };
        static long nextId = 1;

        static readonly Regex Condition = new Regex(
            @"(\w+)\s*(NOT\s+IN|IN|==|!=|>=|<=|=|>|<)\s*(\([\s?,]*\)|\?)", RegexOptions.IgnoreCase);

        public static bool Handles(Android.Net.Uri uri) => uri?.Scheme == "content" && uri.Host == Authority;

        /// <summary>The table a uri names, and the row id it ends with, if any.</summary>
        static (List<Dictionary<string, object>> table, string baseUri, long? id) Target(Android.Net.Uri uri)
        {
            var segments = uri.Path.Trim('/').Split('/');
            if (!tables.TryGetValue(segments[0], out var table)) throw new ArgumentException("Unknown URI " + uri);
            long? id = segments.Length > 1 && long.TryParse(segments[1], out var n) ? n : (long?)null;
            return (table, "content://" + Authority + "/" + segments[0], id);
        }

        public static Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            lock (tables)
            {
                var (table, baseUri, _) = Target(uri);
                var row = new Dictionary<string, object>(values.Values) { ["_id"] = nextId++ };
                table.Add(row);
                return Android.Net.Uri.Parse(baseUri + "/" + row["_id"]);
            }
        }

        public static ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs)
        {
            lock (tables)
            {
                var rows = Select(uri, selection, selectionArgs);
                // With a null projection, only the columns that some stored row actually holds are
                // returned, whereas the real provider returns every column of the table.
                var columns = projection ?? rows.SelectMany(r => r.Keys).Distinct().ToArray();
                return new RowsCursor(columns, rows.Select(r => columns.Select(c => r.TryGetValue(c, out var v) ? v : null).ToArray()).ToList());
            }
        }

        public static int Update(Android.Net.Uri uri, ContentValues values, string where, string[] selectionArgs)
        {
            lock (tables)
            {
                var rows = Select(uri, where, selectionArgs);
                foreach (var row in rows)
                    foreach (var kv in values.Values) row[kv.Key] = kv.Value;
                return rows.Count;
            }
        }

        public static int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        {
            lock (tables)
            {
                var table = Target(uri).table;
                var rows = Select(uri, where, selectionArgs);
                foreach (var row in rows) table.Remove(row);
                return rows.Count;
            }
        }

        /// <summary>The stored events (copies of their rows).</summary>
        public static List<Dictionary<string, object>> Events()
        {
            lock (tables) return tables["events"].Select(e => new Dictionary<string, object>(e)).ToList();
        }

        static List<Dictionary<string, object>> Select(Android.Net.Uri uri, string selection, string[] args)
        {
            var (table, _, id) = Target(uri);
            var rows = table.Where(r => id == null || Equals(r["_id"], id.Value)).ToList();
            if (string.IsNullOrWhiteSpace(selection)) return rows;
            var conditions = new List<Func<Dictionary<string, object>, bool>>();
            int next = 0;
            // Only "column op ?" terms are read, and all of them are joined by AND; OR, grouping
            // parentheses and literal values are skipped, whereas the real provider evaluates the
            // whole selection as SQL.
            foreach (Match m in Condition.Matches(selection))
            {
                string column = m.Groups[1].Value, op = Regex.Replace(m.Groups[2].Value.ToUpperInvariant(), @"\s+", " ");
                int count = m.Groups[3].Value.Count(c => c == '?');
                var values = args.Skip(next).Take(count).ToList();
                next += count;
                conditions.Add(row =>
                {
                    row.TryGetValue(column, out var value);
                    switch (op)
                    {
                        case "IN": return values.Any(v => Compare(value, v) == 0);
                        case "NOT IN": return values.All(v => Compare(value, v) != 0);
                        case "==": case "=": return Compare(value, values[0]) == 0;
                        case "!=": return Compare(value, values[0]) != 0;
                        case ">=": return Compare(value, values[0]) >= 0;
                        case "<=": return Compare(value, values[0]) <= 0;
                        case ">": return Compare(value, values[0]) > 0;
                        default: return Compare(value, values[0]) < 0;
                    }
                });
            }
            return rows.Where(r => conditions.All(c => c(r))).ToList();
        }

        /// <summary>Compares as numbers when both are numbers, else as text (as SQLite does for these columns).</summary>
        static int Compare(object value, string arg)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var a)
                && double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var b))
                return a.CompareTo(b);
            return string.CompareOrdinal(text, arg);
        }

        class RowsCursor : Java.Lang.Object, ICursor
        {
            readonly string[] columns;
            readonly List<object[]> rows;
            int position = -1;

            public RowsCursor(string[] columns, List<object[]> rows) { this.columns = columns; this.rows = rows; }

            public int Count => rows.Count;
            /// <summary>
            /// Closing does nothing here, while an Android cursor frees its resources and cannot be
            /// used after Close.
            /// </summary>
            public void Close() { }
            public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
            public int GetColumnIndexOrThrow(string columnName) => GetColumnIndex(columnName) is int i && i >= 0 ? i : throw new ArgumentException(columnName);
            /// <summary>
            /// A null column comes back as an empty string here, because Convert.ToString gives
            /// that for null, whereas Android's GetString returns null.
            /// </summary>
            public string GetString(int columnIndex) => Convert.ToString(rows[position][columnIndex], CultureInfo.InvariantCulture);
            public long GetLong(int columnIndex) => long.TryParse(GetString(columnIndex), out var v) ? v : 0;
            public int GetInt(int columnIndex) => (int)GetLong(columnIndex);
            public bool MoveToFirst() { position = 0; return rows.Count > 0; }
            public bool MoveToNext() { if (position < rows.Count) position++; return position < rows.Count; }
        }
    }
}
