/*
 * Data service for ServiceLocations records that adds nothing to the base Data class except
 * NewService, which returns an instance after awaiting Init.
 */
using System;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class ServiceLocationsService : Data<ServiceLocations>
    {
        public ServiceLocationsService()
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
