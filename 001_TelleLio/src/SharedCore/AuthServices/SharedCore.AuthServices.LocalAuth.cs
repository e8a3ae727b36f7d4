/*
 * Keeps sign-in credentials in the device's Xamarin.Auth AccountStore, with one Account per user
 * and company under a service id built from a fixed prefix and the app bundle id. Each stored
 * account is named "<user>_<companyId>" and keeps its settings as string properties. A "LoggedIn"
 * flag marks the active account, and an account without that flag counts as logged in. The
 * bundle-id constructor finds the first logged-in account and copies its properties into this
 * object's fields. The save, update, log-out and delete methods rewrite the store, and for
 * password and token they also update these fields. In Branded apps, saving replaces every stored
 * account; in other apps several accounts stay and only the newest is flagged logged in.
 */
using System;
using System.Linq;
using System.Text;
using Xamarin.Auth;
using SharedCore.Domain;
using System.Security.Cryptography;

namespace SharedCore.AuthServices
{
    public class LocalAuth
    {
        /// <summary>
        /// Backing field for AccountStoreInstance; it stays null until the property is first read.
        /// </summary>
        private AccountStore _AccountStoreInstance;
        public AccountStore AccountStoreInstance
        {
            // Creates the store on first read and returns that same instance afterwards, so every
            // instance method here works against one store.
            get
            {
                if (_AccountStoreInstance == null)
                {
                    _AccountStoreInstance = AccountStore.Create();
                    return _AccountStoreInstance;
                }
                else
                {
                    return _AccountStoreInstance;
                }
            }
        }

        /// <summary>
        /// Static because the chaining constructor needs it inside this(...), where no instance
        /// field can be referenced yet.
        /// </summary>
        private static string mServicePrefix = "Lannenix";
        /// <summary>
        /// Service id that every instance method passes to the store, for example prefix + "_" +
        /// bundle id; only the bundle-id constructor sets it.
        /// </summary>
        private string mServiceID = "";

        /// <summary>
        /// Private, so callers must supply a bundle id or an account.
        /// </summary>
        private LocalAuth() { }

        public string GetServiceID()
        {
            return mServiceID;
        }

        /// <summary>
        /// Runs the account constructor first with the logged-in account for this service, which
        /// may be null and then leaves every field at its default. Only after that does it store
        /// the service id, so the copied fields never depend on mServiceID.
        /// </summary>
        public LocalAuth(string pAppBundleId) : this(GetCurrentLoggedAccountForService(mServicePrefix + "_" + pAppBundleId))
        {
            mServiceID = mServicePrefix + "_" + pAppBundleId;
        }

