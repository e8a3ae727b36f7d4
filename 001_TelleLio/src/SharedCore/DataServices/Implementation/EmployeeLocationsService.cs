/*
 * Data service for EmployeeLocations records that adds nothing to the base Data class except
 * NewService, which returns an instance after awaiting Init.
 */
using System;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using SharedCore.Domain;

namespace SharedCore.DataServices.Implementation
{
    public class EmployeeLocationsService : Data<EmployeeLocations>
    {
        public EmployeeLocationsService()
        {
        }

        public static async Task<EmployeeLocationsService> NewService()
        {
            var service = new EmployeeLocationsService();
            await service.Init();
            return service;
        }
    }
}
