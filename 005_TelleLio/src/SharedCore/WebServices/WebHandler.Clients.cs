using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.AuthServices;
using SharedCore.Enums;
using SharedCore.Helper;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SharedCore.WebServices
{
	/// <summary>
	/// Sends each back-end operation by name through the shared static connector. Every call
	/// follows one pattern: fill credentials and device language, wrap the request under a single
	/// property named after its type, serialize, send, then deserialize. A failure to deserialize
	/// is logged and never rethrown, so callers must check the returned object rather than expect
	/// an exception.
	/// </summary>
	public partial class WebHandler
	{
#if SHAREDCORE_REPEAT // both fields are declared in WebHandler.cs
		//static value to hold the specific device web service connector that was passed during startup
		private static WebServiceBase mWebService;
		/// <summary>
		/// Passed to every Newtonsoft serialization in this class, so any change here changes the
		/// date format of every request at once. When it is null the library's default settings
		/// apply.
		/// </summary>
		private Newtonsoft.Json.JsonSerializerSettings mMicrosoftDateFormatSettings;
#endif

		#region BICompanyWebServices

		//Get a company staff with no list of services
		public async Task<BICompanyReturn> GetCompanyStaffNoServices(LocalAuth pAuth)
        {
			// This placeholder is returned only if deserialization throws. A null or empty
			// response string makes DeserializeObject return null instead, so callers can receive
			// null as well as this empty object.
			var ret = new BICompanyReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = new CompanyProfileRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { CompanyProfileRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BICompanyReturn>("GetCompanyStaffNoServices", json, pAuth);
			// Only deserialization is guarded. An exception thrown by MakeRequest itself
			// propagates to the caller.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICompanyReturn>(str);
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so the method still returns the empty
				// placeholder created at the start.
				MasterLogger.LogMsg("GetCompanyStaffNoServices Failed", ex);
			}

			return ret;
		}

		#endregion

		#region BIClientInfoServices

		//Creates an Client
		public async Task<BIUserReturn> CreateCustomer(LocalAuth pAuth, CreateCustomerRequest pRequest)
		{
			// If deserialization fails, the caller gets this empty object with its default field
			// values.
			var ret = new BIUserReturn() { };

			//Configure the request object that contains the data that we want the function to process
			var request = pRequest;
			// This mutates the caller's request object in place. After the call the caller's
			// instance holds the credentials and the current language.
			request.CompanyId = pAuth.CompanyId;
			// Every authenticated request carries the same credential fields in the body as well
			// as passing pAuth to MakeRequest.
			request.AppId = pAuth.AppId;
			request.UserName = pAuth.UserName;
			request.Password = pAuth.Password;
			// The language is read from the device on every call, so a language change takes
			// effect on the next request without restarting.
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { CreateCustomerRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("CreateCustomer", json, pAuth);
			// A null or empty response yields a null return value, not the empty default object.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// The failure is only logged. The caller cannot tell a parse error from a response
				// that deserialized as unsuccessful.
				MasterLogger.LogMsg("CreateCustomer Failed", ex);
			}

			// This may be null when the response was null or empty.
			return ret;
		}

		//Gets all matching Clients
		public async Task<BIUserReturn> GetCustomers(LocalAuth pAuth)
		{
			// Kept as the return value only when deserialization throws.
			var ret = new BIUserReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetCustomersRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomersRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("GetCustomers", json, pAuth);

			// Any service-side error details exist only in the deserialized object, so a parse
			// failure loses them.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// This log text is what identifies this operation in the log.
				MasterLogger.LogMsg("GetCustomers Failed", ex);
			}

			// Callers should check for null as well as the Success flag.
			return ret;
		}

		/// <summary>
		/// Sends the same request shape as GetCustomers but to a different operation, with
		/// LastChange added. When pLastChange is null, no change time is supplied.
		/// </summary>
		public async Task<BIUserReturn> GetCachedCustomers(LocalAuth pAuth, DateTime? pLastChange = null)
		{
			// Returned unchanged only if deserialization throws.
			var ret = new BIUserReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetCustomersRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				LastChange = pLastChange
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomersRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("GetCachedCustomers", json, pAuth);

			// Deserialization is the only guarded step, and network errors escape to the caller.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed, so the caller receives the empty default object.
				MasterLogger.LogMsg("GetCachedCustomers Failed", ex);
			}

			// This may be null when the response body was null or empty.
			return ret;
		}

		//Gets count of cached customers
		public async Task<long?> GetCachedCustomersCount(LocalAuth pAuth)
		{
			// This stays null unless the response deserializes and reports success. Null therefore
			// covers a failed call, an unsuccessful reply and a parse error alike.
			long? rvalue = null;

			//Create the request object that contains the data that we want the function to process
			var request = new GetCustomersRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomersRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("GetCachedCustomersCount", json, pAuth);

			// The count is read from the UsersCount field of a BIUserReturn, so the count
			// operation shares its response type with the customer list.
			try
			{
				// A null or empty response gives null here, and the following check handles that
				// case.
				var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
				// A count from an unsuccessful reply is ignored, so a caller never sees a partial
				// or default count.
				if (ret != null && ret.Success)
				{
					// UsersCount is assigned as is. If its type is nullable and it is unset, the
					// method returns null even on success.
					rvalue = ret.UsersCount;
				}
			}
			catch (Exception ex)
			{
				// Logged only, and the method returns null.
				MasterLogger.LogMsg("GetCachedCustomersCount Failed", ex);
			}

			// Callers must treat null as "count unknown", not as zero.
			return rvalue;
		}

		//Gets all matching Clients
		public async Task<BIUserReturn> GetFilteredCustomers(LocalAuth pAuth, GetCustomersRequest pRequest)
		{
			// Returned only when deserialization throws.
			var ret = new BIUserReturn();

			//Create the request object that contains the data that we want the function to process
			var request = pRequest;
			// This overwrites any credentials already set on the caller's filter request, and the
			// caller's object is changed in place.
			request.CompanyId = pAuth.CompanyId;
			request.AppId = pAuth.AppId;
			request.UserName = pAuth.UserName;
			request.Password = pAuth.Password;
			// The device language replaces any language set on pRequest.
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomersRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("GetFilteredCustomers", json, pAuth);

			// Network failures are not caught here.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("GetFilteredCustomers Failed", ex);
			}

			// This may be null for an empty response.
			return ret;
		}

		//Gets a specific client
		public async Task<BIUserReturn> GetCustomer(LocalAuth pAuth, long pClientId)
		{
			// Kept only when deserialization throws.
			var ret = new BIUserReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetCustomerRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				CustomerId = pClientId
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomerRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("GetCustomer", json, pAuth);

			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed, so the empty object is returned.
				MasterLogger.LogMsg("GetCustomer Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Gets a specific client's payment method(s)
		public async Task<BIUserReturn> GetCustomerPaymentMFor(LocalAuth pAuth, long pClientId)
		{
			// Returned only if deserialization throws.
			var ret = new BIUserReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetCustomerPaymentMRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				CustomerId = pClientId
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomerPaymentMRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("GetCustomerPaymentMFor", json, pAuth);

			// The payment method data comes back inside a BIUserReturn, the same type used for
			// customers.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("GetCustomerPaymentMFor Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Gets all customer notes
		public async Task<BICustomerNoteReturn> GetNotesFor(LocalAuth pAuth, long pClientId)
		{
			// Returned only if deserialization throws.
			var ret = new BICustomerNoteReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetCustomerRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				CustomerId = pClientId
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetCustomerRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BICustomerNoteReturn>("GetNotesFor", json, pAuth);

			// The notes request reuses GetCustomerRequest, so the back end identifies the customer
			// by CustomerId alone.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICustomerNoteReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged only.
				MasterLogger.LogMsg("GetNotesFor Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Creates an customer note
		public async Task<BICustomerNoteReturn> CreateNote(LocalAuth pAuth, BICustomerNote pNote)
		{
			// Returned only if deserialization throws.
			var ret = new BICustomerNoteReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = new CustomerNoteRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				CustomerNote = pNote
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { CustomerNoteRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BICustomerNoteReturn>("CreateNote", json, pAuth);
			// Create, update and delete send the identical CustomerNoteRequest shape and differ
			// only by operation name. The note object decides what is affected.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICustomerNoteReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("CreateNote Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Deletes an customer note
		public async Task<BICustomerNoteReturn> DeleteNote(LocalAuth pAuth, BICustomerNote pNote)
		{
			// Returned only if deserialization throws.
			var ret = new BICustomerNoteReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = new CustomerNoteRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				CustomerNote = pNote
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { CustomerNoteRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BICustomerNoteReturn>("DeleteNote", json, pAuth);
			// The whole note is sent for deletion, not just an identifier.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICustomerNoteReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed, so the caller cannot tell whether the delete happened.
				MasterLogger.LogMsg("DeleteNote Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Updates a customer note
		public async Task<BICustomerNoteReturn> UpdateNote(LocalAuth pAuth, BICustomerNote pNote)
		{
			// Returned only if deserialization throws.
			var ret = new BICustomerNoteReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = new CustomerNoteRequest()
			{
				CompanyId = pAuth.CompanyId,
				AppId = pAuth.AppId,
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage(),
				CustomerNote = pNote
			};

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { CustomerNoteRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BICustomerNoteReturn>("UpdateNote", json, pAuth);

			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICustomerNoteReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("UpdateNote Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Updates the list of allergies for this client
		public async Task<BIUserReturn> UpdateAllergiesFor(LocalAuth pAuth, UpdateProfileRequest pRequest)
		{
			// Returned only if deserialization throws.
			var ret = new BIUserReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = pRequest;
			// The caller's UpdateProfileRequest is mutated in place with the credentials.
			request.CompanyId = pAuth.CompanyId;
			request.AppId = pAuth.AppId;
			request.UserName = pAuth.UserName;
			request.Password = pAuth.Password;
			// The device language replaces any value the caller set.
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { UpdateProfileRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("UpdateAllergiesFor", json, pAuth);
			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex) 
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("UpdateAllergiesFor Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Updates the notifications for this client
		public async Task<BIUserReturn> UpdateNotifications(LocalAuth pAuth, UpdateNotificationsRequest pRequest)
		{
			// Returned only if deserialization throws.
			var ret = new BIUserReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = pRequest;
			// The caller's request object is mutated in place.
			request.CompanyId = pAuth.CompanyId;
			request.AppId = pAuth.AppId;
			request.UserName = pAuth.UserName;
			request.Password = pAuth.Password;
			// The device language replaces any value the caller set.
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { UpdateNotificationsRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIUserReturn>("UpdateNotifications", json, pAuth);
			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIUserReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("UpdateNotifications Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		#endregion

		#region BILookupServices

		//Gets all matching looks up of the given type
		public async Task<BILookupReturn> GetLookups(LocalAuth pAuth, string pLookupType)
		{
			// Returned only if deserialization throws.
			var ret = new BILookupReturn() { };

			//Create the request object that contains the data that we want the function to process
			var request = new JsonObject{
				{ "CompanyId", pAuth.CompanyId },
				{ "AppId", pAuth.AppId },
				{ "UserName", pAuth.UserName },
				{ "Password", pAuth.Password },
				{ "Type", pLookupType },
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
			};

			//Serialize the request
			var json = new JsonObject();
			// The request is built with System.Json rather than Newtonsoft, so
			// mMicrosoftDateFormatSettings does not apply. That is harmless here only because no
			// field is a date.
			json.Add("GetLookupsRequest", request);

			// ToString produces the JSON text that MakeRequest expects.
			var str = await mWebService.MakeRequest<BILookupReturn>("GetLookups", json.ToString(), pAuth);
			// The response is still parsed with Newtonsoft.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BILookupReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("GetLookups Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Get all countries
		public async Task<BICountryReturn> GetCountries()
		{
			// Returned only if deserialization throws.
			var ret = new BICountryReturn() { };

			//Serialize the request
			JsonObject json = new JsonObject { 
				{ "pLang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
			};

			// Null is passed for authentication, and only the language is sent, under the key
			// "pLang" rather than "Lang".
			var str = await mWebService.MakeRequest<BICountryReturn>("GetCountries", json.ToString(), null);

			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BICountryReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("GetCountries Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Gets the list of available time zones that the user can choose from
		public async Task<BILookupReturn> GetTimeZones()
		{
			// Returned only if deserialization throws.
			var ret = new BILookupReturn();

			//Serialize the request
			JsonObject json = new JsonObject {
				{ "pLang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() }
			};

			// Unauthenticated like GetCountries, sending only "pLang".
			var str = await mWebService.MakeRequest<BILookupReturn>("GetTimeZones", json.ToString(), null);
			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BILookupReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("GetTimeZones Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Gets the list of genders for this company
		public async Task<BIGenderReturn> GetGenders(LocalAuth pAuth)
		{
			// Returned only if deserialization throws.
			var ret = new BIGenderReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetGendersRequest()
			{
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				CompanyId = pAuth.CompanyId,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()
			};
			// This sets Lang a second time with the same value already assigned in the
			// initializer. AppId is not set on this request.
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetGendersRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIGenderReturn>("GetGenders", json, pAuth);
			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIGenderReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("GetGenders Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		/// <summary>
		/// Sends the same request as GetGenders, only to the "GetAllGenders" operation. It logs
		/// under the text "GetGenders Failed", so failures from the two methods share one log
		/// message.
		/// </summary>
		public async Task<BIGenderReturn> GetAllGenders(LocalAuth pAuth)
		{
			// Returned only if deserialization throws.
			var ret = new BIGenderReturn();

			//Create the request object that contains the data that we want the function to process
			var request = new GetGendersRequest()
			{
				UserName = pAuth.UserName,
				Password = pAuth.Password,
				CompanyId = pAuth.CompanyId,
				Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage()
			};
			// This repeats the Lang assignment from the initializer.
			request.Lang = SharedCore.Helpers.LanguageHelper.GetDeviceLanguage();

			//Create the container request to be sent to the WCF service that houses the request object
			var req = new { GetGendersRequest = request };

			//Serialize the request
			var json = Newtonsoft.Json.JsonConvert.SerializeObject(req, mMicrosoftDateFormatSettings);

			//Make the web request
			var str = await mWebService.MakeRequest<BIGenderReturn>("GetAllGenders", json, pAuth);
			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIGenderReturn>(str);
			}
			catch (Exception ex)
			{
				// This log text matches GetGenders.
				MasterLogger.LogMsg("GetGenders Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		#endregion

		#region BIResourceWebServices

		//Donwloads a file resource
		public async Task<BIResourceReturn> DownloadFile(LocalAuth pAuth, long pResourceType, long pResourceId, int pStartIndex)
		{
			// Returned only if deserialization throws.
			var ret = new BIResourceReturn();

			//Get data from object into a string
			var request = new JsonObject {
				{ "CompanyId", pAuth.CompanyId },
				{ "AppId", pAuth.AppId },
				{ "UserName", pAuth.UserName },
				{ "Password", pAuth.Password },
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() },
				{ "Type", pResourceType },
				{ "Id", pResourceId },
				{ "StartIndex", pStartIndex }
			};

			//Serialize the request
			var json = new JsonObject();
			// The payload is wrapped under "DownloadFileRequest", which DownloadThumbnail uses as
			// well.
			json.Add("DownloadFileRequest", request);

			// The JsonObject itself is passed rather than its ToString result, unlike GetLookups.
			var str = await mWebService.MakeRequest<BIResourceReturn>("DownloadFileV2", json, pAuth);

			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIResourceReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("DownloadFile Failed", ex);
			}

			// pStartIndex is sent so the file can be fetched in parts, and the caller must supply
			// the next index for each request.
			return ret;
		}

		/// <summary>
		/// Identical to DownloadFile except that it calls the "DownloadThumbnailV2" operation.
		/// </summary>
		public async Task<BIResourceReturn> DownloadThumbnail(LocalAuth pAuth, long pResourceType, long pResourceId, int pStartIndex)
		{
			// Returned only if deserialization throws.
			var ret = new BIResourceReturn();

			//Get data from object into a string
			var request = new JsonObject {
				{ "CompanyId", pAuth.CompanyId },
				{ "AppId", pAuth.AppId },
				{ "UserName", pAuth.UserName },
				{ "Password", pAuth.Password },
				{ "Lang", SharedCore.Helpers.LanguageHelper.GetDeviceLanguage() },
				{ "Type", pResourceType },
				{ "Id", pResourceId },
				{ "StartIndex", pStartIndex }
			};

			//Serialize the request
			var json = new JsonObject();
			// The wrapper key is the same as in DownloadFile.
			json.Add("DownloadFileRequest", request);

			// The JsonObject is passed directly, as in DownloadFile.
			var str = await mWebService.MakeRequest<BIResourceReturn>("DownloadThumbnailV2", json, pAuth);

			// Only parsing is guarded.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<BIResourceReturn>(str);
			}
			catch (Exception ex)
			{
				// Logged and swallowed.
				MasterLogger.LogMsg("DownloadThumbnail Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}

		//Uploads a file resource
		public async Task<SvcReturn> UploadFile3(LocalAuth auth,
                                            WebServiceUploadCallbacks callback,
                                            string filename,
                                            string mimeType,
                                            byte[] bytes,
											long resourceType,
                                            string galleryname, 
                                            long galleryId,
                                            long? postId)
		{
			// Returned only if deserialization throws.
			var ret = new SvcReturn();

			//Create the dictionary of form data to be sent to the WCF service
			var dict = new Dictionary<string, string>();
			// These fields are sent as form data rather than JSON, so the key names use the "p"
			// prefix instead of the JSON field names.
			dict.Add("pUserName", auth.UserName);
			dict.Add("pPassword", auth.Password);
			// Ids are turned into text with ToString, which uses the current culture.
			dict.Add("pCompanyId", auth.CompanyId.ToString());
			dict.Add("pResourceTypeId", resourceType.ToString());
			dict.Add("pGalleryName", galleryname);
			dict.Add("pGalleryId", galleryId.ToString());
			// A missing postId is sent as an empty string, so the field is always present.
			dict.Add("pPostId", postId.HasValue ? postId.Value.ToString() : "");

			//Make the web request
			var str = await mWebService.MakeUploadRequest(auth,
                                                          callback,
                                                          "UploadFile",
                                                          filename,
                                                          mimeType,
                                                          bytes,
                                                          dict);

			// Only parsing is guarded. Upload errors thrown by MakeUploadRequest propagate to the
			// caller.
			try
			{
				//Deserialize the response
				ret = Newtonsoft.Json.JsonConvert.DeserializeObject<SvcReturn>(str);
			}
			catch (Exception ex)
			{
				// The log text names GetCompanyProfile, not UploadFile, so search for that text
				// when tracing upload failures.
				MasterLogger.LogMsg("GetCompanyProfile Failed", ex);
			}

			// This may be null when the response was empty.
			return ret;
		}
		#endregion


	}
}
