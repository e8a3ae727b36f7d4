/*
 * Writes company records from service replies into local storage. UpdateCompany saves the
 * company's address through an address service, links that address to a new APPCompany built from
 * the reply, saves the company with its children and then passes it to AccountHandler.
 * UpdateCompanyMetaData loads the stored company for the id in the given LocalAuth and overwrites
 * only its four payment flags before saving it back. Both methods do nothing unless the service is
 * Initialized, and both catch every exception.
 */
using TelleLio.Models.Models;
using TelleLio.Models.Models.Enums;
using SharedCore.AuthServices;
using SharedCore.Domain;
using System;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPCompanyService : Data<APPCompany>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public APPCompanyService() : base() { }

        /// <summary>
        /// Instance creator method
        /// </summary>
        /// <returns></returns>
        public static async Task<APPCompanyService> NewService()
        {
            // New up an instance
            var service = new APPCompanyService();

            // Initialize
            await service.Init();

            // Return new instance
            return service;
        }

        public async Task UpdateCompany(BICompanyReturn pRet)
        {
            if (Initialized)
            {
                try
                {
                    // Save the company with its address
                    if (pRet.Company != null)
                    {
                        APPAddressService addrSvc = await APPAddressService.NewService();

                        APPAddress addr = new APPAddress(pRet.Company.Address);

                        // The address is stored before the company, so AddressId below is read
                        // from the address after it has been stored.
                        await addrSvc.InsertOrReplace(addr);

                        APPCompany toBeSaved = new APPCompany(pRet);
                        toBeSaved.Address = addr;
                        toBeSaved.AddressId = addr.AddressId;
                        await InsertOrReplaceWithChildren(toBeSaved);
                        // AccountHandler is told about the company only after the company has been
                        // saved.
                        AccountHandler.HandleCurrentCompanyUpdate(toBeSaved);
                    }        
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        public async Task UpdateCompanyMetaData<T>(LocalAuth pAuth, GenericSvcReturn<T> pRet)
        {
            if (Initialized)
            {
                // Any exception here is swallowed with no output, unlike UpdateCompany, which
                // prints the message.
                try
                {
                    APPCompany c = await GetWithChildren(pAuth.CompanyId, true);
                    // If no company with that id is stored, nothing is written.
                    if (c != null)
                    {
                        c.IsPaymentEnabled = pRet.IsPaymentEnabled;
                        c.IsPayPalEnabled = pRet.IsPayPalEnabled;
                        c.IsStripeEnabled = pRet.IsStripeEnabled;
                        c.IsCloverEnabled = pRet.IsCloverEnabled;

                        await InsertOrReplaceWithChildren(c);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
