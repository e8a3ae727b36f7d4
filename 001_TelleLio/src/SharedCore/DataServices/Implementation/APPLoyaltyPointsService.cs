/*
 * Keeps a company's stored loyalty points in step with the tiers returned by the server, and reads
 * them back. UpdateCompanyLoyaltyPoints writes a referral row and one row per service, then
 * deletes the company's rows that were not written. GetUserLoyaltyPoints returns what is stored.
 * Services come from NewService, which awaits Init first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.Domain;
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SQLiteNetExtensions.Extensions;

namespace SharedCore.DataServices.Implementation
{
    public class APPLoyaltyPointsService : Data<APPLoyaltyPoints>
    {
        public APPLoyaltyPointsService()
        {

        }

        public static async Task<APPLoyaltyPointsService> NewService()
        {
            APPLoyaltyPointsService service = new APPLoyaltyPointsService();
            await service.Init();

            return service;
        }

        /// <summary>
        /// For example, with stored Ids 0, 5 and 7 and a server result with services 5 and 9, rows
        /// 0, 5 and 9 are written and row 7 is deleted. Errors are written to the console and are
        /// not passed to the caller.
        /// </summary>
        public async Task UpdateCompanyLoyaltyPoints(BILoyaltyTierReturn pRet, LocalAuth pAuth)
        {
            try
            {
                List<APPLoyaltyPoints> aLs = new List<APPLoyaltyPoints>();
                if (Initialized)
                {
                    // The referral row always uses Id 0 and the localized referral label, and
                    // takes its points from the server's referral points.
                    APPLoyaltyPoints aReferal = new APPLoyaltyPoints();
                    aReferal.CompanyId = pAuth.CompanyId;
                    aReferal.Id = 0;
                    aReferal.Title = BookItCore.AppLocalization.Labels.common_referral;
                    aReferal.Points = pRet.ReferralPoints;

                    await InsertOrReplace(aReferal);
                    aLs.Add(aReferal);

                    foreach(BIServicePoints sPts in pRet.Services)
                    {
                        APPLoyaltyPoints a = new APPLoyaltyPoints();
                        a.CompanyId = pAuth.CompanyId;
                        a.Id = sPts.ServiceId;
                        a.Title = sPts.ServiceName;
                        a.Points = sPts.ServicePoints;

                        await InsertOrReplace(a);
                        aLs.Add(a);
                    }
                }

                // Runs even when not Initialized, in which case aLs is empty and every stored row
                // for the company is selected. Except compares rows by Id.
                List<APPLoyaltyPoints> aRm = (await Get(x => x.CompanyId == pAuth.CompanyId, x => x.CompanyId, true)).Except(aLs).ToList();

                await DeleteAll(aRm);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// The stored points (referral and per service) of the signed-in user's company.
        /// </summary>
        public Task<List<APPLoyaltyPoints>> GetUserLoyaltyPoints(LocalAuth pAuth)
        {
            return Get<long>(x => x.CompanyId == pAuth.CompanyId, x => x.Id, true);
        }
    }
}
