/*
 * Keeps the local record of the current company up to date. UpdateCompany stores the company's
 * address through APPAddressService and links it to an APPCompany built from the API return. It
 * then writes the company with its children and passes the saved object to
 * AccountHandler.HandleCurrentCompanyUpdate. UpdateCompanyMetaData loads the stored company for
 * the authenticated company id and overwrites only its four payment flags. Both methods do nothing
 * unless Initialized is set, and both swallow exceptions; the first logs the message and the
 * second ignores it.
 */
using System;
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.Domain;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPCompanyService : Data<APPCompany>
    {
        #region Constructors

        public APPCompanyService() {}

        #endregion

        #region Service Factories

        /// <summary>
        /// Instantiate and creates a new @APPCompanyService
        /// </summary>
        public static async Task<APPCompanyService> NewService()
        {
            var service = new APPCompanyService();
            await service.Init();
            return service;
        }

        #endregion

        #region

        /// <summary>
        /// Takes Current Company From API And Updates Local Database
        /// </summary>
        /// <returns>
        /// A Task to be awaited containing nothing or null 
        /// </returns>
        public async Task UpdateCompany(BICompanyReturn pRet)
        {
            if (Initialized)
            {
                try
                {
                    // A null Company means nothing is written and AccountHandler is not notified.
                    if (pRet.Company != null)
                    {
                        APPAddressService addrSvc = await APPAddressService.NewService();
                        APPAddress addr = new APPAddress(pRet.Company.Address);
                        await addrSvc.InsertOrReplace(addr);
                        APPCompany toBeSaved = new APPCompany(pRet);
                        // Both the address object and AddressId are set, with AddressId read after
                        // the address was stored, so the company's key points at that stored
                        // address.
                        toBeSaved.Address = addr;
                        toBeSaved.AddressId = addr.AddressId;
                        await InsertOrReplaceWithChildren(toBeSaved);
                        // This runs only after the write succeeds; any earlier exception skips the
                        // notification.
                        AccountHandler.HandleCurrentCompanyUpdate(toBeSaved);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Takes Current Company From API And Updates Local Database
        /// </summary>
        /// <returns>
        /// A Task to be awaited containing nothing or null 
        /// </returns>
        public async Task UpdateCompanyMetaData<T>(LocalAuth pAuth, GenericSvcReturn<T> pRet)
        {
            if (Initialized)
            {
                try
                {
                    // The record is looked up by pAuth.CompanyId. If no company is stored yet, the
                    // flags are dropped instead of a new record being created.
                    var toBeSaved = await GetWithChildren(pAuth.CompanyId, true);
                    if (toBeSaved != null)
                    {
                        toBeSaved.IsPaymentEnabled = pRet.IsPaymentEnabled;
                        toBeSaved.IsPayPalEnabled = pRet.IsPayPalEnabled;
                        toBeSaved.IsStripeEnabled = pRet.IsStripeEnabled;
                        toBeSaved.IsCloverEnabled = pRet.IsCloverEnabled;
                        // Only the four payment flags change; the rest of the loaded company,
                        // including its children, is written back as it was read.
                        await InsertOrReplaceWithChildren(toBeSaved);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        #endregion
    }
}
