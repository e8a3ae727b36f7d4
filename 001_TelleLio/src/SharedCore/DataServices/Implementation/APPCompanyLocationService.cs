/*
 * Synchronises a company's locations with the API's list. Each location's address is first stored
 * through a separate APPAddressService. The location is then built with that address and given the
 * Services and Employees of any stored copy with the same LocationId. It is written with its
 * children, and finally the company's stored locations not written in this call are deleted.
 * Nothing happens unless Initialized is set, which NewService ensures by awaiting Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Models;
using SharedCore.Domain;
using System.Threading.Tasks;

namespace SharedCore.DataServices.Implementation
{
    public class APPCompanyLocationService : Data<APPCompanyLocation>
    {
        #region Constructors

        public APPCompanyLocationService() { }

        #endregion
        #region Service Factories

        /// <summary>
        /// Instantiate and creates a new @APPCompanyLocationService
        /// </summary>
        public static async Task<APPCompanyLocationService> NewService()
        {
            var service = new APPCompanyLocationService();
            await service.Init();
            return service;
        }

        #endregion

        #region

        public async Task UpdateCompanyLocations(List<BICompanyLocation> pLocations, long pCompanyId)
        {
            try
            {
                if (Initialized)
                {
                    APPAddressService svc = await APPAddressService.NewService();

                    List<APPCompanyLocation> toBeSaved = new List<APPCompanyLocation>();
                    foreach (var loc in pLocations)
                    {
                        APPAddress addr = new APPAddress(loc.Address);
                        await svc.InsertOrReplace(addr);

                        APPCompanyLocation saved = new APPCompanyLocation(loc)
                        {
                            Address = addr
                        };

                        // This lighter lookup only checks whether the location already exists
                        // before the full load with children.
                        APPCompanyLocation tempExisting = await Get(x => x.LocationId == loc.LocationId);

                        if (tempExisting != null)
                        {
                            var existing = await GetWithChildren(loc.LocationId, true);
                            // Services and Employees come from the stored copy rather than from
                            // the object built from loc, so writing with children keeps the
                            // relationships already held locally.
                            saved.Services = existing.Services;
                            saved.Employees = existing.Employees;
                        }

                        await InsertOrReplaceWithChildren(saved);
                        toBeSaved.Add(saved);
                    }

                    // Any stored location of the company that is not equal to one written above is
                    // deleted, so an empty pLocations removes them all. Addresses stored earlier
                    // in the loop are not deleted here.
                    List<APPCompanyLocation> toBeDeleted = (await GetAllWithChildren(x => x.CompanyId == pCompanyId, true)).Except(toBeSaved).ToList();
                    await DeleteAll(toBeDeleted);
                }
            }
            catch (Exception e)
            {
                // Only the message is logged. Locations and addresses written before the exception
                // stay, and the deletion step is skipped.
                Console.WriteLine(e.Message);
            }
        }

        #endregion
    }
}
