/*
 * Loads company and location records through the company and location services, reading what is
 * already stored before fetching related records or, for the company only, downloading. Every
 * method catches any exception, logs it through AccountHandler, and returns what it has so far:
 * null, or an empty list for locations. CacheCompanyAsync also sets the static currency symbol on
 * StringFormatHelper. A static delegate rebuilds a package's summary list from a comma-separated
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.App;
using TelleLio.Models;
using TelleLio.Models.Models;
using BookIt.Services;
using SharedCore.AuthServices;
using SharedCore.DataServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        /// <summary>
        /// Get serves only as an existence check, and the full record is loaded after it. If no
        /// company is found, DownloadCompanyData supplies it instead. The result may still be null.
        /// </summary>
        public static async Task<APPCompany> CacheCompanyAsync(LocalAuth auth)
        {
            APPCompany company = null;
            try
            {
                var companyService = await APPCompanyService.NewService();
                company =
                        await companyService.Get(x => x.CompanyId == auth.CompanyId);

                if (company != null)
                {
                    company = await companyService.GetWithChildren(auth.CompanyId, true);
                }
                else
                {
                    company = await DataHelper.DownloadCompanyData(auth);
                }

                // The symbol goes into a static field shared across the app, so each successful
                // call overwrites the previous value.
                if(company != null)
                    StringFormatHelper.mCompanyCurrencySymbol =
                        company.CurrencySymbol;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return company;
        }

        /// <summary>
        /// Same lookup as CacheCompanyAsync, but it never downloads and leaves the currency symbol
        /// untouched. It returns null when the company is not already stored.
        /// </summary>
        public static async Task<APPCompany> GetCachedCompanyAsync(LocalAuth auth)
        {
            APPCompany company = null;
            try
            {
                var companyService = await APPCompanyService.NewService();
                company =
                        await companyService.Get(x => x.CompanyId == auth.CompanyId);

                if (company != null)
                {
                    company = await companyService.GetWithChildren(auth.CompanyId, true);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return company;
        }

        public static async Task<List<APPCompanyLocation>> CacheLocationsAsync(LocalAuth auth)
        {
            // Starting with an empty list means callers get an empty list, not null, when the
            // query fails or returns null.
            List<APPCompanyLocation> _cachedLocations = new List<APPCompanyLocation>();
            try
            {
                var service = await APPCompanyLocationService.NewService();
                    
                var locations = await service.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);

                if (locations != null)
                    _cachedLocations = locations;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return _cachedLocations;
        }

        public static async Task<APPAddress> GetLocationAddress(long pLocationId)
        {
            APPAddress address = null;
            try
            {
                var service = await APPCompanyLocationService.NewService();

                APPCompanyLocation loc = await service.Get(x => x.LocationId == pLocationId);
 
                if (loc != null)
                {
                    loc = await service.GetWithChildren(pLocationId, true);
                    // Address can still be null if the location has no linked address.
                    address = loc.Address;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return address;
        }

        /// <summary>
        /// A company's address is the address of its first location. The result is null if the
        /// company is absent, has no locations, or the lookup throws.
        /// </summary>
        public static async Task<APPAddress> GetCompanyAddress(long pCompanyId)
        {
            APPAddress address = null;
            try
            {
                var service = await APPCompanyService.NewService();

                APPCompany comp = await service.Get(x => x.CompanyId == pCompanyId);

                if (comp != null)
                {
                    comp = await service.GetWithChildren(pCompanyId, true);
                    if(comp.Locations!= null && comp.Locations.Any())
                        address = comp.Locations[0].Address;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return address;
        }

        #region Delegates

        /// <summary>
        /// Fills ItemSummary from ItemSummaryStr, changing and returning the same instance. For
        /// example "Wash,Cut" becomes ["Wash", "Cut"], and null becomes an empty list. Split does
        /// not trim, so "Wash, Cut" keeps a leading space on " Cut".
        /// </summary>
        public static Func<APPPackage, APPPackage> mFabPackagesDelegate = v =>
        {
            v.ItemSummary = v.ItemSummaryStr != null
                ? v.ItemSummaryStr.Split(',').ToList()
                : new List<string>();

            return v;
        };

        #endregion
    }
}
