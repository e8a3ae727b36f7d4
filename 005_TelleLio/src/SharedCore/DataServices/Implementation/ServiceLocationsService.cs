/*
 * Gives data access for ServiceLocations rows through Data<ServiceLocations> alone. NewService
 * returns an instance only after its async Init has been awaited.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Helpers;
using System;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class ServiceLocationsService : Data<ServiceLocations>
    {
        public ServiceLocationsService() : base()
        {

        }

        public static async Task<ServiceLocationsService> NewService()
        {
            var service = new ServiceLocationsService();

            await service.Init();

            return service;
        }
    }
}
