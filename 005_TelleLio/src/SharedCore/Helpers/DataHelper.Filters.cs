/*
 * Loads company-scoped lists for screens and reports: staff users, choices for report filters, and
 * the users in one loyalty tier. Each method creates its data service through NewService and
 * narrows the results to the CompanyId carried by the LocalAuth argument. On an exception it logs
 * through AccountHandler.LogError and returns the list it holds rather than throwing, so callers
 * get an empty list, not null. The staff lookup falls back to downloading company staff and
 * querying again when nothing is stored locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TelleLio.Models.Enums;
using TelleLio.Models.Helpers;
using TelleLio.Models.Models;
using TelleLio.Models.ViewModels;
using Newtonsoft.Json;
using SharedCore.Domain;
using SharedCore.Services;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        #region Users
        /// <summary>
        /// Returns the users of pAuth's company whose role is not CustomerUser. With getChildren
        /// true, the filter is passed to GetAllWithChildren. Otherwise every user is loaded with
        /// GetAll and filtered in memory.
        /// </summary>
        public static async Task<List<APPUser>> GetServiceProvidersAsync(AuthServices.LocalAuth pAuth, bool getChildren = false)
        {
            // Starts empty so that a null query result or a caught exception still yields an empty
            // list.
            var users = new List<APPUser>();

            try
            {
                var ui = await DataServices.Implementation.APPUserService.NewService();
                if (getChildren)
                {
                    var items = await ui.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser && x.CompanyId == pAuth.CompanyId, true);
                    if (items != null)
                        users = items;
                }
                else
                {
                    var items = await ui.GetAll();
                    if (items != null)
                        users = items.Where(x => x.RoleId != Roles.CustomerUser && x.CompanyId == pAuth.CompanyId).ToList();
                }

                // An empty result triggers one DownloadCompanyStaff call, then the same query runs
                // again. If it is still empty, the empty list is returned with no further retries.
                if (users.Count == 0)
                {
                    await DownloadCompanyStaff(pAuth);

                    if (getChildren)
                    {
                        var items = await ui.GetAllWithChildren(x => x.RoleId != Roles.CustomerUser && x.CompanyId == pAuth.CompanyId, true);
                        if (items != null)
                            users = items;
                    }
                    else
                    {
                        var items = await ui.GetAll();
                        if (items != null)
                            users = items.Where(x => x.RoleId != Roles.CustomerUser && x.CompanyId == pAuth.CompanyId).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging. The caller receives users as it stood,
                // which is empty unless a query had already filled it.
                AccountHandler.LogError(ex);
            }

            return users;
        }

        #endregion

        #region Filters

        /// <summary>
        /// Builds the selectable choices for a report filter of type pFilterType. A type matching
        /// none of the four branches returns an empty list.
        /// </summary>
        public static async Task<List<APPFilterOption>> GetCompanyFilterOptionsAsync(AuthServices.LocalAuth pAuth, long pFilterType)
        {
            var FilterOptions = new List<APPFilterOption>();
            try
            {
                if(pFilterType == (long)ReportHelper.ReportFilterType.eService)
                {
                    var ts = await DataServices.Implementation.APPServiceService.NewService();
                    // Loads the company's services with Name as the ordering key. Each option
                    // shows the service name and carries its ServiceId as Value.
                    var items = await ts.Get<string>(x => x.CompanyId == pAuth.CompanyId, x => x.Name, true);
                    // items is used without a null check, unlike the user queries. A null here
                    // would throw into the catch and leave the list empty.
                    FilterOptions = items.Select(x => new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = x.Name,
                        Value = x.ServiceId
                    }).ToList();
                }
                else if (pFilterType == (long)ReportHelper.ReportFilterType.eLoyaltyTier)
                {
                    var ts = await DataServices.Implementation.APPLoyaltyTierService.NewService();
                    // Loads the company's loyalty tiers with PointsMin as the ordering key. Each
                    // option shows the tier name and carries TierId as Value.
                    var items = await ts.Get<long>(x => x.CompanyId == pAuth.CompanyId, x => x.PointsMin, true);
                    FilterOptions = items.Select(x => new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = x.Name,
                        Value = x.TierId
                    }).ToList();
                }
                else if (pFilterType == (long)ReportHelper.ReportFilterType.eGreaterThan)
                {
                    // Values are day counts, so "4 months" is stored as 120, which is 4 × 30 days.
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "30 days",
                        Value = 30
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "60 days",
                        Value = 60
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "90 days",
                        Value = 90
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "4 months",
                        Value = 120
                    });
                }
                else if (pFilterType == (long)ReportHelper.ReportFilterType.eLessThan)
                {
                    // The less-than list starts with an extra 7-day choice, followed by the same
                    // four values as the greater-than list.
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "7 days",
                        Value = 7
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "30 days",
                        Value = 30
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "60 days",
                        Value = 60
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "90 days",
                        Value = 90
                    });
                    FilterOptions.Add(new APPFilterOption()
                    {
                        OptionType = pFilterType,
                        Text = "4 months",
                        Value = 120
                    });
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return FilterOptions;
        }

        /// <summary>
        /// Returns the users of pAuth's company whose tier matches pKey, loaded together with their
        /// children. The match compares TierId's string form to pKey, so pKey must be the plain
        /// decimal text of the id: "3" matches TierId 3, but "03" or " 3" do not.
        /// </summary>
        public static async Task<List<APPUser>> GetUserFromTierAsync(AuthServices.LocalAuth pAuth, string pKey)
        {
            var retValue = new List<APPUser>();
            try
            {
                var pUserService = await DataServices.Implementation.APPUserService.NewService();
                var users = await pUserService.GetAllWithChildren(x => x.CompanyId == pAuth.CompanyId && x.TierId.ToString() == pKey);
                // A null result leaves retValue as the empty list.
                if (users != null)
                    retValue = users.ToList();
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return retValue;
        }
#endregion
    }
}
