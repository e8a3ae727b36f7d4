using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;
using System;
using TelleLio.Models.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
#if SHAREDCORE_REPEAT // 005 DataHelper.Entities.cs / DataHelper.Lists.cs hold them
		/// <summary>
		/// Returns an empty list, never null, when the query yields null.
		/// </summary>
		public async static Task<List<APPPackage>> GetPackages(LocalAuth auth)
        {
            var APPServ = await APPPackageService.NewService();
            List <APPPackage> packages = new List<APPPackage>();
            var pacckages = await APPServ.Get<string>(x => x.CompanyId == auth.CompanyId, x => x.Name);
            if(pacckages != null)
            {
                packages = pacckages;
                packages = packages.Select(c => {
                    // A null summary string becomes an empty list; "a,b" yields ["a","b"] with no
                    // trimming, so "a, b" keeps the leading space.
                    c.ItemSummary = c.ItemSummaryStr != null ? c.ItemSummaryStr.Split(',').ToList() : new List<string>();
                    return c;
                }).ToList();
            }
            return packages;
        }
#endif
        public async static Task<List<APPActivityHistory>> GetItineraryAsync(LocalAuth auth, string pType)
        {
 
            var itinRepo = await APPActivityHistoryService.NewService();
            var Itineraries = new List<APPActivityHistory>();
            // A null, empty or whitespace type means no type filter.
            if(!String.IsNullOrWhiteSpace(pType))
            {
                var itineraries = await itinRepo.GetAllWithChildren(x => x.CompanyId == auth.CompanyId && x.UserId == auth.UserId && x.ReferenceType == pType);
                if (itineraries != null)
                {
                    Itineraries = itineraries;                  
                }
            }
            else
            {
                var itineraries = await itinRepo.GetAllWithChildren(x => x.CompanyId == auth.CompanyId && x.UserId == auth.UserId);
                if (itineraries != null)
                {
                    Itineraries = itineraries;                  
                }
            }


            return Itineraries;
        }
#if SHAREDCORE_REPEAT // 005 DataHelper.Entities.cs / DataHelper.Lists.cs hold them
        public async static Task<List<APPPaymentMethod>> GetPaymentMethods(LocalAuth pAuth)
        {
            List<APPPaymentMethod> pmInDB = new List<APPPaymentMethod>();
            var pMethodRepo = await APPPaymentMethodService.NewService();
            // Captured before the server refresh so the default rule can tell whether the user had
            // any cards beforehand.
            var pmStored = await pMethodRepo.Get<string>(x => x.UserId == pAuth.UserId, x=>x.CardId);
                    // If the server call fails, returns null or has no users, the empty list is
                    // returned even when stored methods exist locally.
                    var pMethodRet = await new WebHandler().GetCustomerPaymentM(pAuth);
                    if (pMethodRet != null && pMethodRet.Success && pMethodRet.Users.Count > 0)
                    {
                        // Only the first returned user's payment methods are written; any others
                        // are ignored.
                        var newUser = pMethodRet.Users.First();
                        await pMethodRepo.UpdateUserPaymentMethods(newUser.PaymentMethods, pAuth.UserId);


                        // Now get Again
                        pmInDB = await pMethodRepo.GetAllWithChildren(x => x.UserId == pAuth.UserId);
                        // Default is set only when the user had no stored methods before the
                        // refresh, the refreshed list is non-empty and none is already default;
                        // pmInDB[0] is the first row returned, not necessarily sorted.
                        if (pmInDB.Count > 0 && pmStored.Count == 0 && pmInDB.All(x=> x.IsDefault == false))
                        {
                            await pMethodRepo.SetPaymentMethodAsDefault(pmInDB[0].CardId, pAuth);
                        }
                    }


            return pmInDB;
        }
#endif

    }
}
