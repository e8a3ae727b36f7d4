/*
 * Syncs the signed-in user's profile from the web service into local storage and reads cached
 * user, category, service and package data back out. DownloadUserSettings fetches the profile
 * once, then inserts or merges the user record, updates that user's forms and caches their
 * notification settings. The InvalidateCached methods read the local services, filtered by the
 * auth's user or company id. InvalidateCachedUserData alone falls back to downloading the profile
 * when no local user row exists. Depending on the method, failures are logged, swallowed, or
 * turned into empty or null results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {

        public static async Task DownloadUserSettings(LocalAuth auth)
        {
            try
            {
                var ret = await new WebHandler().GetMyProfile(auth);
                APPUserService svc = await APPUserService.NewService();

                // A response is stored only if it is successful and has exactly one user. A null
                // or failed response leaves local data untouched and still returns normally.
                if (ret != null && ret.Success && ret.Users.Count == 1)
                {
                    BIUser user = ret.Users.First();

                    // The lookup uses the UserId from the response rather than from the auth, so
                    // an existing row for that id decides between insert and merge.
                    var userData = await svc.Get(x => x.UserId == ret.UserId);

                    if (userData == null)
                    {
                        await svc.InsertOrUpdateUserData(new APPUser(user, ret.Token, ret.UserId), true);
                    }
                    else
                    {
                        // The existing row is reloaded with its child records so FillData and then
                        // FillMetaData update the full object before it is saved.
                        userData = await svc.GetWithChildren(ret.UserId, true);

                        userData.FillData(ret.Users.First(), ret.Token);
                        userData.FillMetaData(ret);

                        await svc.InsertOrUpdateUserData(userData, true);
                    }

                    if (user.Forms != null)
                    {
                        var forms = user.Forms;

                        await (await APPFormService.NewService()).UpdateUserForms(forms.Forms, ret.Users.First().UserId);
                        forms = null;
                    }

                    // Notification settings are cached under the "cached_notifSettings" key
                    // together with the user id.
                    SaveCachedListData(ret.Users[0].NotificationSettings,
                        "cached_notifSettings", ret.Users[0].UserId);

                    user = null;
                }
                svc = null;
                ret = null;
            }
            catch (Exception exc)
            {
                // Network and storage failures are logged but not rethrown, so callers cannot tell
                // a failed sync from a successful one.
                AccountHandler.LogError(exc);
            }
        }

        public static async Task<APPUser> InvalidateCachedUserData(LocalAuth auth)
        {
            APPUserService svc = await APPUserService.NewService();
            // This empty APPUser is what the caller gets if the lookup or the fallback throws,
            // because the catch below is empty.
            APPUser user = new APPUser();

            try
            {
                var userData = await svc.Get(x => x.UserId == auth.UserId);

                if (userData == null)
                {
                    // With no local row, the profile is downloaded first and the stored row is
                    // then read back with its children.
                    await DataHelper.DownloadMyUserProfile(auth);

                    userData = await svc.GetWithChildren(auth.UserId, true);
                    user = userData;
                }
                else
                {
                    var userRet = await svc.GetWithChildren(auth.UserId, true);
                    user = userRet;
                }
            }
            catch (Exception)
            {

            }

            return user;
        }

        public static async Task<Dictionary<string, List<APPService>>>
            InvalidateCachedCategoryData(LocalAuth auth)
        {
            Dictionary<string, List<APPService>> retDict = new Dictionary<string, List<APPService>>();

            APPServiceCategoryService svc = await APPServiceCategoryService
                .NewService();

            var firstData = await svc.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);

            if (firstData != null)
            {
                // ToDictionary throws on duplicate keys, so two categories both named "Hair" raise
                // an exception that is not caught here.
                retDict = firstData.ToDictionary(x => x.Name, v => v.Services);
            }

            return retDict;
        }


        public static async Task<List<APPService>>
            InvalidateCachedServicesData(LocalAuth auth)
        {
            List<APPService> returnData = new List<APPService>();

            APPServiceService svc = await APPServiceService
                .NewService();

            var firstData = await svc.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);

            // A null query result is replaced with an empty list, so callers never receive null
            // from this method.
            if (firstData != null)
            {
                returnData = firstData;
            }

            return returnData;
        }


        public static async Task<List<APPPackage>>
           InvalidateCachedPackageData(LocalAuth auth)
        {
            try
            {
                List<APPPackage> returnData = new List<APPPackage>();
                APPPackageService svc = await APPPackageService
                    .NewService();

                var firstData = await svc.GetAllWithChildren(x => x.CompanyId == auth.CompanyId);

                if (firstData != null)
                {
                    returnData = firstData;
                }
          

                return returnData;
            }
            catch (Exception exc)
            {
                AccountHandler.LogError(exc);
            }

            // This line is reached only after an exception, so callers get null on failure but an
            // empty list when the company simply has no packages.
            return null;
        }
    }
}
