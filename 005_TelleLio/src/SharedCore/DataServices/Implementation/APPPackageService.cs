/*
 * Keeps the locally stored packages of one company in step with a list of business packages. Each
 * incoming item is converted and written, then every stored package of that company that was not
 * written in this pass is deleted. Instances come from NewService, which awaits Init before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.DataServices;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPPackageService : Data<APPPackage>
    {
        public APPPackageService()
        {
        }

        /// <summary>
        /// Use this rather than the constructor so that Init has run before any data call.
        /// </summary>
        public async static Task<APPPackageService> NewService()
        {
            var ret = new APPPackageService();
            await ret.Init();
            return ret;
        }

        public async Task UpdateCompanyPackages(List<BIPackage> pItems,long pCompanyId)
        {
            try
            {
                List<APPPackage> insertedPackages = new List<APPPackage>();
                if (Initialized)
                {
                    var companyLocationService = await APPCompanyLocationService.NewService();
                    foreach (var item in pItems)
                    {
                        var appPackage = new APPPackage(item);
                        // Joins the summary entries into one comma-separated string, e.g. entries
                        // a and b become "a,b"; an item whose ItemSummary is null throws here and
                        // ends the whole sync through the catch.
                        appPackage.ItemSummaryStr = string.Join(",", item.ItemSummary.ToArray());
                        await InsertOrReplace(appPackage);
                        insertedPackages.Add(appPackage);
                    }
                }

                var packages = await Get((x)=>x.CompanyId == pCompanyId,(x)=>x.PackageId,true);
                // Anything stored for the company but not written in this pass is removed; when
                // Initialized is false nothing was written, so every stored package of the company
                // is passed to DeleteAll.
                var pakagesToDelete = packages.Except(insertedPackages).ToList();
                await DeleteAll(pakagesToDelete);
                insertedPackages = null;
            }
            catch (Exception e)
            {
                // Errors are only printed, so the caller cannot tell a failed or partial sync from
                // a successful one.
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
