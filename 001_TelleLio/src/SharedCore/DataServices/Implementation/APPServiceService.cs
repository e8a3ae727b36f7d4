/*
 * Stores a company's services with their linked locations, deletes that company's stored services
 * missing from the fresh list, checks a user's favorites, and searches services by name.
 * UpdateCompanyServices builds its companion data services through their NewService factories, so
 * each call initializes its own instances. Exceptions in the update and favorite check are caught
 * and printed rather than rethrown. When Initialized is false, the update does nothing and
 * IsFavorite returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPServiceService : Data<APPService>
    {
        public APPServiceService()
        {
        }

        public static async Task<APPServiceService> NewService()
        {
            var service = new APPServiceService();
            await service.Init();
            return service;
        }

        public async Task UpdateCompanyServices(List<BIService> pServices, long pCompanyId)
        {
            try
            {
                var ServiceList = new List<APPService>();
                var Locations = new List<ServiceLocations>();

                if (Initialized)
                {
                    var d_actcompanyLocations = await APPCompanyLocationService.NewService();
                    var d_actservicecat = await APPServiceCategoryService.NewService();
                    var d_locservices = await ServiceLocationsService.NewService();
                    foreach (var svc in pServices)
                    {
                        var rService = new APPService(svc);
                        // Picks the company locations whose LocationId appears in this service's
                        // LocationIds; an empty id list matches nothing, leaving Locations empty.
                        var serviceLocations = await d_actcompanyLocations.Get<APPCompanyLocation>(x => svc.LocationIds.Contains(x.LocationId), null, true);
                        rService.Locations = serviceLocations;
                        var serviceCategory = await d_actservicecat.GetById(svc.ServiceCategoryId);
                        // The WithChildren variant is used because the service now carries the
                        // Locations list assigned above.
                        await InsertOrReplaceWithChildren(rService);
                        ServiceList.Add(rService);

                    }
                    // Stored services of this company that are not in ServiceList are deleted;
                    // Except uses APPService's equality to decide which ones match.
                    var oldServices = (await Get(x => x.CompanyId == pCompanyId, x => x.ServiceId, true)).ToList();
                    var deleteServices = oldServices.Except(ServiceList).ToList();

                    await DeleteAll(deleteServices);


                    var copActServices = await GetAllWithChildren(null, true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public async Task<bool> IsFavorite(long pUserId, long pServiceId)
        {
            bool rvalue = false;
            if (Initialized)
            {
                var d_APPUser = await APPUserService.NewService();
                try
                {
                    // Any exception while loading the user or reading FavoriteServices is caught,
                    // so the result stays false.
                    var user = await d_APPUser.GetWithChildren(pUserId, true);
                    rvalue = user.FavoriteServices.Any(x => x.ServiceId == pServiceId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
            return rvalue;
        }

        /// <summary>
        /// Stored services whose name contains pKey, any case, by name.
        /// </summary>
        public Task<List<APPService>> GetSearchedServices(string pKey)
        {
            // The key and each stored name are both lowercased, making the match case-insensitive;
            // a null pKey throws here, before any query runs.
            var key = pKey.ToLower();
            return Get<string>(x => x.Name.ToLower().Contains(key), x => x.Name, true);
        }
    }
}
