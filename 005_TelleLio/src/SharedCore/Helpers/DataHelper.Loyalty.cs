/*
 * Reads company-scoped loyalty and activity data from local services, and one method first
 * refreshes that data from the web service. GetLatestLoyaltyTiers fetches tiers remotely, stores
 * both tiers and points for the caller's company, then reads the stored tiers back. The Current
 * methods and GetLatestActivityHistory only query local storage and swap a null result for an
 * empty list. Queries filter by auth.CompanyId, and activity history also filters by auth.UserId.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using TelleLio.Models.Models;
using SharedCore.WebServices;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        public static async Task<List<APPLoyaltyTier>> GetLatestLoyaltyTiers(LocalAuth auth)
        {
            List<APPLoyaltyTier> retval = new List<APPLoyaltyTier>();
            
            var webHandler = new WebHandler();
            var tiersReturn = await webHandler.GetLoyaltyTiers(auth);

            // A null or unsuccessful fetch leaves local storage untouched and returns an empty
            // list, not the previously stored tiers.
            if(tiersReturn != null && tiersReturn.Success)
            {
                var tierService = await APPLoyaltyTierService.NewService();
                await tierService.UpdateCompanyLoyaltyTiers(tiersReturn.Tiers, auth.CompanyId);

                var pointsService = await APPLoyaltyPointsService.NewService();
                // The points update gets the whole web response plus auth, not just the tiers
                // list.
                await pointsService.UpdateCompanyLoyaltyPoints(tiersReturn, auth);

                // Unlike the read-only methods, this result is not null-checked, so a null from
                // the service is returned as is.
                var buff = await tierService.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);
                retval = buff;
            }

            return retval;
        }

        public static async Task<List<APPLoyaltyTier>> GetCurrentLoyaltyTiers(LocalAuth auth)
        {
            List<APPLoyaltyTier> retval = new List<APPLoyaltyTier>();

            var tierService = await APPLoyaltyTierService.NewService();

            var buff = await tierService.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);
            if (buff != null)
                retval = buff;

            return retval;
        }

        public static async Task<List<APPLoyaltyPoints>> GetCurrentLoyaltyPoints(LocalAuth auth)
        {
            List<APPLoyaltyPoints> retval = new List<APPLoyaltyPoints>();

            var pointsService = await APPLoyaltyPointsService.NewService();

            var buff = await pointsService.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);
            if (buff != null)
                retval = buff;

            return retval;
        }

        public static async Task<List<APPActivityHistory>> GetLatestActivityHistory(LocalAuth auth, string pType = "")
        {
            List<APPActivityHistory> retval = new List<APPActivityHistory>();

            var activityService = await APPActivityHistoryService.NewService();

            // An empty or whitespace-only pType, such as "  ", drops the reference-type filter and
            // returns all of the user's history for the company.
            if(!string.IsNullOrWhiteSpace(pType))
            {
                var buff = await activityService.GetAllWithChildren(x => 
                    x.CompanyId == auth.CompanyId &&
                    x.UserId == auth.UserId &&
                    x.ReferenceType == pType, true);

                if (buff != null)
                    retval = buff;
            }
            else
            {
                var buff = await activityService.GetAllWithChildren(x => 
                    x.CompanyId == auth.CompanyId &&
                    x.UserId == auth.UserId, true);

                if (buff != null)
                    retval = buff;
            }

            return retval;
        }
    }
}
