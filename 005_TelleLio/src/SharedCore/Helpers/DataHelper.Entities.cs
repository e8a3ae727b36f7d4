using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.Models.PaymentGateways;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        public class CachedListData<T>
        {
            public DateTime LastRetrieved { get; set; }
            public long UserId { get; set; }
            public List<T> Data { get; set; }
        }

        public class CachedData<T>
        {
            public DateTime LastRetrieved { get; set; }
            public long UserId { get; set; }
            public T Data { get; set; }
        }

        #region Services

        public static async Task<Dictionary<string, List<APPService>>> GetCategorizedServices(LocalAuth auth)
        {
            Dictionary<string, List<APPService>> rvalue = new Dictionary<string, List<APPService>>();
            #if (DEBUG)
            bool favoritesRetrieved = false;
#endif
            try
            {
                APPUserService svc = await APPUserService.NewService();
                APPUser user = await svc.GetWithChildren(auth.UserId, true);
                if (user != null)
                {
                    if (user.FavoriteServices != null && user.FavoriteServices.Count > 0)
                    {
#if (DEBUG)
                        favoritesRetrieved = true;
#endif
                        rvalue.Add("Favorites", user.FavoriteServices);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }


            try
            {

                List<APPService> items = await GetServices(auth);

                if (items != null && items.Count > 0)
                {
                    var grouped =
                        from q in items
                        group q by q.CategoryName into qGroup
                        select new { Key = qGroup.Key, Services = qGroup.ToList() };
                    foreach (var item in grouped)
                    {
#if (DEBUG)
                        if (!favoritesRetrieved)
                        {
                            if (item.Key != null && item.Key.ToLower() == "favorites")
                                continue;
                        }
#endif
                        // Services with no category name are grouped under "other", and a
                        // category named like an entry already listed (such as Favorites) joins it.
                        string key = item.Key ?? "other";
                        if (rvalue.ContainsKey(key))
                            rvalue[key].AddRange(item.Services);
                        else
                            rvalue.Add(key, item.Services);
                    }
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);

            }
            return rvalue;


        }

        /// <summary>
        /// Get a list of services.
        /// </summary>
        /// <param name="auth">Auth.</param>
        public static async Task<List<APPService>> GetServices(LocalAuth auth)
        {
            List<APPService> items = new List<APPService>();

            try
            {

                WebHandler handler = new WebHandler();
                if (Settings.Company.ServicesLastDateRetrieved == DateTime.MinValue)
                {
                    await GetAndCacheServices(auth);
                    Settings.Company.ServicesLastDateRetrieved = DateTime.UtcNow;
                    SyncLastLocalUpdate(BIAppAreas.Services, auth);

                }

                APPServiceService svc = await APPServiceService.NewService();

                List<APPService> svcs = await svc.GetAll();
                if (svcs == null || svcs.Count == 0)
                {
                    await GetAndCacheServices(auth);
                    svcs = await svc.GetAll();
                }

                if (svcs != null)
                {
                    items = svcs.Where(x => x.Deactivated == false).OrderBy(x => x.Name).ToList();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            return items;
        }

        public static async Task<BIService> GetService(LocalAuth auth, long pServiceID, DateTime? pGetForDate = null, long? pGetForLocation = null)
        {
            BIService item = null;


            WebHandler handler = new WebHandler();
            BIServiceReturn ret = await handler.GetService(auth, pServiceID,
                                                           null, pGetForDate, pGetForLocation);
            if (ret != null && ret.Success && ret.Services.Count > 0)
            {
                item = ret.Services.First();
            }


            return item;
        }

        public static async Task FavoriteService(LocalAuth pAuth, long pServiceId, bool pFavorite)
        {
            try
            {
                APPUserService svc = await APPUserService.NewService();
                APPServiceService ssvc = await APPServiceService.NewService();
                APPUser user = await svc.GetWithChildren(pAuth.UserId);


                APPService service = await ssvc.GetById(pServiceId);



                if (user != null)
                {

                    List<APPService> favs = user.FavoriteServices != null ? user.FavoriteServices : new List<APPService>();

                    if (pFavorite)
                        favs.Add(service);
                    else
                        favs = favs.Where(x => x.ServiceId != pServiceId).ToList();

                    user.FavoriteServices = favs;
                    await svc.InsertOrReplaceWithChildren(user);

                }
 
            }
            catch (Exception)
            {
            }

        }


        public static async Task<List<APPService>> GetFavorites(LocalAuth auth)
        {
            List<APPService> items = new List<APPService>();


            try
            {

                APPUserService svc = await APPUserService.NewService();
                APPUser user = await svc.GetWithChildren(auth.UserId);
                if (user != null)
                {
                    if (user.FavoriteServices != null)
                    {
                        items = user.FavoriteServices;
                    }

                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }



            return items;
        }


        #endregion

        #region Packages

        public static async Task<List<APPPackage>> DownloadPackages(LocalAuth pAuth)
        {
            List<APPPackage> items = new List<APPPackage>();

            WebHandler handler = new WebHandler();
            BIPackageReturn ret = await handler.GetPackages(pAuth);
            if (ret != null && ret.Success)
            {
                List<BIPackage> packages = ret.Packages;

                APPPackageService svc = await APPPackageService.NewService();
                await svc.UpdateCompanyPackages(packages, pAuth.CompanyId);

                SyncLastLocalUpdate(BIAppAreas.Packages, pAuth);
            }

            return await GetPackages(pAuth);
        }

        public static async Task<List<APPPackage>> GetPackages(LocalAuth auth)
        {
            List<APPPackage> items = new List<APPPackage>();



            try
            {


                APPPackageService svc = await APPPackageService.NewService();


                List<APPPackage> packages = await svc.GetAll();
                if (packages != null)
                {
                    items = packages.Where(x => x.Deactivated == false).OrderBy(x => x.Name).ToList();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }



            return items;
        }

        #endregion

        #region Class Schedules

        public static async Task<BIClass> GetClass(LocalAuth auth, long pClassId)
        {
            BIClass item = new BIClass();

            WebHandler handler = new WebHandler();
            BIClassReturn ret = await handler.GetClass(auth, pClassId, null, null, null);
            if (ret != null && ret.Success && ret.Classes.Count > 0)
            {
                item = ret.Classes.First();

                SyncLastLocalUpdate(BIAppAreas.Classes, auth);
            }

            return item;
        }

        public static async Task<List<APPClassSchedule>> DownloadClasses(LocalAuth auth, long pLocationId,
                                                                         DateTime? pStartDate = null, long pNumberOfDays = 7)
        {
            List<APPClassSchedule> items = new List<APPClassSchedule>();

            WebHandler handler = new WebHandler();
            BIClassReturn ret = await handler.GetClasses(auth, pLocationId, pStartDate, pNumberOfDays);
            if (ret != null)
            {
                if (ret.Success)
                {
                    List<BIClass> classes = ret.Classes;
                    APPClassService classSvc = await APPClassService.NewService();

                    foreach (BIClass pClass in classes)
                    {
                        
                        foreach (BIClassSchedule schedule in pClass.Schedules)
                        {

                            APPClassSchedule cls = new APPClassSchedule(pClass, schedule);

                            items.Add(cls);

                        }

                    }

                }
            }


            return items;
        }

        public static async Task<BIAppointmentReturn> BookClass()
        {
            BIAppointmentReturn ret = new BIAppointmentReturn();

            WebHandler handler = new WebHandler();
            return ret;
        }

        #endregion

        #region User Packages

        public static async Task<List<APPUserPackages>> DownloadMyPackages(LocalAuth pAuth)
        {
            List<APPUserPackages> items = new List<APPUserPackages>();

            WebHandler handler = new WebHandler();
            BIPackageReturn ret = await handler.GetMyPackages(pAuth);
            APPUserPackagesService svc = await APPUserPackagesService.NewService();
            if (ret != null)
            {
                await svc.UpdateUserPackages(ret.Packages);
            }


            return await GetMyPackages(pAuth);
        }


        public static async Task<List<APPUserPackages>> GetMyPackages(LocalAuth mAuth)
        {
            List<APPUserPackages> items = new List<APPUserPackages>();

            APPUserPackagesService svc = await APPUserPackagesService.NewService();
            List<APPUserPackages> upacks = await svc.GetPackagesForUser(mAuth.UserId);
            if (upacks != null)
            {
                items = upacks;
            }

            return items;
        }

        public static async Task<APPUserPackages> GetMyPackage(LocalAuth auth, long pPackageId, long pLocationId)
        {
            APPUserPackages uPackages = new APPUserPackages();

            APPUserPackagesService svc = await APPUserPackagesService.NewService();

            uPackages = await svc.GetPackageForUser(pPackageId, auth.UserId, pLocationId);

            return uPackages;
        }

        #endregion

        #region Chats

        public static async Task<List<APPChatInfo>> GetChatList(LocalAuth auth)
        {
            List<APPChatInfo> items = new List<APPChatInfo>();

            WebHandler handler = new WebHandler();
            BIAppointmentChatReturn ret = await handler.GetConfirmedAppointmentChats(auth);
            if (ret != null && ret.Success)
            {
                items = new List<APPChatInfo>();
                if (ret.AppointmentChats != null)
                {
                    foreach (BIAppointmentChat apptChat in ret.AppointmentChats)
                    {
                        items.Add(new APPChatInfo(apptChat));
                    }
                }
                if (ret.ConsultationChats != null)
                {
                    foreach (BIAppointmentChat appCons in ret.ConsultationChats)
                    {
                        items.Add(new APPChatInfo(appCons));
                    }
                }
            }

            return items;
        }

        #endregion

        #region Book

        public static async Task<Dictionary<DateTime, List<BIAvailability>>> GetAvailabilityList(LocalAuth auth, AvailabilityRequest pRequest)
        {
            Dictionary<DateTime, List<BIAvailability>> items = new Dictionary<DateTime, List<BIAvailability>>();

            WebHandler handler = new WebHandler();
            BIAppointmentReturn ret = await handler.GetAvailability(auth, pRequest);
            if (ret != null && ret.Success && ret.Availability.Count > 0)
            {
                foreach (BIAvailability avail in ret.Availability)
                {
                    if (!items.ContainsKey(avail.Date))
                    {
                        items.Add(avail.Date, new List<BIAvailability>());
                    }
                    items[avail.Date].Add(avail);
                }

            }


            return items;
        }

        //PAYMENT METHODS

        public static async Task<List<APPPaymentMethod>> DownloadCustomerPaymentMethods(LocalAuth pAuth)
        {
            System.Diagnostics.Debug.WriteLine("DownloadCustomerPaymentMethods");
            List<APPPaymentMethod> items = new List<APPPaymentMethod>();

            WebHandler handler = new WebHandler();
            IBICardInformation ret = await handler.GetCustomerPaymentMethods(pAuth, pAuth.UserId);

            APPPaymentMethodService pm = await APPPaymentMethodService.NewService();

            if (ret != null && ret.Success)
            {
                await pm.UpdateUserPaymentMethods(ret.Methods, pAuth.UserId);
            }

            var payMethods = await pm.Get(x => x.UserId == pAuth.UserId, x => x.CardId);
            System.Diagnostics.Debug.WriteLine("Payment Methods => " + (payMethods != null ? payMethods.Count.ToString() : "0"));

            return payMethods;
        }


        #endregion

        #region Activity

        public static async Task<Dictionary<long, string>> GetActivityTypes(LocalAuth auth)
        {
            Dictionary<long, string> items = new Dictionary<long, string>();

            items.Add(0, "All Activity");
            items.Add(1, "Payments");
            items.Add(2, "Appointments");
            items.Add(3, "Packages");
            items.Add(4, "In-App Consultations");

            return items;

        }

        public static async Task<List<APPActivityHistory>> DownloadActivityHistory(LocalAuth auth)
        {
            WebHandler handler = new WebHandler();
            BIActivityHistoryReturn ret = await handler.GetActivityHistory(auth);
            if (ret != null && ret.Success)
            {
                if (ret.History != null)
                {
                    APPActivityHistoryService svc = await APPActivityHistoryService.NewService();
                    await svc.UpdateUserActivityHistory(ret.History);
                }

            }

            return await GetActivityHistory(auth);
        }

        public static async Task<List<APPActivityHistory>> GetActivityHistory(LocalAuth auth, string pType = "")
        {
            List<APPActivityHistory> items = new List<APPActivityHistory>();

            APPActivityHistoryService svc = await APPActivityHistoryService.NewService();

            List<APPActivityHistory> activityHistory = await svc.GetUserActivityHistory(auth, pType);

            if (activityHistory != null)
            {
                items = activityHistory;
            }

            return items;
        }

        #endregion

        #region Loyalty

        public static async Task<List<APPLoyaltyTier>> DownloadLoyaltyTiers(LocalAuth auth)
        {
            List<APPLoyaltyTier> items = new List<APPLoyaltyTier>();

            WebHandler handler = new WebHandler();
            BILoyaltyTierReturn ret = await handler.GetLoyaltyTiers(auth);
            if (ret != null && ret.Success)
            {

                if (ret.Tiers != null)
                {
                    APPLoyaltyTierService svc = await APPLoyaltyTierService.NewService();
                    await svc.UpdateCompanyLoyaltyTiers(ret.Tiers, auth.CompanyId);

                };
            }

            return await GetSavedLoyaltyTiers(auth);
        }

        public static async Task<List<APPLoyaltyTier>> GetSavedLoyaltyTiers(LocalAuth auth)
        {
            List<APPLoyaltyTier> items = new List<APPLoyaltyTier>();

            try
            {
                APPLoyaltyTierService svc = await APPLoyaltyTierService.NewService();

                List<APPLoyaltyTier> loyalty = await svc.GetUserLoyaltyTiers(auth);

                if (loyalty != null)
                {
                    items = loyalty;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return items;
        }

        public static async Task<List<APPLoyaltyPoints>> GetSavedLoyaltyPoints(LocalAuth auth)
        {
            List<APPLoyaltyPoints> items = new List<APPLoyaltyPoints>();


            try
            {

                APPLoyaltyPointsService svc = await APPLoyaltyPointsService.NewService();

                List<APPLoyaltyPoints> loyalty = await svc.GetUserLoyaltyPoints(auth);

                if (loyalty != null)
                {
                    items = loyalty;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return items;
        }




        #endregion

        #region Forms

        public static async Task<BIFormReturn> DownloadFormData(LocalAuth auth, long pFormDataId, long pCustomerId)
        {
            WebHandler handler = new WebHandler();
            BIFormReturn ret = await handler.GetFormWithData(auth, pFormDataId, pCustomerId);
            if (ret != null && ret.Success)
            {
                APPFormService svc = await APPFormService.NewService();

                await svc.UpdateUserForms(new List<BIForm> { ret.Form }, pCustomerId);
            }

            return ret;
        }

        #endregion

        #region Clients

        public static async Task DownloadCompanyClients(LocalAuth auth)
        {
            try
            {
                WebHandler handler = new WebHandler();
                BIUserReturn ret = await handler.GetCustomers(auth);
                if (ret != null && ret.Success)
                {
                    APPUserService userSvc = await APPUserService.NewService();
                    await userSvc.UpdateCompanyClients(ret.Users, auth);

                    SyncLastLocalUpdate(BIAppAreas.Clients, auth);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

        }

        public static async Task DownloadCompanyClientsForCache(LocalAuth auth, DateTime? pLastUpdate = null)
        {
            try
            {
                WebHandler handler = new WebHandler();
                BIUserReturn ret = await handler.GetCachedCustomers(auth, pLastUpdate);
                if (ret != null && ret.Success)
                {
                    APPUserService userSvc = await APPUserService.NewService();
                    await userSvc.UpdateCompanyClients(ret.Users, auth, pLastUpdate.HasValue);

                    SyncLastLocalUpdate(BIAppAreas.Clients, auth);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public static async Task<List<APPUser>> GetCompanyClients(LocalAuth pAuth)
        {
            List<APPUser> rvalue = new List<APPUser>();

            try
            {
                APPUserService svc = await APPUserService.NewService();
                var all = await svc.GetAll();
                if (all != null)
                {
                    rvalue = all.Where(x => !x.Deactivated).Where(x => x.RoleId == Roles.CustomerUser &&
                                                                       x.CompanyId == pAuth.CompanyId).ToList();
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        #endregion

        #region Staff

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
                        APPUserService svc = await APPUserService.NewService();
                        await svc.UpdateCompanyStaff(ret.Staff, auth);
                        SyncLastLocalUpdate(BIAppAreas.Staff, auth);
                    }
                    else
                    {
                        Console.WriteLine("Error downloading staff -- " + ret.Message);
                    }

                }
                else
                {
                    Console.WriteLine("Error downloading stafff");
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return ret;
        }

        public static async Task<List<APPUser>> GetCompanyStaff(LocalAuth pAuth, bool getChildren = true)
        {
            List<APPUser> rvalue = new List<APPUser>();

            try
            {
                APPUserService svc = await APPUserService.NewService();
                var all = await svc.GetAll();
                rvalue = all.Where(x => !x.Deactivated).Where(x => x.RoleId != Roles.CustomerUser).ToList();
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }



        public static async Task<APPUser> GetClient(LocalAuth pAuth, long pUserId)
        {
            APPUser rvalue = new APPUser();

            try
            {
                APPUserService svc = await APPUserService.NewService();
                APPUser bci = await svc.GetWithChildren(pUserId);
                if ( bci != null)
                {
                    rvalue = bci;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        public static async Task<APPUser> GetStaff(LocalAuth pAuth, long pUserId)
        {
            APPUser rvalue = new APPUser();

            try
            {
                APPUserService svc = await APPUserService.NewService();
                APPUser bci = await svc.GetWithChildren(pUserId);
                if (bci != null)
                {
                    rvalue = bci;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        #endregion


        #region Filtering Methods

        public static async Task<List<APPFilterOption>> GetClientFilterOptions(LocalAuth pAuth, long pFilterType)
        {
            List<APPFilterOption> items = new List<APPFilterOption>();
            #if (DEBUG)
            DateTime start = DateTime.Now;
#endif
            WebHandler handler = new WebHandler();
            BIClientFilteringReturn ret = await handler.GetClientFilterList(pAuth, pFilterType);
            #if (DEBUG)
            DateTime end = DateTime.Now;
            var ts = end.Subtract(start);
            string str = string.Format(" Filter Option Retrieval took {0}m {1}s {2}ms", ts.Minutes, ts.Seconds, ts.Milliseconds);
#endif
            if (ret != null && ret.Success == true)
            {
                DataWorker worker = new DataWorker();

                worker.SaveFilterOptions(ret.Options);

                items = ret.Options.Select(x => new APPFilterOption(x)).ToList();
            }



            return items;
        }

        public static async Task<List<APPUser>> GetClientsByFilter(LocalAuth pAuth)
        {
            List<APPUser> users = new List<APPUser>();
            return users;
        }

        #endregion

        public static async Task<List<APPUser>> SearchClientsByString(LocalAuth pAuth, string pKey)
        {
            List<APPUser> users = new List<APPUser>();

            APPUserService svc = await APPUserService.NewService();
            users = await svc.GetSearchedUsers(pKey);

            #if (DEBUG)
            await DebugHelpers.TraceMessage("SearchClientsByString query: '" + pKey + "' ==> " + users.Count.ToString() + " = " + DateTime.Now.ToLongTimeString());
#endif
            return users;
        }

        public static async Task<List<APPService>> SearchServicesByString(LocalAuth pAuth, string pKey)
        {
            List<APPService> services = new List<APPService>();

            APPServiceService svc = await APPServiceService.NewService();
            services = await svc.GetSearchedServices(pKey);

#if (DEBUG)
            await DebugHelpers.TraceMessage("SearchServicesByString query: '" + pKey + "' ==> " + services.Count.ToString() + " = " + DateTime.Now.ToLongTimeString());
#endif
            return services;
        }



    }
}
