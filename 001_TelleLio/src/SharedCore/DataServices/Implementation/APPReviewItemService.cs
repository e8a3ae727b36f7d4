/*
 * Syncs the locally stored review items with a list of BIAppointmentReview items. Each one is
 * built with the signed-in user's auth data and upserted, then stored items that Except does not
 * match to those written are deleted. Instances come from NewService, which awaits Init first.
 */
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPReviewItemService : Data<APPReviewItem>
    {
        public APPReviewItemService() : base() { }

       public static async Task<APPReviewItemService> NewService()
        {
            var service = new APPReviewItemService();
            await service.Init();
            return service;
        }

        public async Task UpdateCompanyReviews(List<BIAppointmentReview> pItems, LocalAuth pAuth)
        {
            try
            {
                var added = new List<APPReviewItem>();
                if (Initialized)
                {
                    foreach (var i in pItems)
                    {
                        var newItem = new APPReviewItem(i, pAuth);
                        await InsertOrReplace(newItem);
                        added.Add(newItem);

                    }
                }
                // Unlike the tier sync, this takes every stored review item as a deletion
                // candidate, not just one company's.
                var c = (await this.GetAll()).Except(added).ToList();
                await this.DeleteAll(c);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
