// Stand-in for Xamarin.Auth (package Xamarin.Auth): the account store, kept in a JSON file so saved accounts
// outlive the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Xamarin.Auth
{
    public class AccountStore
    {
        static readonly object sync = new object();

        /// <summary>
        /// Folder of the accounts file; the device program may point it elsewhere before the first use.
        /// </summary>
        public static string Folder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Xamarin.Auth");

        static string FilePath => Path.Combine(Folder, "accounts.json");

        public static AccountStore Create()
        {
            return new AccountStore();
        }

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (sync)
            {
                return Load().TryGetValue(serviceId, out var accounts) ? accounts : new List<Account>();
            }
        }

        /// <summary>
        /// Replaces the service's account of the same user name, or adds it.
        /// </summary>
        public void Save(Account account, string serviceId)
        {
            lock (sync)
            {
                var all = Load();
                if (!all.TryGetValue(serviceId, out var accounts))
                {
                    all[serviceId] = accounts = new List<Account>();
                }
                accounts.RemoveAll(a => a.Username == account.Username);
                accounts.Add(new Account { Username = account.Username, Properties = new Dictionary<string, string>(account.Properties) });
                Store(all);
            }
        }

        public void Delete(Account account, string serviceId)
        {
            lock (sync)
            {
                var all = Load();
                if (all.TryGetValue(serviceId, out var accounts) && accounts.RemoveAll(a => a.Username == account.Username) > 0)
                {
                    Store(all);
                }
            }
        }

        static Dictionary<string, List<Account>> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, List<Account>>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, List<Account>>>(File.ReadAllText(FilePath));
        }

        static void Store(Dictionary<string, List<Account>> all)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }
}
