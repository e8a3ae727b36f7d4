/*
 * Keeps the app's saved logins in the device account store and exposes the one currently marked
 * logged in. The string constructor builds the service id, loads the first logged-in account into
 * this object's properties, and only then records the service id that every store method uses.
 * SaveCredentials, UpdatePassword and UpdateToken write account properties, and the LoggedIn flag
 * decides which account counts as current. In a Branded app, saving a login first deletes all the
 * other accounts; otherwise it marks them logged out.
 */
using SharedCore;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Auth;

namespace SharedCore.AuthServices
{
	/// <summary>
	/// Wraps the device account store for one service id, "Lannenix_" plus the bundle id. Each saved
	/// login is one Account named "&lt;user&gt;_&lt;companyId&gt;", with every value kept as a
	/// string property.
	/// </summary>
	public class LocalAuth
	{
		#region Variables
		/// <summary>
		/// This is static because the string constructor's chained call needs it before any
		/// instance field exists.
		/// </summary>
		private static string mServicePrefix = "Lannenix";
		private AccountStore _AccountStoreInstance;
		/// <summary>
		/// The store is created on first read and reused afterwards, so all instance methods share
		/// one store object.
		/// </summary>
		public AccountStore AccountStoreInstance
		{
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
		string mServiceID = "";
		#endregion
		#region Constructors
		private LocalAuth()
		{
		}
		public string GetServiceID()
		{
			return mServiceID;
		}

		/// <summary>
		/// The chained Account constructor runs first, so the properties are loaded from the
		/// current logged-in account, or left at their defaults when there is none, before
		/// mServiceID is assigned.
		/// </summary>
		public LocalAuth(string pAppBundleId):this(GetCurrentLoggedAccountForService(mServicePrefix+"_"+ pAppBundleId))
		{
			mServiceID = mServicePrefix + "_" + pAppBundleId;
		}

		/// <summary>
		/// Returns the first account whose LoggedIn property parses as true or is absent. Returns
		/// null when no account qualifies or when the store returns null. A LoggedIn value other
		/// than true/false text makes Convert.ToBoolean throw.
		/// </summary>
		public static Account GetCurrentLoggedAccountForService(string pServiceId)
		{
			// Creates a fresh store, because a static method cannot use the lazy
			// AccountStoreInstance.
			var savedAccounts = AccountStore.Create().FindAccountsForService(pServiceId);
			if (savedAccounts != null)
			{
				var accountsToReturn = savedAccounts.Where(x => x.Properties.ContainsKey("LoggedIn") ? Convert.ToBoolean(x.Properties["LoggedIn"]) : true);
				 return accountsToReturn.FirstOrDefault();
			}
			return null;
		}

		/// <summary>
		/// Password, DeviceWidth, DeviceType and Token are read without a key check, so the account
		/// must contain them. The password is kept both as stored and as its hash. A null account
		/// leaves every property at its default.
		/// </summary>
		public LocalAuth(Account pAccount)
		{
			if (pAccount != null)
			{
				if (pAccount.Properties.ContainsKey("UserName"))
				{
					this.UserName = pAccount.Properties["UserName"];
				}
				this.ClearPassword = pAccount.Properties["Password"];
				this.Password = HashPassword(pAccount.Properties["Password"]);
				this.DeviceWidth = pAccount.Properties["DeviceWidth"];
				this.DeviceType = pAccount.Properties["DeviceType"];
				this.Token = pAccount.Properties["Token"];

				// CompanyId, UserId and RoleId fall back to 0 when the key is missing or the text
				// is not a valid long, because TryParse sets the out value to 0 on failure. For
				// example, "abc" gives 0 and "42" gives 42.
				long companyId = 0;

				if (pAccount.Properties.ContainsKey("CompanyId"))
				{
					String tempCompanyId = pAccount.Properties["CompanyId"];
					long.TryParse(tempCompanyId, out companyId);
				}
				this.CompanyId = companyId;

				// AppId mirrors the company id only in Branded apps; otherwise it is 0.
				this.AppId = SharedConfig.AppType == AppType.Branded ? companyId : 0;


				long userId = 0;
				if (pAccount.Properties.ContainsKey("UserId"))
				{
					long.TryParse(pAccount.Properties["UserId"], out userId);
				}
				this.UserId = userId;

				long roleId = 0;
				if (pAccount.Properties.ContainsKey("RoleId"))
				{
					long.TryParse(pAccount.Properties["RoleId"], out roleId);
				}
				this.RoleId = roleId;
			}
		}
		#endregion

		#region Properties
		public string UserName { get; set; }
		public string Password { get; set; }
		public string ClearPassword { get; set; }
		public String DeviceWidth
		{
			get; set;
		}
		public int LoginMethod
		{
			get; set;
		}
		public String DeviceType
		{
			get; set;
		}
		public long CompanyId
		{
			get; set;
		}
		public long AppId
		{
			get; set;
		}
		
		public long UserId
		{
			get; set;
		}
		public long RoleId
		{
			get; set;
		}
		public string Token
		{
			get; set;
		}
		#endregion

		#region public variables
		/// <summary>
		/// Returns the lowercase hex SHA-256 digest of the UTF-8 bytes, which is 64 characters
		/// long, or an empty string for null, empty or whitespace input. BitConverter produces text
		/// such as "3F-A0", which becomes "3fa0" once the dashes are removed and the letters
		/// lowered.
		/// </summary>
		public static string HashPassword(string pPassword)
		{
			string returnValue = string.Empty;

			if (!string.IsNullOrWhiteSpace(pPassword))
			{
				SHA256Managed crypt = new SHA256Managed();
				byte[] hash = crypt.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pPassword), 0, System.Text.Encoding.UTF8.GetByteCount(pPassword));
				returnValue = BitConverter.ToString(hash).Replace("-", "").ToLower();
			}

