/*
 * Reads company, user and service-category data from the local store through the APP* data
 * services, and fills that store from the web profile when a user is missing. GetCachedUserData
 * checks the local user table and, on a miss, calls DownloadMyUserProfile before reading the user
 * with children again. The address and download helpers log exceptions, the user lookup discards
 * them, and the services lookup lets them propagate.
 */
using TelleLio.Models.Models;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.Helpers {
    public static partial class DataHelper {

        /// <summary>
        /// Returns null when no company row matches or any call throws; the first Get only checks
        /// that the row exists before the read that loads children.
        /// </summary>
        public static async Task<APPAddress> GetMyCompanyAddress(long pCompanyId) {
            APPAddress ret = null;
            try {
                APPCompanyService svc = await APPCompanyService.NewService();
                var comp = await svc.Get(x => x.CompanyId == pCompanyId);
                if (comp != null) {
                    var vtemp = await svc.GetWithChildren(pCompanyId, true);
                    ret = vtemp.Address;
                }
            } catch (Exception ex) {
                AccountHandler.LogError(ex);
            }
            return ret;
        }

        public static async Task DownloadMyUserProfile(LocalAuth auth) {
            try {
                WebHandler web = new WebHandler();
                var ret = await web.GetMyProfile(auth);
                APPUserService svc = await APPUserService.NewService();
                //Need to update local profile data
                if (ret != null && ret.Success && ret.Users.Count == 1) {
                    BIUser u = ret.Users.First();
                    var user = await svc.Get(x => x.UserId == ret.UserId);
                    // A missing local user is inserted from the downloaded record; an existing one
                    // is loaded with children and then overwritten by FillData and FillMetaData
                    // before saving.
                    if (user == null) {
                        await svc.InsertOrUpdateUserData(new APPUser(u, ret.Token, ret.UserId), true);
                    } else {
                        var newuser = await svc.GetWithChildren(ret.UserId, true);
                        newuser.FillData(ret.Users.First(), ret.Token);
                        newuser.FillMetaData(ret);
                        await svc.InsertOrUpdateUserData(newuser, true);
                    }
                    // Forms are refreshed only when the profile carries a form holder.
                    if(u.Forms != null) {
                        BIFormHolder f = u.Forms;
                        APPFormService formSvc = await APPFormService.NewService();
                        await formSvc.UpdateUserForms(f.Forms, ret.Users.First().UserId);
                    }
                    //Update user notif settings
                    var cahcedList = ret.Users[0].NotificationSettings;
                    // The fixed cache name and the user's id are passed together.
                    SaveCachedListData(cahcedList, "cached_notifSettings", ret.Users[0].UserId);
                }
            } catch (Exception ex) {
                AccountHandler.LogError(ex);
            }
        }

        public static async Task<APPUser> GetCachedUserData(LocalAuth auth) {
            APPUser ret = null, user = null;
            APPUserService svc = await APPUserService.NewService();
            // Starts as an empty APPUser, so callers get an empty object rather than null when the
            // lookup throws before ret is reassigned.
            ret = new APPUser();
            try {
                user = await svc.Get(x => x.UserId == auth.UserId);
                if (user == null) {
                    // The reload below can still find nothing, because DownloadMyUserProfile logs
                    // failures instead of throwing.
                    await DataHelper.DownloadMyUserProfile(auth);
                    ret = await svc.GetWithChildren(auth.UserId, true);
                } else {
                    ret = await svc.GetWithChildren(auth.UserId, true);
                }
            } catch (Exception) {
            }
            return ret;
        }

        /// <summary>
        /// Cached List, Dictionary<categoryname, List<Service>>
        /// </summary>
        public static async Task<Dictionary<string, List<APPService>>> GetCachedServices(LocalAuth auth) {
            Dictionary<string, List<APPService>> ret = new Dictionary<string, List<APPService>>();
            APPServiceCategoryService svc = await APPServiceCategoryService.NewService();
            var cats = await svc.GetAllWithChildren(x => x.CompanyId == auth.CompanyId, true);
            if (cats != null) {
                List<APPServiceCategory> newcached = cats;
                // ToDictionary throws on duplicate category names, and nothing here catches that
                // exception, so two categories with the same name for one company make the call
                // fail.
                ret = newcached.ToDictionary(x => x.Name, v => v.Services);
            }
            return ret;
        }

    }
}
