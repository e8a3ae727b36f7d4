/*
 * Both methods search the caller's company for records whose name fields contain a key, ignoring
 * case. Each builds its service per call and returns a list that is empty rather than null.
 */
using Newtonsoft.Json;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.AuthServices;


namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        
        public static async Task<List<APPUser>> SearchUsersByKey(LocalAuth pAuth, string pKey)
        {
            List<APPUser> result = new List<APPUser>();
            try
            {

                APPUserService cus = await APPUserService.NewService();
                // The company filter comes first, and the key may match either name. For example,
                // key "AN" matches first name "Anna" and last name "Ryan". Results are ordered by
                // last name.
                var resultCuss = await cus.Get(x => x.CompanyId == pAuth.CompanyId && (x.FirstName.ToLower().Contains(pKey.ToLower()) || x.LastName.ToLower().Contains(pKey.ToLower())), a => a.LastName, true); 
                
                // A null result leaves the empty list in place.
                if (resultCuss != null)
                    result = resultCuss;

            }
            catch (Exception Ex)
            {
                // The exception is logged and swallowed, so callers cannot tell a failure from no
                // matches.
                AccountHandler.LogError(Ex);
            }
            return result;
        }

        public static async Task<List<APPService>> SearchSevicesByKey(LocalAuth pAuth, string pKey)
        {
            List<APPService> result = new List<APPService>();
            try
            {

                APPServiceService cus = await APPServiceService.NewService();
                // Only Name is searched, and results are ordered by it.
                var resultCuss = await cus.Get(x => x.CompanyId == pAuth.CompanyId && (x.Name.ToLower().Contains(pKey.ToLower())), a => a.Name, true);

                if (resultCuss != null)
                    result = resultCuss;

            }
            catch (Exception Ex)
            {
                AccountHandler.LogError(Ex);
            }
            return result;
        }

    }
}
