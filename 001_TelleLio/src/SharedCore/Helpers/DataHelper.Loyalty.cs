using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TelleLio.Models;
using TelleLio.Models.Enums;
using TelleLio.Models.Extensions;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.DataServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
#if SHAREDCORE_REPEAT // 005 DataHelper.Entities.cs holds it
        /// <summary>
        /// Loads the non-customer users of pAuth's company from the local store. If nothing
        /// matches, it downloads the staff and reads the store once more. Errors are logged, and
        /// the list built so far is returned, so the result is never null.
        /// </summary>
        public static async Task<List<APPUser>> GetCompanyStaff(LocalAuth pAuth, bool getChildren = false)
        {
            var users = new List<APPUser>();

            try
            {
                var userService = await APPUserService.NewService();

                if (getChildren)
                {
                    // GetAllWithChildren filters in the store, while the GetAll branch filters in
                    // memory with the same role and company predicate.
                    var dbValues = await userService?.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser
                        && x.CompanyId == pAuth.CompanyId);

                    if (dbValues != null)
                        users = dbValues;
                }
                else
                {
                    var dbValues = await userService?.GetAll();

                    if (dbValues != null)
                        users = dbValues.Where(x => x.RoleId != Roles.CustomerUser && x.CompanyId == pAuth.CompanyId)
                              .ToList();
                }

                // The download is triggered by an empty match, not only by an empty table, so a
                // company with no staff calls the web service on every request.
                if (users.Count == 0)
                {
                    // The download must finish before the re-read, which repeats the same query
                    // against the refreshed store.
                    await DownloadCompanyStaff(pAuth);

                    if (getChildren)
                    {
                        var dbValues = await userService?.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser
                           && x.CompanyId == pAuth.CompanyId);

                        if (dbValues != null)
                            users = dbValues;
                    }
                    else
                    {
                        var dbValues = await userService?.GetAll();

                        if (dbValues != null)
                            users = dbValues.Where(x => x.RoleId != Roles.CustomerUser
                                                             && x.CompanyId == pAuth.CompanyId)
                                  .ToList();
                    }
                }

                userService = null;
            }
            catch (Exception exception)
            {
                AccountHandler.LogError(exception);
            }

            return users;
        }
#endif

        public static async Task<List<APPLoyaltyTier>> GetCompanyLoyaltyTiers(LocalAuth auth)
        {
            var p = new List<APPLoyaltyTier>();

            // This always calls the web service. On a null or unsuccessful response the store is
            // left as is and an empty list is returned.
            var res = await new WebHandler().GetLoyaltyTiers(auth);

            if (res != null && res.Success)
            {
                var service = await APPLoyaltyTierService.NewService();

                // Tiers and points are written before the read-back, so the returned tiers and
                // their children reflect the fresh response.
                await service.UpdateCompanyLoyaltyTiers(res.Tiers, auth.CompanyId);

                await (await APPLoyaltyPointsService.NewService()).UpdateCompanyLoyaltyPoints(res, auth);

                p = await service.GetAllWithChildren(x => x.CompanyId == auth.CompanyId);

                service = null;
            }

            return p;
        }

        /// <summary>
        /// This reads only the local store and never downloads when it finds nothing.
        /// </summary>
        public static async Task<List<APPLoyaltyTier>> GetLocalCompanyLoyaltyTiers(LocalAuth auth)
        {
            var p = new List<APPLoyaltyTier>();

            var service = await APPLoyaltyTierService.NewService();

            var dbValues = await service.GetAllWithChildren(x => x.CompanyId == auth.CompanyId);

            if (dbValues != null)
                p = dbValues;

            return p;
        }

        public static async Task<List<APPLoyaltyPoints>> GetCompanyLoyaltyPoints(LocalAuth auth)
        {
            var p = new List<APPLoyaltyPoints>();

            var service = await APPLoyaltyPointsService.NewService();

            var dbValues = await service.GetAllWithChildren(x => x.CompanyId == auth.CompanyId);

            if (dbValues != null)
                p = dbValues;

            return p;
        }
    }
}
