/*
 * Keeps the stored service categories of one company in step with a fresh list: each incoming
 * category goes through InsertOrReplace, then that company's stored categories absent from the
 * fresh list are deleted. Callers obtain the service from NewService, since
 * UpdateCompanyCategories does nothing unless Initialized is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPServiceCategoryService : Data<APPServiceCategory>
    {
        public APPServiceCategoryService()
        {
        }

        /// <summary>
        /// Awaits Init before returning, so the Initialized checks in this service's methods see
        /// the initialized state.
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
                if (Initialized)
                {
                    var CategoryList = new List<APPServiceCategory>();
                    await APPServiceService.NewService();
                    foreach (var cat in pCategories)
                    {
                        var rCategory = new APPServiceCategory(cat);
                        await InsertOrReplace(rCategory);
                        CategoryList.Add(rCategory);
                    }
                    var oldCategories = (await Get(x => x.CompanyId == pCompanyId, x => x.ServiceCategoryId, true)).ToList();
                    // Except compares with APPServiceCategory's own equality, so which stored
                    // categories count as kept depends on how that type compares.
                    var deleteCategories = oldCategories.Except(CategoryList).ToList();
                    await DeleteAll(deleteCategories);
                }
            }
            catch (Exception ex)
            {
                // A failure is only printed, and the method returns normally even if some
                // categories were already written.
                Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
