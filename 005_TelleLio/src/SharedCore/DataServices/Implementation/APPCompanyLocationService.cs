using TelleLio.Models.Models;
using TelleLio.Models.Models.Enums;
using SharedCore.AuthServices;
using SharedCore.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    /// <summary>
    /// Local store of a company's locations, each with its address, services and staff.
    /// </summary>
    public class APPCompanyLocationService : Data<APPCompanyLocation>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public APPCompanyLocationService() : base(){}

        /// <summary>
        /// Instance creator method
        /// </summary>
        /// <returns></returns>
        public static async Task<APPCompanyLocationService> NewService()
        {
            // New up an instance
            var service = new APPCompanyLocationService();

            // Initialize
            await service.Init();

            // Return new instance
            return service;
        }

        /// <summary>
        /// The company with its stored locations.
        /// </summary>
        public async Task<APPCompany> ItemsForCompany(long pCompanyId)
        {
            var company = new APPCompany() { CompanyId = pCompanyId };
            company.Locations = await GetAllWithChildren(x => x.CompanyId == pCompanyId);
            return company;
        }

        /// <summary>
        /// Saves every location in pLocations with its address, keeps the services and staff
        /// already stored for that location, then deletes stored locations of pCompanyId that were
        /// not in the list. Exceptions are written to the console and swallowed.
        /// </summary>
        public async Task UpdateCompanyLocations(List<BICompanyLocation> pLocations, long pCompanyId)
        {
            try
            {
                if (Initialized)
                {
                    // Create list of current APPCompanyLocation
                    // to get rid of old data after
                    List<APPCompanyLocation> currentAPPCompanyLocation = new List<APPCompanyLocation>();

                    // Save all to the SQLite model
                    APPAddressService appAddressService = await APPAddressService.NewService();
                    foreach (BICompanyLocation loc in pLocations)
                    {
                        APPAddress newAddr = new APPAddress(loc.Address);
                        await appAddressService.InsertOrReplace(newAddr);

                        // Create new APPCompanyLocation
                        APPCompanyLocation toBeSaved = new APPCompanyLocation(loc);
                        toBeSaved.CompanyId = pCompanyId;
                        toBeSaved.Address = newAddr;

                        // Insert services
                        var existingLoc = await Get(x => x.LocationId == loc.LocationId);
                        // A location built from server data has no services or staff, so they are
                        // carried over from the stored row; otherwise saving with children would
                        // replace them with the empty lists.
                        if (existingLoc != null)
                        {
                            var withChildren = await GetWithChildren(loc.LocationId, true);
                            toBeSaved.Services = withChildren.Services;
                            toBeSaved.Employees = withChildren.Employees;
                        }

                        // Writes the location together with its related address, services and
                        // staff.
                        await InsertOrReplaceWithChildren(toBeSaved);

                        // Add APPCompanyLocation to current APPCompanyLocation
                        currentAPPCompanyLocation.Add(toBeSaved);

                        // Clean up current iteration
                        newAddr = null;
                        toBeSaved = null;
                    }

                    // Remove all the companies that weren't passed in pLocations
                    var locations = await GetAllWithChildren(x => x.CompanyId == pCompanyId, true);
                    // Except uses the type's own equality, which compares LocationId.
                    List<APPCompanyLocation> unnecessaryCompanies = (locations).Except(currentAPPCompanyLocation).ToList();
                    await DeleteAll(unnecessaryCompanies);

                    // Clean up objects
                    appAddressService = null;
                    currentAPPCompanyLocation = null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
