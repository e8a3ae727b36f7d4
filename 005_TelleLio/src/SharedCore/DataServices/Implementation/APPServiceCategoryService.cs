/*
 * Keeps the stored service categories of one company in step with a supplied list.
 * UpdateCompanyCategories writes every given category through InsertOrReplace, then fetches the
 * company's stored categories and deletes the ones not among those just written. Instances come
 * from NewService, which awaits Init before handing the object out.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPServiceCategoryService : Data<APPServiceCategory>
    {
        public APPServiceCategoryService() : base()
        {

        }

        /// <summary>
        /// Constructors cannot await, so this factory runs the async Init first, and Init has
        /// finished before any method checks Initialized.
        /// </summary>
        public static async Task<APPServiceCategoryService> NewService()
        {
            var service = new APPServiceCategoryService();

            await service.Init();

            return service;
        }

        public async Task UpdateCompanyCategories(List<BIServiceCategory> pCategories, long pCompanyId)
        {
            try
            {
                // When the store is not initialized the method returns without writing or deleting
                // anything.
                if (Initialized)
                {
                    //Keep track of categories we've updated. to delete the ones related to this company but we dont need anymore
                    var updated = new List<APPServiceCategory>();

                    var service = await APPServiceService.NewService();

                    foreach (var category in pCategories)
                    {
                        var c = new APPServiceCategory(category);

                        await InsertOrReplace(c);
                        updated.Add(c);
                    }

                    //Delete data we havent used
                    var diff = (await Get(x => x.CompanyId == pCompanyId, x => x.ServiceCategoryId)).Except(updated).ToList();
                    await DeleteAll(diff);
                }
            }
            catch(Exception ex)
            {
                // Any failure is swallowed after printing the stack trace, so callers get a
                // completed task either way, and inserts made before the failure stay in place.
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
