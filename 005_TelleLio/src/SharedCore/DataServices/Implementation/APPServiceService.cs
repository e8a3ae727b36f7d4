/*
 * Mirrors a company's services into local storage and answers whether a user has marked a service
 * as a favourite. UpdateCompanyServices builds each APPService from its source record, attaches
 * the stored locations whose ids the record lists, and saves it together with those children. It
 * then removes the company's stored services that were not written in this pass. IsFavorite loads
 * a user with children and searches the favourite list. Both methods do nothing unless Init has
 * run, which NewService ensures, and both swallow exceptions.
 */
using TelleLio.Models.Models;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPServiceService : Data<APPService>
    {
        public APPServiceService() : base()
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
                var updated = new List<APPService>();

                if (Initialized)
                {
                    var locService = await APPCompanyLocationService.NewService();

                    var categoryService = await APPServiceCategoryService.NewService();

                    var slSvc = await ServiceLocationsService.NewService();

                    foreach (var svc in pServices)
                    {
                        var service = new APPService(svc);
                        // Only locations already stored can match, so an id in LocationIds with no
                        // stored location is simply left out of the saved service.
                        var locations = await locService.Get(x => svc.LocationIds.Contains(x.LocationId));
                        var category = await categoryService.GetById(svc.ServiceCategoryId);

                        service.Locations = locations;

                        await InsertOrReplaceWithChildren(service);
                        updated.Add(service);
                    }

                    // Stored services of this company that Except does not find in updated are
                    // deleted, so a service dropped from pServices disappears locally.
                    var diff = (await Get(x => x.CompanyId == pCompanyId, x => x.ServiceId)).Except(updated).ToList();
                    await DeleteAll(diff);
                    var some = await GetAllWithChildren();
                }
            }
            catch(Exception ex)
            {
                // Errors end the update after printing the stack trace, and services saved before
                // the error are kept.
                Console.WriteLine(ex.StackTrace);
            }
        }

        public async Task<bool> IsFavorite(long pUserId, long pServiceId)
        {
            bool rvalue = false;

            if (Initialized)
            {
                var userService = await APPUserService.NewService();

                try
                {
                    var user = await userService.GetWithChildren(pUserId);

                    rvalue = user.FavoriteServices.Any(x => x.ServiceId == pServiceId);
                }
                catch (Exception ex)
                {
                    // Any error in the lookup, including one raised when the user or its
                    // favourites are absent, leaves the result false.
                    Console.WriteLine(ex.StackTrace);
                }
            }

            return rvalue;
        }
    }
}