        /// <summary>
        /// Uses a fresh AccountStore rather than AccountStoreInstance because this method is static
        /// and runs from a constructor initializer, before the instance exists.
        /// </summary>
        public static Account GetCurrentLoggedAccountForService(string pServiceId)
        {
            Account result = null;

            var allAccounts = AccountStore.Create().FindAccountsForService(pServiceId);
            if (allAccounts != null)
            {
                // Picks the first account whose "LoggedIn" value parses as true, or that has no
                // such key. Convert.ToBoolean accepts "true" or "false" in any letter case and
                // throws FormatException on other text. With no match the result is null.
                result = allAccounts.Where(x => { return x.Properties.ContainsKey("LoggedIn") ? Convert.ToBoolean(x.Properties["LoggedIn"]) : true; }).FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Copies a stored account's string properties into the typed fields; a null account leaves
        /// them all at their defaults.
        /// </summary>
        public LocalAuth(Account pAccount)
        {
            if (pAccount != null)
            {
                // UserName is optional in the store. Password, DeviceWidth, DeviceType and Token
                // below are read without a key check, so the account must hold them.
                if (pAccount.Properties.ContainsKey("UserName"))
                    UserName = pAccount.Properties["UserName"];

                // Store Password clear and hashed
                ClearPassword = pAccount.Properties["Password"];
                Password = LocalAuth.HashPassword(pAccount.Properties["Password"]);

                DeviceWidth = pAccount.Properties["DeviceWidth"];
                DeviceType = pAccount.Properties["DeviceType"];
                Token = pAccount.Properties["Token"];

                // A missing or unparsable id stays 0 because TryParse writes 0 on failure; for
                // example "42" gives 42 and "abc" gives 0. RoleId and UserId below follow the same
                // rule.
                long lCompanyId = 0;
                if (pAccount.Properties.ContainsKey("CompanyId"))
                    long.TryParse(pAccount.Properties["CompanyId"], out lCompanyId);
                CompanyId = lCompanyId;

                // Branded apps use the company id as the app id; every other app type gets 0.
                AppId = SharedConfig.AppType == AppType.Branded ? lCompanyId : 0;

                long lUserId = 0;
                if (pAccount.Properties.ContainsKey("UserId"))
                    long.TryParse(pAccount.Properties["UserId"], out lUserId);

                UserId = lUserId;

                long lRoleId = 0;
                if (pAccount.Properties.ContainsKey("RoleId"))
                    long.TryParse(pAccount.Properties["RoleId"], out lRoleId);

                RoleId = lRoleId;
            }
        }
        
        public string UserName { get; set; }

        public string Password { get; set; }

        public string ClearPassword { get; set; }

        public string DeviceWidth { get; set; }

        public int LoginMethod { get; set; }

        public string DeviceType { get; set; }

        public long CompanyId { get; set; }

        public long AppId { get; set; }

        public long UserId { get; set; }

        public long RoleId { get; set; }

        public string Token { get; set; }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters. BitConverter
        /// produces text like "AB-0F-…", the dashes are removed and the result is lowered to
        /// "ab0f…". Null, empty or whitespace input returns an empty string instead of a hash.
        /// </summary>
        public static string HashPassword(string pPassword)
        {
            string hashPass = string.Empty;
            if (!string.IsNullOrWhiteSpace(pPassword))
            {
                using (SHA256 sha256 = new SHA256Managed())
                {
                    hashPass = BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(pPassword), 0, Encoding.UTF8.GetByteCount(pPassword))).Replace("-", "").ToLower();
                }
            }

            return hashPass;
        }

        /// <summary>
        /// Finds the stored account named pUserName + "_" + pCompanyId, so "user1" and 42 give
        /// "user1_42", and saves the new password into it. The in-memory ClearPassword and hashed
        /// Password change only when that account exists.
        /// </summary>
        public void UpdatePassword(long pCompanyId, string pUserName, string pPassword)
        {
           
            var accountFound = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
            if (accountFound != null)
            {
                accountFound.Properties["Password"] = pPassword;
                AccountStoreInstance.Save(accountFound, mServiceID);

                ClearPassword = pPassword;
                Password = LocalAuth.HashPassword(pPassword);
            }
        }

        /// <summary>
        /// Uses the same lookup as UpdatePassword; the new token reaches the store and Token only
        /// if the account is found.
        /// </summary>
        public void UpdateToken(long pCompanyId, string pUserName, string pToken)
        {
            var accountFound = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
            if (accountFound != null)
            {
                accountFound.Properties["Token"] = pToken;
                AccountStoreInstance.Save(accountFound, mServiceID);

                Token = pToken;
            }
        }

