/*
 * Gives data access for EmployeeLocations rows with no added logic. All behaviour comes from
 * Data<EmployeeLocations>, and NewService returns an instance whose async Init has already been
 * awaited.
 */
using TelleLio.Models.Models;
using SharedCore.Domain;
using SharedCore.Helpers;
using System;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class EmployeeLocationsService : Data<EmployeeLocations>
    {
        public EmployeeLocationsService() : base()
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
