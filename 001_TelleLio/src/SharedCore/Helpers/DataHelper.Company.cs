#region

using System;
using System.Threading.Tasks;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;

#endregion

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        #region DownloadMethods

        /// <summary>
        /// Reads the company from the local database when a row with auth.CompanyId exists,
        /// otherwise downloads it. Any exception is logged and null is returned, so callers must
        /// handle null.
        /// </summary>
        public static async Task<APPCompany> GetCompanyData(LocalAuth auth)
        {
            APPCompany ret = null;
            try
            {
                APPCompanyService service = await APPCompanyService.NewService();
                // This plain Get only tests for a local row, so GetWithChildren runs only for a
                // company already stored locally.
                APPCompany check = await service.Get(x => x.CompanyId == auth.CompanyId);
                if (check != null)
                    ret = await service.GetWithChildren(auth.CompanyId, true);
                else
                    ret = await DownloadCompanyData(auth);

                // The shared currency symbol is set only on success, so a failed or null load
                // keeps the previous company's symbol for price formatting.
                if(ret != null)
                    StringFormatHelper.mCompanyCurrencySymbol = ret.CurrencySymbol;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return ret;
        }

#if SHAREDCORE_REPEAT // 005 DataHelper.Sync.cs holds it
        /// <summary>
        /// Local-only variant that never downloads: it returns null when the company is not stored
        /// locally or when reading throws.
        /// </summary>
        public static async Task<APPCompany> GetLocalCompanyData(LocalAuth auth)
        {
            APPCompany ret = null;
            try
            {
                APPCompanyService service = await APPCompanyService.NewService();
                APPCompany check = await service.Get(x => x.CompanyId == auth.CompanyId);
                if (check != null)
                    ret = await service.GetWithChildren(auth.CompanyId, true);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return ret;
        }
#endif

        /// <summary>
        /// Despite the name, this reads only local data and yields null when the company is not
        /// stored.
        /// </summary>
        public static async Task<APPAddress> DownloadCompanyAddress(long pCompanyId)
        {
            APPAddress ret = null;
            try
            {
                APPCompanyService service = await APPCompanyService.NewService();
                APPCompany check = await service.Get(x => x.CompanyId == pCompanyId);
                if (check != null)
                {
                    APPCompany company = await service.GetWithChildren(pCompanyId, true);
                    ret = company.Address;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return ret;
        }

        /// <summary>
        /// Reads only locally; null when the location is not stored or reading throws.
        /// </summary>
        public static async Task<APPAddress> DownloadCompanyLocationAddress(long pLocationId)
        {
            APPAddress ret = null;
            try
            {
                APPCompanyLocationService service = await APPCompanyLocationService.NewService();
                APPCompanyLocation check = await service.Get(x => x.LocationId == pLocationId);
                if (check != null)
                {
                    APPCompanyLocation location = await service.GetWithChildren(pLocationId, true);
                    ret = location.Address;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return ret;
        }

        /// <summary>
        /// Never returns null: on a null result or an exception the caller gets an empty list.
        /// </summary>
        public static async Task<System.Collections.Generic.List<APPCompanyLocation>> DownloadCompanyLocations(LocalAuth auth)
        {
            System.Collections.Generic.List<APPCompanyLocation> ret = new System.Collections.Generic.List<APPCompanyLocation>();
            try
            {
                APPCompanyLocationService service = await APPCompanyLocationService.NewService();
                System.Collections.Generic.List<APPCompanyLocation> locations =
                    await service.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);

                if (locations != null)
                    ret = locations;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return ret;
        }

        #endregion
    }
}
