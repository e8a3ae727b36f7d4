/*
 * Data service for APPAddress rows with nothing beyond Data; NewService returns an instance
 * already passed through Init, so its base calls run instead of logging and returning defaults.
 */
using Newtonsoft.Json;
using SharedCore;
using System;
using System.Threading.Tasks;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class APPAddressService : Data<APPAddress>
    {
        public APPAddressService() {}

        public static async Task<APPAddressService> NewService()
        {
            var service = new APPAddressService();
            await service.Init();
            return service;
        }

    }
}