        /// <summary>
        /// First clears the way: Branded apps delete every stored account, and other apps keep them
        /// but flag each one logged out. Then, if both user name and password are non-blank, the
        /// account for this user and company is updated or created with LoggedIn "true". That makes
        /// it the account the bundle-id constructor and IsLoggedIn() pick up. Blank credentials
        /// still leave the earlier accounts deleted or logged out, with nothing new saved. pUser
        /// must not be null because its ids and token are read.
        /// </summary>
        public void SaveCredentials(string pUserName, string pPassword, long pCompanyId, string pDeviceId, int pDeviceWidth, string pDeviceType, APPUser pUser, int pLoginMethod)
        {
            GetAllSavedAccounts();

            if (SharedConfig.AppType == AppType.Branded)
            {
                DeleteCredentials();
            }
            else
            {
                LogOutAllAccounts();
            }

            if (string.IsNullOrWhiteSpace(pDeviceId))
                pDeviceId = " ";

            if (!string.IsNullOrWhiteSpace(pUserName) && !string.IsNullOrWhiteSpace(pPassword))
            {
                var accountFound = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();

                // An existing account keeps any other properties it has, and each key here is
                // overwritten, or added when it is absent.
                if (accountFound != null)
                {
                    if (accountFound.Properties.ContainsKey("UserName"))
                        accountFound.Properties["UserName"] = pUserName;
                    else
                        accountFound.Properties.Add("UserName", pUserName);

                    accountFound.Properties["LoggedIn"] = "true";

                    accountFound.Properties["Password"] = pPassword;

                    if (accountFound.Properties.ContainsKey("LoginMethod"))
                        accountFound.Properties["LoginMethod"] = pLoginMethod.ToString();
                    else
                        accountFound.Properties.Add("LoginMethod", pLoginMethod.ToString());

                    if (accountFound.Properties.ContainsKey("CompanyId"))
                        accountFound.Properties["CompanyId"] = pCompanyId.ToString();
                    else
                        accountFound.Properties.Add("CompanyId", pCompanyId.ToString());

                    //Add user Info
                    if (accountFound.Properties.ContainsKey("UserId"))
                        accountFound.Properties["UserId"] = pUser.UserId.ToString();
                    else
                        accountFound.Properties.Add("UserId", pUser.UserId.ToString());

                    //Add Role Info
                    if (accountFound.Properties.ContainsKey("RoleId"))
                        accountFound.Properties["RoleId"] = pUser.RoleId.ToString();
                    else
                        accountFound.Properties.Add("RoleId", pUser.RoleId.ToString());

                    if (accountFound.Properties.ContainsKey("DeviceWidth"))
                        accountFound.Properties["DeviceWidth"] = pDeviceWidth.ToString();
                    else
                        accountFound.Properties.Add("DeviceWidth", pDeviceWidth.ToString());

                    if (accountFound.Properties.ContainsKey("DeviceType"))
                        accountFound.Properties["DeviceType"] = pDeviceType.ToString();
                    else
                        accountFound.Properties.Add("DeviceType", pDeviceType.ToString());

                    if (accountFound.Properties.ContainsKey("Token"))
                        accountFound.Properties["Token"] = pUser.AuthToken.ToString();
                    else
                        accountFound.Properties.Add("Token", pUser.AuthToken.ToString());

                    AccountStoreInstance.Save(accountFound, mServiceID);
                }
                else
                {
                    // A new account gets every key at once; Username holds the composite
                    // "user_company" name that all the lookups match on.
                    accountFound = new Account();
                    accountFound.Username = pUserName + "_" + pCompanyId.ToString();
                    accountFound.Properties.Add("UserName", pUserName);
                    accountFound.Properties.Add("LoggedIn", "true");

                    accountFound.Properties.Add("LoginMethod", pLoginMethod.ToString());

                    accountFound.Properties.Add("Password", pPassword);

                    accountFound.Properties.Add("DeviceWidth", pDeviceWidth.ToString());
                    accountFound.Properties.Add("DeviceType", pDeviceType.ToString());

                    accountFound.Properties.Add("CompanyId", pCompanyId.ToString());

                    //Add user Info
                    accountFound.Properties.Add("UserId", pUser.UserId.ToString());
                    //Add Role Info
                    accountFound.Properties.Add("RoleId", pUser.RoleId.ToString());

                    accountFound.Properties.Add("Token", pUser.AuthToken.ToString());

                    AccountStoreInstance.Save(accountFound, mServiceID);

                }
            }
        }
        
        /// <summary>
        /// Returns a new list of this service's accounts, or an empty list when the store returns
        /// null.
        /// </summary>
        public System.Collections.Generic.List<Account> GetAllSavedAccounts()
        {
            System.Collections.Generic.List<Account> lReturn = new System.Collections.Generic.List<Account>();

            var accounts = AccountStoreInstance.FindAccountsForService(mServiceID);
            if (accounts != null)
            {
                lReturn = accounts.ToList();
            }
            return lReturn;
        }

