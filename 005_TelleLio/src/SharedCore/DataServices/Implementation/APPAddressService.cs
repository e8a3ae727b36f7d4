/*
 * A repository for APPAddress rows with no queries of its own; NewService creates one and awaits
 * Init before handing it back.
 */
using System;
using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
   public  class APPAddressService : Data<APPAddress>
    {
        public APPAddressService() : base()
        {

        }

        public static async Task<APPAddressService> NewService()
        {
            APPAddressService service = new APPAddressService();
            await service.Init();
            return service;
        }
    }
}
