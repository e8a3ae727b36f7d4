/*
 * Mirrors purchased packages from BIPackage records into local APPUserPackages rows, along with
 * their APPPackage and per-service PackagedServiceQuantity rows, and reads them back per user. For
 * each purchase, the package row and quantity rows are written before the user-package row, so the
 * links attached to it come from stored data. A full sync or a single-purchase update then deletes
 * stored rows that the current call did not produce. Every public method logs and swallows
 * exceptions, returning an empty or default result instead.
 */
using SharedCore.DataServices;
using TelleLio.Models.Constants;
using TelleLio.Models.Messages;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace SharedCore.DataServices.Implementation
{
    public class APPUserPackagesService : Data<APPUserPackages>
    {
        public APPUserPackagesService()
        {
        }

        /// <summary>
        /// Calls Init before handing out the instance, because each method does its work only when
        /// Initialized is true.
        /// </summary>
        public static async Task<APPUserPackagesService> NewService()
        {
            var service = new APPUserPackagesService();

            await service.Init();

            return service;
        }

        /// <summary>
        /// Replaces the stored purchases with pItems: each item is converted and upserted, then
        /// stored user packages and quantities not rebuilt in this call are deleted.
        /// </summary>
        public async Task UpdateUserPackages(List<BIPackage> pItems)
        {
            var userPackages = new List<APPUserPackages>();

            try
            {
                if (Initialized)
                {
                    var psq = await PackagedServiceQuantityService.NewService();
                    var package = await APPPackageService.NewService();
                    var service = await APPServiceService.NewService();

                    var localQuantity = new List<PackagedServiceQuantity>();

                    foreach (var item in pItems)
                    {
                        var appItem = new APPUserPackages(item);

                        // Links the last redeemed service only when both an id above zero and a
                        // redemption date are present, so an id of 0 leaves LastRedeemedService
                        // unset.
                        if (appItem.LastRedeemedServiceId > 0 && appItem.LastRedeemedOn != null)
                        {
                            appItem.LastRedeemedService = await service.Get(x => x.ServiceId == appItem.LastRedeemedServiceId);
                        }

                        // Stores the package first, with ItemSummary flattened to one comma-joined
                        // string (for example "A,B"), then reloads it by PackageId so the user
                        // package points at the stored row.
                        var packageItem = new APPPackage(item);
                        packageItem.ItemSummaryStr = String.Join(",", item.ItemSummary.ToArray());
                        await package.InsertOrReplaceWithChildren(packageItem);
                        appItem.Package = await package.Get(x => x.PackageId == item.PackageId);

                        appItem.PackagedServiceQuantity = new List<PackagedServiceQuantity>();

                        foreach (var svc in item.Services)
                        {
                            // Builds one quantity row per service in the purchase, keyed by user
                            // and purchase id, and upserts it before adding it to both the item
                            // and the sync list.
                            var r = new PackagedServiceQuantity(svc, item.UserId, item.PackagePurchaseId);

                            r.Service = await service.Get(x => x.ServiceId == svc.ServiceId);

                            await psq.InsertOrReplace(r);

                            appItem.PackagedServiceQuantity.Add(r);
                            localQuantity.Add(r);
                        }

                        await InsertOrReplace(appItem);

                        userPackages.Add(appItem);
                    }

                    var allQ = await psq.GetAll();

                    // Except compares with the element type's equality, so only stored rows judged
                    // equal to a row built above survive the DeleteAll.
                    var diffL = allQ.Except(localQuantity);

                    await psq.DeleteAll(diffL.ToList());

                    psq = null;
                    package = null;
                    service = null;
                    localQuantity = null;
                }

                // Runs outside the Initialized check, so when the service is not initialized
                // userPackages stays empty and every stored row is passed to DeleteAll.
                var allResults = await GetAll();

                var diff = allResults.Except(userPackages);

                await DeleteAll(diff.ToList());

                userPackages = null;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        /// <summary>
        /// Upserts a single purchase the same way as one pass of UpdateUserPackages and returns the
        /// built item, or null if not initialized or an exception occurs.
        /// </summary>
        public async Task<APPUserPackages> InsertOrUpdatePurchase(BIPackage pItem)
        {
            APPUserPackages item = null;

            try
            {
                if (Initialized)
                {
                    var psq = await PackagedServiceQuantityService.NewService();
                    var package = await APPPackageService.NewService();
                    var service = await APPServiceService.NewService();

                    APPUserPackages appItem = new APPUserPackages(pItem);

                    if (appItem.LastRedeemedServiceId > 0 && appItem.LastRedeemedOn != null)
                    {
                        appItem.LastRedeemedService = await service.Get(x => x.ServiceId == appItem.LastRedeemedServiceId);
                    }

                    var packageItem = new APPPackage(pItem);
                    packageItem.ItemSummaryStr = String.Join(",", pItem.ItemSummary.ToArray());
                    await package.InsertOrReplaceWithChildren(packageItem);
                    appItem.Package = await package.Get(x => x.PackageId == pItem.PackageId);

                    var localQuantity = new List<PackagedServiceQuantity>();

                    appItem.PackagedServiceQuantity = new List<PackagedServiceQuantity>();

                    foreach (var svc in pItem.Services)
                    {
                        var r = new PackagedServiceQuantity(svc, pItem.UserId, pItem.PackagePurchaseId);

                        r.Service = await service.Get(x => x.ServiceId == svc.ServiceId);

                        await psq.InsertOrReplace(r);

                        appItem.PackagedServiceQuantity.Add(r);
                        localQuantity.Add(r);
                    }

                    await InsertOrReplace(appItem);

                    item = appItem;

                    // Keeps only the quantity rows built in this call; any other stored quantity
                    // rows are removed.
                    var allQ = await psq.GetAll();

                    var diffQ = allQ.Except(localQuantity);

                    await psq.DeleteAll(diffQ.ToList());

                    psq = null;
                    package = null;
                    service = null;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return item;
        }

        /// <summary>
        /// Loads the user's packages with their children; returns an empty list rather than null
        /// when not initialized, on failure, or when the query yields null.
        /// </summary>
        public async Task<List<APPUserPackages>> GetPackagesForUser(long pUserId)
        {
            var items = new List<APPUserPackages>();

            try
            {
                if (Initialized)
                {
                    var result = await GetAllWithChildren(x => x.UserId == pUserId);

                    if(result != null)
                    {
                        items = result;
                    }
                }
            }
            catch(Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return items;
        }

        /// <summary>
        /// Matches on user, package and location together and takes the first hit; when nothing
        /// matches, it returns a new empty APPUserPackages rather than null, so callers must check
        /// its fields instead of testing for null.
        /// </summary>
        public async Task<APPUserPackages> GetPackageForUser(long pPackageId, long pUserId, long pLocationId)
        {
            var item = new APPUserPackages();

            try
            {
                if (Initialized)
                {
                    var result = await GetAllWithChildren(x => x.UserId == pUserId && x.PackageId == pPackageId && x.LocationId == pLocationId);

                    if (result != null)
                    {
                        var firstItem = result.FirstOrDefault();

                        if (firstItem != null)
                        {
                            item = firstItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return item;
        }
    }
}