        /// <summary>
        /// Removes every account stored under this service id, whether logged in or not.
        /// </summary>
        public void DeleteCredentials()
        {
            var accountsAvailable = AccountStoreInstance.FindAccountsForService(mServiceID);

            if (accountsAvailable != null)
            {
                foreach (var item in accountsAvailable)
                {
                    AccountStoreInstance.Delete(item, mServiceID);
                }
            }
        }

        /// <summary>
        /// Keeps only the first account in the store's enumeration order. Each later account is
        /// deleted through the cached store and again through a newly created one. Exceptions are
        /// swallowed per account, so the loop goes on to the next.
        /// </summary>
        public void DeleteCredentialsExceptMain()
        {
            var accountsAvailable = AccountStoreInstance.FindAccountsForService(mServiceID);

            if (accountsAvailable != null)
            {
                int count = 0;
                foreach (var item in accountsAvailable)
                {
                    if (count > 0)
                    {
                        try
                        {
                            AccountStoreInstance.Delete(item, mServiceID);
                            AccountStore.Create().Delete(item, mServiceID);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    count++;
                }
            }
        }

        /// <summary>
        /// Log out all accounts, this will allow multiple accounts to be saved, but with all set to loggedin = false
        /// </summary>
        public void LogOutAllAccounts()
        {
            // Any exception, including ToList on a null result, is caught and only its stack trace
            // is written to the console, so callers such as SaveCredentials carry on.
            try
            {
               
                var accountsAvailable = AccountStoreInstance.FindAccountsForService(mServiceID).ToList();

                foreach (var item in accountsAvailable)
                {
                    item.Properties["LoggedIn"] = "false";
                    AccountStoreInstance.Save(item, mServiceID);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Counts the accounts under this service id, whatever their LoggedIn flag.
        /// </summary>
        public int NumberOfAccountsSaved()
        {
            var accountsAvailable = AccountStoreInstance.FindAccountsForService(mServiceID).ToList();

            return accountsAvailable.Count;
        }

        /// <summary>
        /// Logs every account out, then flags the first one the store returns as logged in; with no
        /// accounts saved, none ends up logged in.
        /// </summary>
        public void SwitchAccountsToFirst()
        {
            LogOutAllAccounts();

            var accounts = AccountStoreInstance.FindAccountsForService(mServiceID).ToList();

            if (accounts.Count > 0)
            {
                var acc = accounts.First();

                acc.Properties["LoggedIn"] = "true";

                AccountStoreInstance.Save(acc, mServiceID);
            }
        }
        
        /// <summary>
        /// Deletes only the "user_company" account for these arguments, if it exists, then writes
        /// the remaining count to the console.
        /// </summary>
        public void DeleteCredentials(long pCompanyId, string pUserName)
        {
            var accountFound = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();

            if (accountFound != null)
            {
                AccountStoreInstance.Delete(accountFound, mServiceID);
            }

            Console.Write(GetAllSavedAccounts().Count);
        }

        /// <summary>
        /// Uses the same test as GetCurrentLoggedAccountForService. It returns true when any
        /// account is flagged "true" or has no LoggedIn key, and false when none match.
        /// </summary>
        public bool IsLoggedIn()
        {
            bool result = false;
            var acc = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => { return x.Properties.ContainsKey("LoggedIn") ? Convert.ToBoolean(x.Properties["LoggedIn"]) : true; }).FirstOrDefault();

            if (acc != null)
                result = true;
            return result;
        }

        /// <summary>
        /// Returns false when no account exists for this user and company; otherwise returns that
        /// account's LoggedIn flag, with a missing key counted as logged in.
        /// </summary>
        public bool IsLoggedIn(long pCompanyId, string pUserName)
        {
            bool result = false;

            //get account for this user/company
            var accountFound = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();

            if (accountFound != null)
            {
                result = accountFound.Properties.ContainsKey("LoggedIn") ? Convert.ToBoolean(accountFound.Properties["LoggedIn"]) : true;
            }

            return result;
        }

    }
}