			return returnValue;
		}

		/// <summary>
		/// Finds the account by its "&lt;user&gt;_&lt;company&gt;" name; for example, user1 and 42
		/// give "user1_42". If nothing matches, nothing changes. The store keeps the password as
		/// given, while this object keeps it both as given and hashed.
		/// </summary>
		public void UpdatePassword(long pCompanyId, string pUserName, string pPassword)
		{
			var accountToSave = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
			if (accountToSave != null)
			{
				accountToSave.Properties["Password"] = pPassword;
				AccountStoreInstance.Save(accountToSave, mServiceID);
				ClearPassword = pPassword;
				this.Password = HashPassword(pPassword);
			}
		}


		/// <summary>
		/// Uses the same lookup as UpdatePassword. The token goes to both the store and Token, or
		/// nothing happens when no account matches.
		/// </summary>
		public void UpdateToken(long pCompanyId, string pUserName, string pToken)
		{
			var accountToSave = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
			if (accountToSave != null)
			{
				accountToSave.Properties["Token"] = pToken;
				AccountStoreInstance.Save(accountToSave, mServiceID);
				this.Token = pToken;
			}
		}

		/// <summary>
		/// The accounts are cleared before the inputs are checked. As a result, a blank user name
		/// or password still deletes (Branded) or logs out every saved account while saving
		/// nothing. pUser and pDeviceType must be non-null, because ToString is called on them and
		/// on pUser's AuthToken.
		/// </summary>
		public void SaveCredentials(string pUserName, string pPassword,long pCompanyId, string pDeviceId, int pDeviceWidth, string pDeviceType, APPUser pUser, int pLoginMethod)
		{
			var listOfAccounts=GetAllSavedAccounts();
			if (SharedConfig.AppType == AppType.Branded)
			{
				DeleteCredentials();
			}
			else
			{
				LogOutAllAccounts();
			}

			if (string.IsNullOrWhiteSpace(pDeviceId))
			{
				pDeviceId = " ";
			}

			if (!string.IsNullOrWhiteSpace(pUserName) && !string.IsNullOrWhiteSpace(pPassword) )
			{
				
				// After the Branded deletion this lookup normally finds nothing, so that path
				// creates a new account below.
				var accountToSave = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
				if (accountToSave!=null)
				{
					// Each key is overwritten when present and added otherwise, so an older
					// account that lacks a key gains it on save.
					if (accountToSave.Properties.ContainsKey("UserName"))
					{
						accountToSave.Properties["UserName"] = pUserName.ToString();
					}
					else
					{
						accountToSave.Properties.Add("UserName", pUserName.ToString());
					}
					accountToSave.Properties["LoggedIn"] = "true";
					accountToSave.Properties["Password"] = pPassword;

					if (accountToSave.Properties.ContainsKey("LoginMethod"))
					{
						accountToSave.Properties["LoginMethod"] = pLoginMethod.ToString();
					}
					else
					{
						accountToSave.Properties.Add("LoginMethod", pLoginMethod.ToString());
					}
					if (accountToSave.Properties.ContainsKey("CompanyId"))
					{
						accountToSave.Properties["CompanyId"] = pCompanyId.ToString();
					}
					else
					{
						accountToSave.Properties.Add("CompanyId", pCompanyId.ToString());
					}
					if (accountToSave.Properties.ContainsKey("UserId"))
					{
						accountToSave.Properties["UserId"] = pUser.UserId.ToString();
					}
					else
					{
						accountToSave.Properties.Add("UserId", pUser.UserId.ToString());
					}
					if (accountToSave.Properties.ContainsKey("RoleId"))
					{
						accountToSave.Properties["RoleId"] = pUser.RoleId.ToString();
					}
					else
					{
						accountToSave.Properties.Add("RoleId", pUser.RoleId.ToString());
					}
					if (accountToSave.Properties.ContainsKey("DeviceWidth"))
					{
						accountToSave.Properties["DeviceWidth"] = pDeviceWidth.ToString();
					}
					else
					{
						accountToSave.Properties.Add("DeviceWidth", pDeviceWidth.ToString());
					}
					if (accountToSave.Properties.ContainsKey("DeviceType"))
					{
						accountToSave.Properties["DeviceType"] = pDeviceType.ToString();
					}
					else
					{
						accountToSave.Properties.Add("DeviceType", pDeviceType.ToString());
					}
					if(accountToSave.Properties.ContainsKey("Token"))
					{
						accountToSave.Properties["Token"] = pUser.AuthToken.ToString();
					}
					else
					{
						accountToSave.Properties.Add("Token", pUser.AuthToken.ToString());
					}
					AccountStoreInstance.Save(accountToSave, mServiceID);

				}
				else
				{
					Account account = new Account { Username = pUserName+"_"+ pCompanyId.ToString() };
					account.Properties.Add("UserName", pUserName.ToString());
					account.Properties.Add("LoggedIn", "true");
					account.Properties.Add("LoginMethod", pLoginMethod.ToString());
					account.Properties.Add("Password", pPassword);
					account.Properties.Add("DeviceWidth", pDeviceWidth.ToString());
					account.Properties.Add("DeviceType", pDeviceType.ToString());
					account.Properties.Add("CompanyId", pCompanyId.ToString());
					account.Properties.Add("UserId", pUser.UserId.ToString());
					account.Properties.Add("RoleId", pUser.RoleId.ToString());
					account.Properties.Add("Token", pUser.AuthToken.ToString());
					AccountStoreInstance.Save(account, mServiceID);
				}
				
				
			}
		}

		
		/// <summary>
		/// Returns a list copy of the service's accounts, or an empty list when the store returns
		/// null.
		/// </summary>
		public List<Account> GetAllSavedAccounts()
		{
			var savedAccounts = AccountStoreInstance.FindAccountsForService(mServiceID);
			if (savedAccounts != null)
			{
                
				return System.Linq.Enumerable.ToList(savedAccounts);
			}
			return new List<Account>();
		}

