using System.Collections.Generic;
using System.Linq;

namespace TelleLio.AndroidAdmin.Helpers
{
    /// <summary>
    /// A key/value pair of a notification's data, as the notification intents carry it in JSON.
    /// </summary>
    public class SerializableKVP
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public static Dictionary<string, string> ToDictionary(List<SerializableKVP> pList)
        {
            var dict = new Dictionary<string, string>();
            foreach (var kvp in pList ?? new List<SerializableKVP>())
            {
                dict[kvp.Key] = kvp.Value;
            }
            return dict;
        }

        public static List<SerializableKVP> ListFromDictionary(IDictionary<string, string> pDict)
        {
            return pDict.Select(x => new SerializableKVP() { Key = x.Key, Value = x.Value }).ToList();
        }
    }
}
