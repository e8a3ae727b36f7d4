/*
 * Builds the option and lookup lists that the app's filter and search screens pick from, each
 * scoped to the signed-in user's company through pAuth.CompanyId. GetOptions either loads company
 * records through a service created with NewService or returns fixed day-count choices, depending
 * on the numeric filter type. GetClients and GetServices run case-insensitive substring searches
 * over names. Every method catches its own exceptions, logs them through AccountHandler, and
 * returns a list instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.DataServices.Implementation;
using TelleLio.Models.Enums;

namespace SharedCore.Helpers {

    public static partial class DataHelper {

        #region InformationSelector

        /// <summary>
        /// Filter types 1 and 2 come from stored records, while 3 and 4 are fixed lists. Any other
        /// value falls through every branch and returns an empty list.
        /// </summary>
        public async static Task<List<APPFilterOption>> GetOptions(LocalAuth pAuth, long pFilterType) {

            var result = new List<APPFilterOption>();

            try {

                if (pFilterType == 1) {

                    var service = await APPServiceService.NewService();
                    // Only the caller's company services are loaded, ordered by Name, and each
                    // option's Value carries the ServiceId.
                    var list = await service.Get<string>(x => x.CompanyId == pAuth.CompanyId, x => x.Name, true);

                    result = list.Select(x => new APPFilterOption() {
                        OptionType = pFilterType, Text = x.Name, Value = x.ServiceId
                    }).ToList();

                } else if (pFilterType == 2) {

                    var service = await APPLoyaltyTierService.NewService();
                    // Tiers are ordered by PointsMin rather than by name, so options follow the
                    // tier thresholds, and each Value is the TierId.
                    var list = await service.Get<long>(x => x.CompanyId == pAuth.CompanyId, x => x.PointsMin, true);

                    result = list.Select(x => new APPFilterOption() {
                        OptionType = pFilterType, Text = x.Name, Value = x.TierId
                    }).ToList();

                } else if (pFilterType == 3) {

                    // Value is always a day count, so "4 months" is stored as 120. Consumers
                    // should read Value, not Text.
                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "30 days", Value = 30
                    });
                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "60 days", Value = 60
                    });
                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "90 days", Value = 90
                    });
                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "4 months", Value = 120
                    });


                } else if (pFilterType == 4) {

                    // Type 4 offers the same choices as type 3 plus a leading 7-day option.
                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "7 days", Value = 7
                    });

                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "30 days", Value = 30
                    });

                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "60 days", Value = 60
                    });

                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "90 days", Value = 90
                    });

                    result.Add(new APPFilterOption() {
                        OptionType = pFilterType, Text = "4 months", Value = 120
                    });

                }

            } catch (System.Exception x) {
                // The exception is logged and swallowed, so the caller gets whatever list was
                // built before the failure, usually empty.
                AccountHandler.LogError(x);
            }

            return result;

        }

        #endregion InformationSelector

        #region ClientSearch

        public async static Task<List<APPUser>> GetClients(LocalAuth pAuth, string pKey) {

            var result = new List<APPUser>();

            try {

                var service = await APPUserService.NewService();
                // Both sides are lowercased, so the match ignores case: the key "ann" matches a
                // first name of "Hannah". Only users with the customer role are included.
                var list = await service.Get<string>(x => x.CompanyId == pAuth.CompanyId && x.RoleId == Roles.CustomerUser
                    && (x.FirstName.ToLower().Contains(pKey.ToLower()) || x.LastName.ToLower().Contains(pKey.ToLower())),
                    a => a.LastName,
                    true);

                // Keeps the returned list non-null even if Get yields null.
                if (list != null)
                    result = list;

            } catch (System.Exception x) {
                AccountHandler.LogError(x);
            }

            return result;

        }

        #endregion ClientSearch

        #region ServiceSearch

        public async static Task<List<APPService>> GetServices(LocalAuth pAuth, string pKey) {

            var result = new List<APPService>();

            try {

                var service = await APPServiceService.NewService();
                // Uses the same case-insensitive containment as the client search, applied to the
                // service Name and ordered by it.
                var list = await service.Get<string>(x => x.CompanyId == pAuth.CompanyId
                    && x.Name.ToLower().Contains(pKey.ToLower()),
                    a => a.Name,
                    true);

                if (list != null)
                    result = list;

            } catch (System.Exception x) {
                AccountHandler.LogError(x);
            }

            return result;

        }

        #endregion ServiceSearch

    }

}