		public void DeleteCredentials()
		{
			var savedAccounts = AccountStoreInstance.FindAccountsForService(mServiceID);
			if (savedAccounts != null)
			{
				foreach (var accountToDelete in savedAccounts)
				{
					AccountStoreInstance.Delete(accountToDelete, mServiceID);
				}
			}
		}

		/// <summary>
		/// Keeps the first account in the store's enumeration order and deletes the rest from both
		/// the shared store and a freshly created one. A failing delete is ignored, so the loop
		/// moves on.
		/// </summary>
		public void DeleteCredentialsExceptMain()
		{
			var savedAccounts = AccountStoreInstance.FindAccountsForService(mServiceID);
			if (savedAccounts != null)
			{
				int accountIndex = 0;
				foreach (var accountToDelete in savedAccounts)
				{
					if (accountIndex != 0)
					{
						try
						{
							AccountStoreInstance.Delete(accountToDelete, mServiceID);
							AccountStore.Create().Delete(accountToDelete, mServiceID);
						}
						catch (Exception ex)
						{
						}
					}
					accountIndex++;
				}
			}
		}

		/// <summary>
		/// An exception stops the loop. Accounts saved before it stay logged out, and the
		/// exception's stack trace is only printed.
		/// </summary>
		public void LogOutAllAccounts()
		{
			try
			{
				var accounts = AccountStoreInstance.FindAccountsForService(mServiceID).ToList();
				foreach (var accountToLogOut in accounts)
				{
					accountToLogOut.Properties["LoggedIn"] = "false";
					AccountStoreInstance.Save(accountToLogOut, mServiceID);
				}
			}catch(Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
			
		}

		public int NumberOfAccountsSaved()
		{
			
			var accounts = AccountStoreInstance.FindAccountsForService(mServiceID).ToList();
			return accounts.Count;
		}

		/// <summary>
		/// Logs every account out, then marks the first account in store order as logged in. With
		/// no accounts, only the log-out happens.
		/// </summary>
		public void SwitchAccountsToFirst()
		{
			LogOutAllAccounts();
			var accounts = AccountStoreInstance.FindAccountsForService(mServiceID).ToList();
			if (accounts.Count > 0)
			{
				accounts.First().Properties["LoggedIn"] = "true";
				AccountStoreInstance.Save(accounts.First(), mServiceID);
			}
		}


		/// <summary>
		/// Deletes only the matching account and ignores a missing one, then writes the remaining
		/// account count to the console.
		/// </summary>
		public void DeleteCredentials(long pCompanyId, string pUserName)
		{

			var accountToSave = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
			if (accountToSave !=null)
			{
				AccountStoreInstance.Delete(accountToSave, mServiceID);
			}
			var temp=GetAllSavedAccounts();
			Console.Write(temp.Count);
		}

		public bool IsLoggedIn()
		{
			bool returnValue = false;
			// Returns true when any account's LoggedIn parses as true or has no LoggedIn key,
			// which is the same rule as GetCurrentLoggedAccountForService.
			var accounts = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Properties.ContainsKey("LoggedIn") ? Convert.ToBoolean(x.Properties["LoggedIn"]) : true);
			var savedAccount = accounts.FirstOrDefault();
			if (savedAccount != null)
			{
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// An account with no "LoggedIn" key counts as logged in, as in IsLoggedIn().
		/// </summary>
		public bool IsLoggedIn(long pCompanyId, string pUserName)
		{
			// Returns false when no account has that name.
			bool returnValue = false;
			var savedAccount = AccountStoreInstance.FindAccountsForService(mServiceID).Where(x => x.Username == pUserName + "_" + pCompanyId.ToString()).FirstOrDefault();
			if (savedAccount != null)
			{
				returnValue = savedAccount.Properties.ContainsKey("LoggedIn") ? Convert.ToBoolean(savedAccount.Properties["LoggedIn"]) : true;
			}
			return returnValue;
		}
		#endregion
	}
}
