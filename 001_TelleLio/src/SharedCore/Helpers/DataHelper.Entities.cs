/*
 * Static helpers that move app data between the web API, reached through WebHandler, and local
 * stores reached through the APP*Service classes. Each service is created fresh per call with its
 * async NewService factory. Most Download methods fetch from the server, write a successful result
 * into a local store, record the sync with SyncLastLocalUpdate, then return the local read from
 * the matching Get method. That way a caller still gets the previously stored data when the
 * handler returns null offline. Get methods read only local stores and mostly fall back to an
 * empty list or new object. Chats, availability and single-class lookups return server data
 * directly without storing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.Models.Reports.Impl;
using TelleLio.Models.RequestModels.Impl;
using Plugin.Connectivity;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;

namespace SharedCore.Helpers
{

    public static partial class DataHelper
    {

        #region generic 

        /// <summary>
        /// Pairs a list with the time it was retrieved and the user it was retrieved for; the
        /// properties are plain settable values with no checks.
        /// </summary>
        public class CachedListData<T>
        {
            public DateTime LastRetrieved { get; set; }
            public long UserId { get; set; }
            public List<T> Data { get; set; }
        }

        /// <summary>
        /// Single-value counterpart of CachedListData, holding one item plus its retrieval time and
        /// owning user id.
        /// </summary>
        public class CachedData<T>
        {
            public DateTime LastRetrieved { get; set; }
            public long UserId { get; set; }
            public T Data { get; set; }
        }

        #endregion

        #region Services

        /// <summary>
        /// Adds or removes a service in the user's stored favorites and saves the user together
        /// with its children, so the favorites relation is persisted. Any exception is caught and
        /// discarded, so the caller cannot tell whether the save happened.
        /// </summary>
        public static async Task FavoriteService(LocalAuth pAuth, long pServiceId, bool pFavorite)
        {
            try
            {
                APPUserService uService = await APPUserService.NewService();
                APPServiceService sService = await APPServiceService.NewService();
                // The user is loaded with children so FavoriteServices is populated; if the user
                // is not found, nothing is changed or saved.
                APPUser Auser = await uService.GetWithChildren(pAuth.UserId);
                APPService service = await sService.GetById(pServiceId);
                if (Auser != null)
                {
                    // When favoriting, temp is the same list object as the user's existing
                    // favorites, so the service is appended in place. It is not checked for null
                    // or for being already present.
                    List<APPService> ss = (Auser.FavoriteServices != null) ? Auser.FavoriteServices : new List<APPService>();
                    List<APPService> temp = ss;
                    if (pFavorite)
                        temp.Add(service);
                    else
                        temp = ss.Where(x => x.ServiceId != pServiceId).ToList();
                    Auser.FavoriteServices = temp;

                    await uService.InsertOrReplaceWithChildren(Auser);  //save parent & children
                }
            }
            catch (Exception) { }
            return;
        }

        /// <summary>
        /// Reads favorites from the local store only; returns an empty list when the user or the
        /// favorites list is missing or the lookup throws.
        /// </summary>
        public static async Task<List<APPService>> GetFavorites(LocalAuth auth)
        {
            var items = new List<APPService>();
            try
            {
                APPUserService uService = await APPUserService.NewService();
                APPUser Auser = await uService.GetWithChildren(auth.UserId);
                if (Auser != null)
                    if (Auser.FavoriteServices != null)
                        items = Auser.FavoriteServices;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return items;
        }


        #endregion

        #region Global Functions

        /// <summary>
        /// Refreshes the company's packages from the server, then always returns the local copy. If
        /// the request fails or returns null, the previously stored packages come back unchanged.
        /// </summary>
        public static async Task<List<APPPackage>> DownloadPackages(LocalAuth pAuth)
        {
            List<APPPackage> items = new List<APPPackage>();
            WebHandler handler = new WebHandler();
            BIPackageReturn ret = await handler.GetPackages(pAuth);
            if (ret != null) //can be null if not connected to internet
            {
                if (ret.Success)
                {
                    List<BIPackage> packages = ret.Packages;

                    APPPackageService pService = await APPPackageService.NewService();
                    // Stored under the company id from auth, so packages are kept per company.
                    await pService.UpdateCompanyPackages(packages, pAuth.CompanyId);
                    SyncLastLocalUpdate(BIAppAreas.Packages, pAuth);
                }
            }
            // The local read runs even after a failed download, making the stored data the single
            // source for the returned list.
            return await GetPackages(pAuth);
        }

        /// <summary>
        /// Returns null, not an empty list, if GetForCompany returns null, because items is
        /// overwritten before the check.
        /// </summary>
        public static async Task<List<APPPackage>> GetPackages(LocalAuth auth)
        {
            List<APPPackage> items = new List<APPPackage>();

            APPPackageService sService = await APPPackageService.NewService();
            items = await sService.GetForCompany(auth.CompanyId);
            if (items != null)
            {
                // Packages without a Category are dropped because sorting needs Category.Name; the
                // rest are ordered by category name, then title.
                items = items.Where(v => v.Category != null).OrderBy(x => x.Category.Name).ThenBy(x => x.Title).ToList();
                // Fills ItemSummary from the comma-separated ItemSummaryStr, e.g. "Massage,Sauna"
                // becomes ["Massage", "Sauna"]. It modifies the same package objects rather than
                // copies, and no trimming is done, so "A, B" yields "A" and " B".
                items = items.Select(delegate (APPPackage c) { c.ItemSummary = c.ItemSummaryStr != null ? c.ItemSummaryStr.Split(',').ToList() : new List<string>(); return c; }).ToList();
            }

            return items;
        }

        #endregion

        #region Classes
        /// <summary>
        /// Fetches one class directly from the server without storing it. Returns an empty BIClass
        /// when offline, unsuccessful or when no classes came back, so callers should not expect
        /// null.
        /// </summary>
        public static async Task<BIClass> GetClass(LocalAuth auth, long pClassId)
        {
            BIClass item = new BIClass();
            WebHandler handler = new WebHandler();
            BIClassReturn ret = await handler.GetClass(auth, pClassId);
            if (ret != null) //can be null if not connected to internet
            {
                if (ret.Success && ret.Classes.Count > 0)
                {
                    // Only the first class in the response is used if several are returned.
                    item = ret.Classes.First();
                    SyncLastLocalUpdate(BIAppAreas.Classes, auth);
                }
            }
            return item;
        }

        /// <summary>
        /// Builds one APPClassSchedule per class/schedule pair from the server response. For
        /// example, two classes with three and one schedules give four items. The result is
        /// returned as built and is empty when offline or unsuccessful. The start date and day
        /// count (default 7) are passed to the server unchanged.
        /// </summary>
        public static async Task<List<APPClassSchedule>> DownloadClasses(LocalAuth auth, long pLocationId, DateTime? pStartDate = null, long pNumberOfDays = 7)
        {
            var items = new List<APPClassSchedule>();
            WebHandler handler = new WebHandler();
            BIClassReturn ret = await handler.GetClasses(auth, pLocationId, pStartDate, pNumberOfDays);
            if (ret != null) //can be null if not connected to internet
            {
                if (ret.Success)
                {
                    List<BIClass> classes = ret.Classes;

                    APPClassService cService = await APPClassService.NewService();
                    foreach (BIClass c in classes)
                    {
                        foreach (BIClassSchedule s in c.Schedules)
                        {
                            var schedule = new APPClassSchedule(c, s);
                            items.Add(schedule);
                        }
                    }
                }
            }
            return items;
        }

        public static async Task<BIAppointmentReturn> BookClass()
        {
            var items = new BIAppointmentReturn();
            WebHandler handler = new WebHandler();
            return items;
        }

        #endregion

        #region MyPackages

        /// <summary>
        /// Refreshes the user's packages locally, then returns the stored copy via GetMyPackages.
        /// </summary>
        public static async Task<List<APPUserPackages>> DownloadMyPackages(LocalAuth pAuth)
        {
            List<APPUserPackages> items = new List<APPUserPackages>();
            WebHandler handler = new WebHandler();
            BIPackageReturn ret = await handler.GetMyPackages(pAuth);
            APPUserPackagesService pService = await APPUserPackagesService.NewService();
            //if we couldn't reach the server, nothing to update
            if (ret != null)
            {
                await pService.UpdateUserPackages(ret.Packages);
            }
            return await GetMyPackages(pAuth);
        }


        /// <summary>
        /// Local read of the auth user's packages; a null result from the store becomes an empty
        /// list.
        /// </summary>
        public static async Task<List<APPUserPackages>> GetMyPackages(LocalAuth mAuth)
        {
            List<APPUserPackages> items = new List<APPUserPackages>();

            APPUserPackagesService pService = await APPUserPackagesService.NewService();
            List<APPUserPackages> ret = await pService.GetPackagesForUser(mAuth.UserId);
            if (ret != null)
            {
                items = ret;
            }
            return items;
        }

        /// <summary>
        /// The new instance is replaced by whatever the store returns for this package, user and
        /// location, so a missing record yields what the service returns, not the empty object.
        /// </summary>
        public static async Task<APPUserPackages> GetMyPackage(LocalAuth auth, long pPackageId, long pLocationId)
        {
            APPUserPackages rvalue = new APPUserPackages();
            APPUserPackagesService pService = await APPUserPackagesService.NewService();
            rvalue = await pService.GetPackageForUser(pPackageId, auth.UserId, pLocationId);
            return rvalue;
        }

        #endregion

        #region ChatData

        /// <summary>
        /// Merges the server's appointment chats and consultation chats into one list, appointments
        /// first then consultations, each wrapped in APPChatInfo. Nothing is stored; an empty list
        /// is returned when the call fails.
        /// </summary>
        public static async Task<List<APPChatInfo>> GetChatList(LocalAuth auth)
        {
            var items = new List<APPChatInfo>();
            WebHandler handler = new WebHandler();
            var ret = await handler.GetConfirmedAppointmentChats(auth);
            if (ret != null && ret.Success)
            {
                items = new List<APPChatInfo>();
                if (ret.AppointmentChats != null)
                    foreach (var item in ret.AppointmentChats)
                        items.Add(new APPChatInfo(item));
                if (ret.ConsultationChats != null)
                    foreach (var item in ret.ConsultationChats)
                        items.Add(new APPChatInfo(item));
            }
            return items;
        }

        #endregion

        #region Work Areas

        #region Scheduling

        /// <summary>
        /// Groups server availability entries by their Date value. For example, entries dated D1,
        /// D1, D2 give two keys, with D1 holding two entries in response order. Grouping uses exact
        /// DateTime equality, so differing time components produce separate keys. Offline or
        /// unsuccessful calls give an empty dictionary.
        /// </summary>
        public static async Task<Dictionary<DateTime, List<BIAvailability>>> GetAvailabilityList(LocalAuth auth, AvailabilityRequest pRequest)
        {
            var items = new Dictionary<DateTime, List<BIAvailability>>();
            WebHandler handler = new WebHandler();
            var ret = await handler.GetAvailability(auth, pRequest);
            if (ret != null && ret.Success)
            {
                if (ret.Availability.Count > 0)
                {
                    foreach (BIAvailability availability in ret.Availability)
                    {
                        if (!items.ContainsKey(availability.Date))
                            items.Add(availability.Date, new List<BIAvailability>());
                        items[availability.Date].Add(availability);
                    }
                }
            }
            return items;
        }

        #endregion

        #region Payment Methods

        /// <summary>
        /// Same refresh-then-read pattern as DownloadMyPackages: the stored methods are replaced
        /// whenever a response arrives, and the local copy is returned either way.
        /// </summary>
        public static async Task<List<APPPaymentMethod>> DownloadCustomerPaymentMethods(LocalAuth pAuth)
        {
            List<APPPaymentMethod> items = new List<APPPaymentMethod>();
            WebHandler handler = new WebHandler();
            BIPaymentMethodReturn ret = await handler.GetCustomerPaymentMethods(pAuth);
            APPPaymentMethodService pService = await APPPaymentMethodService.NewService();
            //if we couldn't reach the server, nothing to update
            if (ret != null)
            {
                await pService.UpdateCustomerPaymentMethods(ret.Methods);
            }

            return await GetPaymentMethods(pAuth);
        }

        #endregion

        #region Activity History

        /// <summary>
        /// Returns a fixed id-to-label map for filtering history, with 0 as the catch-all; it does
        /// not use auth and never touches the server.
        /// </summary>
        public static async Task<Dictionary<long, string>> GetActivityTypes(LocalAuth auth)
        {
            var temp = new Dictionary<long, string>();
            temp.Add(0, "All Activity");
            temp.Add(1, "Payments");
            temp.Add(2, "Appointments");
            temp.Add(3, "Packages");
            temp.Add(4, "In-App Consultations");
            return temp;
        }

        /// <summary>
        /// Requests history with the fixed arguments 0 and 20 and stores it only when a successful
        /// response carries a non-null History. It then returns the local read, so offline callers
        /// still get previously stored entries.
        /// </summary>
        public static async Task<List<APPActivityHistory>> DownloadActivityHistory(LocalAuth auth)
        {
            WebHandler handler = new WebHandler();
            BIActivityHistoryReturn ret = await handler.GetActivityHistory(auth, 0, 20);
            //if we couldn't reach the server, nothing to update
            if (ret != null)
                if (ret.Success)
                    if (ret.History != null)
                    {
                        APPActivityHistoryService hService = await APPActivityHistoryService.NewService();
                        await hService.UpdateUserActivityHistory(ret.History);
                    }
            return await GetActivityHistory(auth);
        }


        /// <summary>
        /// Reads stored history for the auth user; any exception is swallowed and yields an empty
        /// list.
        /// </summary>
        public static async Task<List<APPActivityHistory>> GetActivityHistory(LocalAuth auth, string pType = "")
        {
            List<APPActivityHistory> rvalue = new List<APPActivityHistory>();
            try
            {
                var pService = await APPActivityHistoryService.NewService();
                rvalue = await pService.GetForUser(auth.UserId);
            }
            catch (Exception ex)
            {

            }
            return rvalue;
        }

        #endregion

        #region Loyalty
        /// <summary>
        /// Unlike the other download methods, the local update runs even when the request failed.
        /// In that case it is called with an empty list, and the stored tiers are then returned.
        /// </summary>
        public static async Task<List<APPLoyaltyTier>> DownloadLoyaltyTiers(LocalAuth auth)
        {
            var items = new List<APPLoyaltyTier>();
            WebHandler handler = new WebHandler();
            BILoyaltyTierReturn ret = await handler.GetLoyaltyTiers(auth);
            if (ret != null && ret.Success)
            {
                if (ret.Tiers != null)
                {
                    items.AddRange(ret.Tiers);
                }
            }
            APPLoyaltyTierService tService = await APPLoyaltyTierService.NewService();
            await tService.UpdateLoyaltyTiers(items, auth);

            return await GetSavedLoyaltyTiers(auth);
        }

        /// <summary>
        /// Reads all stored tiers through the service without passing auth, so the result is not
        /// filtered by user or company here.
        /// </summary>
        public static async Task<List<APPLoyaltyTier>> GetSavedLoyaltyTiers(LocalAuth auth)
        {
            var items = new List<APPLoyaltyTier>();
            APPLoyaltyTierService tService = await APPLoyaltyTierService.NewService();
            items = await tService.GetLoyaltyTiers();
            return items;
        }
        /// <summary>
        /// Reads stored loyalty points; like the tier read, auth is accepted but not used.
        /// </summary>
        public static async Task<List<APPLoyaltyPoints>> GetSavedLoyaltyPoints(LocalAuth auth)
        {
            var items = new List<APPLoyaltyPoints>();
            APPLoyaltyPointsService tService = await APPLoyaltyPointsService.NewService();
            items = await tService.GetLoyaltyPoints();
            return items;
        }


        #endregion

        #region Forms

        /// <summary>
        /// Returns the raw server response, which is null when offline. On success the form is also
        /// saved for the given customer.
        /// </summary>
        public static async Task<BIFormReturn> DownloadFormData(LocalAuth auth, long pFormDataId, long pCustomerId)
        {
            WebHandler handler = new WebHandler();
            BIFormReturn ret = await handler.GetFormWithData(auth, pFormDataId, pCustomerId);
            if (ret != null)
            {
                if (ret.Success)
                {
                    APPFormService fService = await APPFormService.NewService();
                    await fService.UpdateUserForms(ret.Form, pCustomerId);
                }
            }
            return ret;
        }

        #endregion


        #region Staff
        /// <summary>
        /// Downloads all company customers and stores them; the third argument to
        /// UpdateCompanyClients is always true here. Exceptions are caught and only their stack
        /// trace is written to the console.
        /// </summary>
        public static async Task DownloadCompanyClients(LocalAuth auth)
        {
            try
            {
                WebHandler handler = new WebHandler();
                BIUserReturn ret = await handler.GetCustomers(auth);
                if (ret != null)
                {
                    if (ret.Success)
                    {
                        APPUserService uService = await APPUserService.NewService();
                        await uService.UpdateCompanyClients(ret.Users, auth, true);
                        SyncLastLocalUpdate(BIAppAreas.Clients, auth);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
            return;
        }
        /// <summary>
        /// Variant that asks the server for cached customers since pLastUpdate. The flag passed to
        /// UpdateCompanyClients is true only when a last-update time is given, so a null date takes
        /// the other path in the store update.
        /// </summary>
        public static async Task DownloadCompanyClientsForCache(LocalAuth auth, DateTime? pLastUpdate = null)
        {
            try
            {
                WebHandler handler = new WebHandler();
                BIUserReturn ret = await handler.GetCachedCustomers(auth, pLastUpdate);
                if (ret != null)
                {
                    if (ret.Success)
                    {
                        APPUserService uService = await APPUserService.NewService();
                        await uService.UpdateCompanyClients(ret.Users, auth, pLastUpdate != null);
                        SyncLastLocalUpdate(BIAppAreas.Clients, auth);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Filters every locally stored user down to active customer-role users of the auth
        /// company. Staff, other companies' users and deactivated accounts are excluded.
        /// </summary>
        public static async Task<List<APPUser>> GetCompanyClients(LocalAuth pAuth)
        {
            List<APPUser> rvalue = new List<APPUser>();
            try
            {
                APPUserService uService = await APPUserService.NewService();
                List<APPUser> rs = await uService.GetAll();
                if (rs != null)
                    rvalue = rs.Where(x => !x.Deactivated).Where(x => x.RoleId == Roles.CustomerUser && x.CompanyId == pAuth.CompanyId).ToList();
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return rvalue;
        }
        #endregion

        #region Staff
        /// <summary>
        /// The initial empty return is replaced by the handler result, so the method returns null
        /// when the server is unreachable. Each failure mode is logged differently: unsuccessful
        /// responses print the server message, and a null response prints a generic line.
        /// </summary>
        public static async Task<BICompanyReturn> DownloadCompanyStaff(LocalAuth auth)
        {
            BICompanyReturn ret = new BICompanyReturn();
            WebHandler handler = new WebHandler();
            try
            {
                ret = await handler.GetCompanyStaff(auth);
                if (ret != null)
                {
                    if (ret.Success)
                    {
                        APPUserService uService = await APPUserService.NewService();
                        await uService.UpdateCompanyStaff(ret.Staff, auth, true);
                        SyncLastLocalUpdate(BIAppAreas.Staff, auth);
                    }
                    else
                        System.Console.WriteLine("Error downloading staff -- " + ret.Message);
                }
                else
                    System.Console.WriteLine("Error downloading stafff");
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return ret;
        }

        /// <summary>
        /// Returns stored staff for the auth company with deactivated users removed; errors are
        /// logged and give an empty list.
        /// </summary>
        public static async Task<List<APPUser>> GetCompanyStaff(LocalAuth pAuth, bool getChildren = true)
        {
            List<APPUser> rvalue = new List<APPUser>();
            try
            {
                APPUserService uService = await APPUserService.NewService();
                List<APPUser> rs = await uService.GetCompanyStaff(pAuth.CompanyId);
                if (rs != null)
                    rvalue = rs.Where(x => !x.Deactivated).ToList();
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return rvalue;
        }
        #endregion

        #region Clients

        /// <summary>
        /// Loads a user with children from the local store; returns a new empty APPUser when none
        /// is found or the lookup throws.
        /// </summary>
        public static async Task<APPUser> GetClient(LocalAuth pAuth, long pUserId)
        {
            var rvalue = new APPUser();
            try
            {
                APPUserService uService = await APPUserService.NewService();
                var rs = await uService.GetWithChildren(pUserId);
                if (rs != null)
                    rvalue = rs;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return rvalue;
        }

        #endregion

        #region Staff
        /// <summary>
        /// Same lookup as GetClient with the same empty-user fallback.
        /// </summary>
        public static async Task<APPUser> GetStaff(LocalAuth pAuth, long pUserId)
        {
            APPUser rvalue = new APPUser();
            try
            {
                APPUserService uService = await APPUserService.NewService();
                APPUser rs = await uService.GetWithChildren(pUserId);
                if (rs != null)
                    rvalue = rs;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return rvalue;
        }
        #endregion

        #region Clients

        public static async Task<List<APPFilterOption>> GetClientFilterOptions(LocalAuth pAuth, long pFilterType)
        {
            List<APPFilterOption> rvalue = new List<APPFilterOption>();
            return rvalue;
        }

        public static async Task<List<APPUser>> GetClientsByFilter(LocalAuth pAuth)
        {
            List<APPUser> rvalue = new List<APPUser>();
            return rvalue;
        }

        public static async Task<List<APPUser>> SearchClientsByString(LocalAuth pAuth, string pKey)
        {
            List<APPUser> rvalue = new List<APPUser>();
            return rvalue;
        }

        #endregion

        #region Services

        public static async Task<List<APPService>> SearchServicesByString(LocalAuth pAuth, string pKey)
        {
            List<APPService> rvalue = new List<APPService>();
            return rvalue;
        }

        #endregion

        #endregion
    }
}
