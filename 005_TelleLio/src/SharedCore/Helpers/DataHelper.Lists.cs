/*
 * Loads per-company and per-user lists from local data services and returns an empty list instead
 * of null when a query yields nothing. Each method gets its service from an async NewService call
 * before querying it. The payment-method loader first syncs local rows from a web call and then
 * reads them back.
 */
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        public static async Task<List<APPService>> GetServicesList(LocalAuth auth)
        {
            List<APPService> data = new List<APPService>();
            var service = await APPServiceService.NewService();
            // Child records are loaded along with each service, limited to the caller's company.
            var newData = await service.GetAllWithChildren(c => c.CompanyId == auth.CompanyId);

            if (newData != null)
            {
                data = newData;
            }

            return data;
        }

        public static async Task<List<APPPackage>> GetPackagesPerCompanyId(LocalAuth auth)
        {
            List<APPPackage> data = new List<APPPackage>();
            var service = await APPPackageService.NewService();
            var packages = await service.Get(x => x.CompanyId == auth.CompanyId, x => x.Name);

            if (packages != null)
            {
                data = packages;
                // Splits ItemSummaryStr on commas into ItemSummary, so "a,b" becomes two entries
                // and a null string gives an empty list; each package is changed in place.
                data = data.Select(c =>
                {
                    c.ItemSummary = c.ItemSummaryStr != null ? c.ItemSummaryStr.Split(',').ToList() : new List<string>();
                    return c;
                }).ToList();
            }

            return data;
        }

        public static async Task<List<APPPaymentMethod>> GetPaymentMethods(LocalAuth pAuth)
        {
            List<APPPaymentMethod> data = new List<APPPaymentMethod>();

            var service = await APPPaymentMethodService.NewService();
            var payment_methods = await service.Get(x => x.UserId == pAuth.UserId, x => x.CardId);

            // Holds the rows stored before the web sync, so the code below can tell a first sync
            // from a refresh.
            List<APPPaymentMethod> methods_in_database = payment_methods;
            WebHandler handler = new WebHandler();
            var payment_s = await handler.GetCustomerPaymentM(pAuth);

            // Only the first user in the response is used; if the call fails or returns no users,
            // the method returns an empty list without reading the stored rows.
            if (payment_s != null && payment_s.Success && payment_s.Users.Count > 0)
            {
                var user = payment_s.Users.First();

                await service.UpdateUserPaymentMethods(user.PaymentMethods, pAuth.UserId);
                var saved_methods = await service.GetAllWithChildren(x => x.UserId == pAuth.UserId);

                data = saved_methods;
                // A default card is set only when this sync brought in the first cards and none of
                // them is marked default.
                if (data.Count > 0 && methods_in_database.Count == 0 && data.All(x => !x.IsDefault))
                {
                    await service.SetPaymentMethodAsDefault(data[0].CardId, pAuth);
                }
            }

            return data;
        }

        public static async Task<List<APPActivityHistory>> GetActivityHistoryByTypeAsync(LocalAuth auth, string pType)
        {
            var data = new List<APPActivityHistory>();
            var service = await APPActivityHistoryService.NewService();

            // Matches both the user and the reference type, so a type with no entries yields an
            // empty list.
            var _data = await service.Get(x => x.UserId == auth.UserId && x.ReferenceType == pType, x => x.Date, false);
            if (_data != null) { data = _data; }

            return data;
        }
    }
}
