/*
 * Keeps a local store of a user's purchased packages in step with package data received as
 * BIPackage objects. Each incoming package is split into an APPPackage record, one
 * PackagedServiceQuantity row per service and an APPUserPackages row that links them, each written
 * through its own data service. UpdateUserPackages treats its list as the complete set and deletes
 * stored rows that are not in it, while InsertOrUpdatePurchase writes one package. The query
 * methods read rows back with their children.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    /// <summary>
    /// Stores APPUserPackages rows through the inherited Data base class, which supplies Init, Get,
    /// GetAll, InsertOrReplace, DeleteAll and GetAllWithChildren.
    /// </summary>
    public class APPUserPackagesService : Data<APPUserPackages>
    {
        public APPUserPackagesService()
        {
        }

        /// <summary>
        /// The constructor does no setup, so this factory awaits Init before handing the service
        /// out; the write and query methods below check Initialized.
        /// </summary>
        public static async Task<APPUserPackagesService> NewService()
        {
            var service = new APPUserPackagesService();
            await service.Init();
            return service;
        }

        #region Database Modification

        /// <summary>
        /// Updates or adds the App Packages to the user's possession
        /// </summary>
        /// <param name="pItems">Packages held by the User</param>
        public async Task UpdateUserPackages(List<BIPackage> pItems)
        {
            try
            {

                List<APPUserPackages> items = new List<APPUserPackages>();

                // When the service is not initialized, the write loop and quantity cleanup are
                // skipped.
                if (Initialized)
                {
                    //Clean up the Quantities
                    PackagedServiceQuantityService serviceService = await PackagedServiceQuantityService.NewService();

                    //Clean up the Database and avoid dups
                    APPPackageService appService = await APPPackageService.NewService();
                    APPServiceService servService = await APPServiceService.NewService();
                    // Gathers every quantity row written for every package in the list, so the
                    // cleanup below keeps all of them and not just the last package's.
                    List<PackagedServiceQuantity> purchases = new List<PackagedServiceQuantity>();
                    foreach (var item in pItems)
                    {
                        APPUserPackages appItem = new APPUserPackages(item);
                        // The service is looked up only when there is both an id above zero and a
                        // redemption date; otherwise LastRedeemedService keeps whatever the
                        // constructor set.
                        if (appItem.LastRedeemedServiceId > 0  &&
                            appItem.LastRedeemedOn != null)
                        {
                            appItem.LastRedeemedService = await servService.Get(x => x.ServiceId == appItem.LastRedeemedServiceId);
                        }

                        APPPackage package = new APPPackage(item);
                        package.ItemSummaryStr = String.Join(",", item.ItemSummary.ToArray());
                        // The package is written first and then read back, so appItem.Package
                        // refers to the stored record rather than the one just built.
                        await appService.InsertOrReplaceWithChildren(package);

                        appItem.Package = await appService.Get(x => x.PackageId == item.PackageId);

                        appItem.PackagedServiceQuantity = new List<PackagedServiceQuantity>();
                        foreach (var svc in item.Services)
                        {
                            // One quantity row is built per service in the package, tagged with
                            // the user id and the purchase id.
                            PackagedServiceQuantity purchase = new PackagedServiceQuantity(svc, item.UserId, item.PackagePurchaseId);
                            purchase.Service = await servService.Get(x => x.ServiceId == svc.ServiceId);

                            await serviceService.InsertOrReplace(purchase);
                            appItem.PackagedServiceQuantity.Add(purchase);

                            purchases.Add(purchase);
                        }

                        // The link row is written only after its package and quantity rows exist.
                        await InsertOrReplace(appItem);

                        items.Add(appItem);
                    }

                    //Remove any service packages not used
                    List<PackagedServiceQuantity> svcPackages = await serviceService.GetAll();
                    // Except matches stored rows against the ones just written by how
                    // PackagedServiceQuantity defines equality; whatever it finds distinct is
                    // deleted.
                    List<PackagedServiceQuantity> oldsvcPackages = svcPackages.Except(purchases).ToList();
                    await serviceService.DeleteAll(oldsvcPackages);
                    serviceService = null;
                    appService = null;
                    servService = null;

                    purchases = null;
                }

                //remove any bad packages
                List<APPUserPackages> userpackages = await GetAll();
                // Stored user packages that do not match any package written above are removed, so
                // the store mirrors the list passed in.
                List<APPUserPackages> olduserpackages = userpackages.Except(items).ToList();
                await DeleteAll(olduserpackages);
                items = null;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller sees no failure and any rows
                // written before the error stay in place.
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Writes a single package the same way as the loop in UpdateUserPackages and returns its
        /// link row, or null if the service is not initialized or an error occurs.
        /// </summary>
        public async Task<APPUserPackages> InsertOrUpdatePurchase(BIPackage pItem)
        {
            APPUserPackages purchasedItem = null;
            try
            {

                if (Initialized)
                {
                    //Clean up the Database and avoid dups
                    PackagedServiceQuantityService serviceService = await PackagedServiceQuantityService.NewService();
                    APPPackageService appService = await APPPackageService.NewService();
                    APPServiceService servService = await APPServiceService.NewService();
                    List<PackagedServiceQuantity> purchases = new List<PackagedServiceQuantity>();

                    APPUserPackages appItem = new APPUserPackages(pItem);
                    if (appItem.LastRedeemedServiceId > 0  &&
                        appItem.LastRedeemedOn != null)
                    {
                        appItem.LastRedeemedService = await servService.Get(x => x.ServiceId == appItem.LastRedeemedServiceId);
                    }

                    //Update the latest version of the APP
                    APPPackage package = new APPPackage(pItem);
                    package.ItemSummaryStr = String.Join(",", pItem.ItemSummary.ToArray());
                    await appService.InsertOrReplaceWithChildren(package);
                    appItem.Package = await appService.Get(x => x.PackageId == pItem.PackageId);

                    appItem.PackagedServiceQuantity = new List<PackagedServiceQuantity>();
                    foreach (var svc in pItem.Services)
                    {
                        PackagedServiceQuantity purchase = new PackagedServiceQuantity(svc, pItem.UserId, pItem.PackagePurchaseId);
                        purchase.Service = await servService.Get(x => x.ServiceId == svc.ServiceId);

                        await serviceService.InsertOrReplace(purchase);
                        appItem.PackagedServiceQuantity.Add(purchase);

                        purchases.Add(purchase);
                    }

                    // Set only after the write succeeds, so an exception before this point leaves
                    // the result null.
                    await InsertOrReplace(appItem);
                    purchasedItem = appItem;
                    List<PackagedServiceQuantity> svcPackages = await serviceService.GetAll();
                    // Every stored quantity row other than those written for this one package is
                    // deleted here.
                    List<PackagedServiceQuantity> oldsvcPackages = svcPackages.Except(purchases).ToList();
                    await serviceService.DeleteAll(oldsvcPackages);
                    serviceService = null;
                    appService = null;
                    servService = null;

                    purchases = null;

                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return purchasedItem;
        }

        #endregion

        #region Queries

        /// <summary>
        /// Returns an empty list, never null, when the service is not initialized or the query
        /// returns null.
        /// </summary>
        public async Task<List<APPUserPackages>> GetPackagesForUser(long pUserId)
        {
            List<APPUserPackages> items = new List<APPUserPackages>();

            if (Initialized)
            {
                List<APPUserPackages> result = await GetAllWithChildren(x => x.UserId == pUserId, true);
                if (result != null)
                {
                    items = result;
                    // The last redeemed service is not stored with the row, so it is looked up again
                    // here, as UpdateUserPackages does, for the list to name it.
                    APPServiceService servService = await APPServiceService.NewService();
                    foreach (var item in items.Where(x => x.LastRedeemedServiceId > 0 && x.LastRedeemedOn != null))
                    {
                        item.LastRedeemedService = await servService.Get(x => x.ServiceId == item.LastRedeemedServiceId);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Matches on user, package and location together and takes the first row if several match.
        /// </summary>
        public async Task<APPUserPackages> GetPackageForUser(long pPackageId, long pUserId, long pLocationId)
        {
            // A new empty APPUserPackages is returned instead of null when nothing matches, so
            // callers must test its fields rather than test for null.
            APPUserPackages item = new APPUserPackages();

            if (Initialized)
            {
                List<APPUserPackages> result = await GetAllWithChildren(x => x.UserId == pUserId && x.PackageId == pPackageId && x.LocationId == pLocationId, true);
                if (result != null)
                {
                    APPUserPackages result1 = result.FirstOrDefault();
                    if (result1 != null)
                        item = result1;
                }
            }
            return item;
        }
        #endregion
    }
}
