/*
 * Syncs the locally stored loyalty tiers with a list of BILoyaltyTier items. Each item is
 * converted and upserted, then the company's stored tiers that Except does not match to them are
 * deleted. GetUserLoyaltyTiers reads a company's tiers back, and instances come from NewService,
 * which awaits Init first.
 */
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using TelleLio.Models.Models;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPLoyaltyTierService : Data<APPLoyaltyTier>
    {
        public APPLoyaltyTierService() : base() { }

        public static async Task<APPLoyaltyTierService> NewService()
        {
            var service = new APPLoyaltyTierService();
            await service.Init();
            return service;
        }

        public async Task UpdateCompanyLoyaltyTiers(List<BILoyaltyTier> pItems, long pCompanyId)
        {
            try
            {
                var added = new List<APPLoyaltyTier>();
                // If Init has not set Initialized, nothing is written and added stays empty, so
                // every stored tier of the company reaches DeleteAll.
                if (Initialized)
                {
                    foreach (var i in pItems)
                    {
                        var newItem = new APPLoyaltyTier(i);
                        await InsertOrReplace(newItem);
                        added.Add(newItem);
                    }
                }
                var remove = (await this.Get<long>(x => x.CompanyId == pCompanyId, x => x.TierId, true)).Except(added).ToList();
                await this.DeleteAll(remove);
            }
            catch (Exception ex)
            {
                // Failures are only written to the console and the method returns normally, so
                // callers cannot tell a partial sync from a full one.
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The stored tiers of the signed-in user's company, lowest first.
        /// </summary>
        public Task<List<APPLoyaltyTier>> GetUserLoyaltyTiers(LocalAuth pAuth)
        {
            return Get<long>(x => x.CompanyId == pAuth.CompanyId, x => x.PointsMin, true);
        }
    }
}
