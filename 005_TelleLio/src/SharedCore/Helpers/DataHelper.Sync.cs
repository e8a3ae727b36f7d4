using Android.Content;
using TelleLio.Models.Enums;
using TelleLio.Models.Helpers;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.DataServices.Syncing;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.Helpers
{  
    public static partial class DataHelper {

        /// <summary>
        /// Reads the list of months already downloaded for this user from the per-user cache key
        /// "cached_history_months". It never returns null: a missing cache or a read error gives an
        /// empty list, and errors are only logged.
        /// </summary>
        public static List<DateTime> GetTrackedMonthsDownloaded(LocalAuth pAuth)
        {
            List<DateTime> retValue = new List<DateTime>();
            try
            {                
                //get from local storage
                var forDays = DataHelper.GetCachedListData<DateTime>("cached_history_months", pAuth.UserId);
                if (forDays != null)
                {
                    retValue = forDays.Data;
                }
                else
                {
                    retValue = new List<DateTime>();
                }

            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return retValue;
        }

        /// <summary>
        /// Resets the tracked months by saving an empty list under the same per-user key that
        /// GetTrackedMonthsDownloaded reads, so the next read returns no months.
        /// </summary>
        public static void ClearTrackedkMonthDownloaded(LocalAuth pAuth)
        {
            try
            {
                //set local storage
                var tosave = new List<DateTime>();
                DataHelper.SaveCachedListData<DateTime>(tosave, "cached_history_months", pAuth.UserId);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        #region Generic Methods

        #region Photos
        public static async Task<List<BIPhoto>> DownloadLatestPhotos(LocalAuth pAuth, int screenpx)
        {
            List<BIPhoto> rvalue = new List<BIPhoto>();
            try
            {
                WebHandler tWeb = new WebHandler();
                // Arguments are post type, start page, status type and width, in the order
                // GetMorePosts uses. Type 1 is requested here with start page 0 and status 2.
                BIPostReturn postRet = await tWeb.GetPosts(pAuth, 1, 0, 2, screenpx);
                if (postRet != null && postRet.Success)
                {
                    List<BIPost> items = postRet.Posts;
                    List<BIPhoto> photoItems = new List<BIPhoto>();
                    foreach (BIPost item in items)
                    {
                        photoItems.Add(new BIPhoto(item));
                    }
                    rvalue = photoItems;

                    //need to save here as it is a cachedarea list
                    if (DataHelper.SaveCachedListData<BIPhoto>(photoItems, "latest_photos.txt", pAuth.UserId))
                    {
                        // The area's last local update is recorded only when the cache file was
                        // saved, so a failed save leaves the previous sync time in place.
                        SyncLastLocalUpdate(BIAppAreas.Photos, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return rvalue;
        }

        //use this when retrieving from local storage, don't call from webhandler
        public static List<BIPhoto> GetLatestPhotos(LocalAuth pAuth)
        {
            List<BIPhoto> rvalue = new List<BIPhoto>();

            var latestCached = GetCachedListData<BIPhoto>("latest_photos.txt", pAuth.UserId);

            if (latestCached != null && latestCached.Data != null)
            {
                rvalue = latestCached.Data;
            }

            return rvalue;
        }

       

        #endregion

        #region Videos
        public static async Task<List<BIVideo>> DownloadLatestVideos(LocalAuth pAuth, int screenpx)
        {
            List<BIVideo> rvalue = new List<BIVideo>();
            try
            {
                WebHandler tWeb = new WebHandler();
                BIPostReturn postRet = await tWeb.GetPosts(pAuth, 2, 0, 2, screenpx);
                if (postRet != null && postRet.Success)
                {
                    List<BIPost> items = postRet.Posts;
                    List<BIVideo> videoItems = new List<BIVideo>();
                    foreach (BIPost item in items)
                    {
                        videoItems.Add(new BIVideo(item));
                    }
                    rvalue = videoItems;

                    //need to save here as it is a cachedarea list
                    if (DataHelper.SaveCachedListData<BIVideo>(videoItems, "latest_videos.txt", pAuth.UserId))
                    {
                        SyncLastLocalUpdate(BIAppAreas.Videos, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return rvalue;
        }

        //use this when retrieving from local storage, don't call from webhandler
        public static List<BIVideo> GetLatestVideos(LocalAuth pAuth)
        {
            List<BIVideo> rvalue = new List<BIVideo>();

            var latestCached = GetCachedListData<BIVideo>("latest_videos.txt", pAuth.UserId);

            if (latestCached != null && latestCached.Data != null)
            {
                rvalue = latestCached.Data;
            }
            return rvalue;
        }
        #endregion

        #region Blogs        
        public static async Task<List<BIBlog>> DownloadLatestBlogs(LocalAuth pAuth, int screenPx)
        {
            List<BIBlog> rvalue = new List<BIBlog>();
            try
            {
                WebHandler tWeb = new WebHandler();
                BIPostReturn postRet = await tWeb.GetPosts(pAuth, 3, 0, 2, screenPx);
                if (postRet != null && postRet.Success)
                {
                    List<BIPost> items = postRet.Posts;
                    List<BIBlog> blogItems = new List<BIBlog>();
                    foreach (BIPost item in items)
                    {
                        blogItems.Add(new BIBlog(item));
                    }
                    rvalue = blogItems;

                    //need to save here as it is a cachedarea list
                    if (DataHelper.SaveCachedListData<BIBlog>(blogItems, "latest_blogs.txt", pAuth.UserId))
                    {
                        SyncLastLocalUpdate(BIAppAreas.Blogs, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return rvalue;
        }

        //use this when retrieving from local storage, don't call from webhandler
        public static List<BIBlog> GetLatestBlogs(LocalAuth pAuth)
        {
            List<BIBlog> rvalue = new List<BIBlog>();
            var latestCached = GetCachedListData<BIBlog>("latest_blogs.txt", pAuth.UserId);

            if (latestCached != null && latestCached.Data != null)
            {
                rvalue = latestCached.Data;
            }
            return rvalue;
        }  
        #endregion

        #region Promotions
        public static async Task<List<BIPromo>> DownloadLatestPromos(LocalAuth pAuth, int screenpx)
        {
            List<BIPromo> rvalue = new List<BIPromo>();
            try
            {
                WebHandler tWeb = new WebHandler();
                int maxposts = 2;

                // By position, maxposts is passed in the status-type slot of GetPosts.
                BIPostReturn postRet = await tWeb.GetPosts(pAuth, 4, 0, maxposts, screenpx);
                if (postRet != null && postRet.Success)
                {
                    List<BIPost> items = postRet.Posts;
                    List<BIPromo> promoItems = new List<BIPromo>();
                    foreach (BIPost item in items)
                    {
                        promoItems.Add(new BIPromo(item));
                    }                    
                    rvalue = promoItems;

                    //need to save here as it is a cachedarea list
                    if (DataHelper.SaveCachedListData<BIPromo>(promoItems, "latest_promos.txt", pAuth.UserId))
                    {
                        SyncLastLocalUpdate(BIAppAreas.Promos, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            return rvalue;
        }

        //use this when retrieving from local storage, don't call from webhandler
        public static List<BIPromo> GetLatestPromos(LocalAuth pAuth)
        {
            List<BIPromo> rvalue = new List<BIPromo>();
            var latestCached = GetCachedListData<BIPromo>("latest_promos.txt", pAuth.UserId);

            if (latestCached != null && latestCached.Data != null)
            {
                rvalue = latestCached.Data;
            }
            return rvalue;
        }
        #endregion

        #endregion

        #region Company
        public static async Task<APPCompany> DownloadCompanyData(LocalAuth auth)
        {
            APPCompany rvalue = null;

            try
            {
                WebHandler tWeb = new WebHandler();
                BICompanyReturn compRet = await tWeb.GetCompanyProfile(auth);
                // The reply must be successful and carry a company before it is saved.
                if (compRet != null && compRet.Success && compRet.Company != null)
                {
                    BICompany company = compRet.Company;
                    //save to local
                    APPCompanyService svc = await APPCompanyService.NewService();
                    await svc.UpdateCompany(compRet);
                    var locsvc = await APPCompanyLocationService.NewService();
                    // Locations are stored under auth.CompanyId, not an id taken from the reply.
                    await locsvc.UpdateCompanyLocations(company.Locations, auth.CompanyId);
                    //return from local
                    rvalue = new APPCompany(compRet);

                    //set the current company Currency symbol.
                    StringFormatHelper.mCompanyCurrencySymbol = rvalue.CurrencySymbol;
                }                
            }
            catch (Exception ex)
            {
                // Any failure returns null, which GetCompany takes as the signal to fall back to
                // local data.
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        public static async Task<APPCompany> GetCompany(LocalAuth auth)
        {  
            var body = await DownloadCompanyData(auth);

            // A null download result, whether offline or on error, falls back to the SQLite copy.
            // That copy is null too when the company was never saved.
            if (body == null)
            {
                //if the call to download did not succeed, then get from the local storage.
                return await GetLocalCompanyData(auth);
            }
            else
            {
                return body;
            }          
        }

        /// <summary>
        /// Returns local company data based on the local auth provided.  Used in conjunction
        /// with call to GetCompanyData that is more of a backup.
        /// </summary>
        /// <param name="auth"></param>
        /// <returns></returns>
        public static async Task<APPCompany> GetLocalCompanyData(LocalAuth auth)
        {
            APPCompany rvalue = null;
            APPCompanyService svc = await APPCompanyService.NewService();
            // The lookup is by auth.CompanyId, so the result depends on an earlier successful
            // DownloadCompanyData for that company.
            var lRow = await svc.GetWithChildren(auth.CompanyId);
            if (lRow != null)
            {
                rvalue = lRow;
            }            
            return rvalue;
        }

        /// <summary>
        /// Returns a list of the locations found in the company, for the company specified in the auth param
        /// </summary>
        /// <param name="auth"></param>
        /// <returns></returns>
        public static async Task<List<APPCompanyLocation>> GetCompanyLocations(LocalAuth auth)
        {
            APPCompanyLocationService svc = await APPCompanyLocationService.NewService();
            var comLoc = await svc.ItemsForCompany(auth.CompanyId);
            if (comLoc != null && comLoc.Locations != null && comLoc.Locations.Count > 0)
            {
                // OrderByDescending on a bool puts true before false, so the primary branch comes
                // first and the rest are sorted by name. For example, branches B, A(primary), C
                // come out as A, B, C.
                var locs = comLoc.Locations.OrderByDescending(o => o.IsPrimaryBranch == true).ThenBy(t => t.LocationName).ToList();
                return locs;
            }
            // Returns an empty list rather than null when the company has no cached locations.
            return new List<APPCompanyLocation>();
        }

        public static async Task<APPAddress> GetCompanyLocationAddress(long pLocationId)
        {
            APPAddress rvalue = null;
            APPCompanyLocationService svc = await APPCompanyLocationService.NewService();
            var companyLoc = await svc.GetWithChildren(pLocationId);
            if (companyLoc != null)
            {
                rvalue = companyLoc.Address;
            }
            return rvalue;
        }

#if SHAREDCORE_REPEAT // the merged build takes the fuller copy in DataHelper.Company.cs / DataHelper.LocalCache.cs
        public static async Task<APPAddress> GetCompanyAddress(long pCompanyId)
        {
            APPAddress rvalue = null;
            APPCompanyService svc = await APPCompanyService.NewService();
            var companyData = await svc.GetWithChildren(pCompanyId);
            if (companyData != null)
            {
                rvalue = companyData.Address;
            }
            return rvalue;
        }
#endif
        #endregion

        #region Countries
        public static async Task<BICountryReturn> GetCountries()
        {
            BICountryReturn rvalue = new BICountryReturn();
            try
            {
                //pull from local storage if it is there
                string cstr = GetSerializedFromFile("countries.txt");
                // GetSerializedFromFile returns an empty string, never null, when the file is
                // missing or unreadable, so this check covers both "no file" and "read failed".
                if (!String.IsNullOrEmpty(cstr))
                {
                    BICountryReturn cached = JsonConvert.DeserializeObject<BICountryReturn>(cstr);
                    if (cached != null)
                    {
                        rvalue = cached;
                        //if local is 0, download for new or if it got corrupt
                        if (rvalue.Countries.Count < 1)
                        {
                            rvalue = await downloadCountries();
                        }

                    }
                    else
                    {
                        //if err in json, download new
                        rvalue = await downloadCountries();
                    }
                }
                else
                {
                    //file doesn't exist, download 
                    rvalue = await downloadCountries();
                }
            }
            catch (Exception clstex)
            {
                AccountHandler.LogError(clstex);
            }
            return rvalue;
        }

        /// <summary>
        /// Failures are swallowed, so the result may be an unsuccessful or empty reply that the
        /// caller returns as is.
        /// </summary>
        private static async Task<BICountryReturn> downloadCountries()
        {
            BICountryReturn rvalue = new BICountryReturn();
            try
            {
                WebHandler tWeb = new WebHandler();
                rvalue = await tWeb.GetCountries();
                if (rvalue != null && rvalue.Success == true)
                {
                    string tmpJson = JsonConvert.SerializeObject(rvalue);
                    // The cache is written only after a successful download, so a failed call
                    // never overwrites a good local copy.
                    SaveSerializedToFile("countries.txt", tmpJson);
                }

            }
            catch (Exception)
            {
            }
            return rvalue;
        }
        #endregion

        #region Genders
        public static async Task<List<BIGender>> GetGenders(LocalAuth pAuth)
        {
            List<BIGender> rvalue = new List<BIGender>();
            try
            {
                //pull from local storage if it is there
                BIGenderReturn localReturn = new BIGenderReturn();
                string cstr = GetSerializedFromFile("lannenix_genders.txt");
                if (!String.IsNullOrEmpty(cstr))
                {
                    BIGenderReturn cached = JsonConvert.DeserializeObject<BIGenderReturn>(cstr);
                    if (cached != null)
                    {
                        localReturn = cached;
                        if (localReturn.Genders.Count > 0)
                        {
                            rvalue = localReturn.Genders;
                        }                                                
                    }
                }

                //if local return is 0, get from server
                //regardless, attempt to download so that it is updated for the next load
                if (rvalue.Count == 0)
                {
                    // This runs only when the file was missing, did not parse, or held no genders.
                    // Here the caller waits for the server, and on failure gets an empty list.
                    BIGenderReturn weblocalReturn = await downloadGenders(pAuth);
                    localReturn = weblocalReturn;
                    if (localReturn.Success)
                    {
                        rvalue = localReturn.Genders;
                    }                    
                }
                else
                {
                    // This call is not awaited. The cached genders are returned at once while the
                    // download goes on in the background and rewrites the file for the next load.
                    // Any error it raises is not seen by the catch below.
                    downloadGenders(pAuth);
                }

            }
            catch (Exception clstex)
            {
                AccountHandler.LogError(clstex);
            }
            return rvalue;
        }

        private static async Task<BIGenderReturn> downloadGenders(LocalAuth pAuth)
        {
            BIGenderReturn rvalue = new BIGenderReturn();
            try
            {
                WebHandler tWeb = new WebHandler();
                rvalue = await tWeb.GetAllGenders(pAuth);
                if (rvalue != null && rvalue.Success == true)
                {
                    string tmpJson = JsonConvert.SerializeObject(rvalue);
                    SaveSerializedToFile("lannenix_genders.txt", tmpJson);
                }

            }
            catch (Exception)
            {
            }
            return rvalue;
        }

        public static async Task<List<BIGender>> GetStaffGenders(LocalAuth pAuth)
        {
            List<BIGender> rvalue = new List<BIGender>();
            try
            {
                //pull from local storage if it is there
                BIGenderReturn localReturn = new BIGenderReturn();
                string cstr = GetSerializedFromFile("lannenix_staff_genders.txt");
                if (!String.IsNullOrEmpty(cstr))
                {
                    BIGenderReturn cached = JsonConvert.DeserializeObject<BIGenderReturn>(cstr);
                    if (cached != null)
                    {
                        localReturn = cached;
                        if (localReturn.Genders.Count > 0)
                        {
                            rvalue = localReturn.Genders;
                        }                                                
                    }
                }

                //regardless, attempt to download so that it is updated for the next load
                BIGenderReturn weblocalReturn = await downloadStaffGenders(pAuth);
                localReturn = weblocalReturn;

                if (localReturn.Success)
                {
                    rvalue = localReturn.Genders;
                }

            }
            catch (Exception clstex)
            {
                AccountHandler.LogError(clstex);
            }
            return rvalue;
        }

        private static async Task<BIGenderReturn> downloadStaffGenders(LocalAuth pAuth)
        {
            BIGenderReturn rvalue = new BIGenderReturn();
            try
            {
                WebHandler tWeb = new WebHandler();
                rvalue = await tWeb.GetGenders(pAuth);
                if (rvalue != null && rvalue.Success == true)
                {
                    string tmpJson = JsonConvert.SerializeObject(rvalue);
                    SaveSerializedToFile("lannenix_staff_genders.txt", tmpJson);
                }

            }
            catch (Exception)
            {
            }
            return rvalue;
        }
        #endregion

        #region User Profile

        #region Downloads
#if SHAREDCORE_REPEAT // the merged build takes the fuller copy in DataHelper.Company.cs / DataHelper.LocalCache.cs
        public static async Task DownloadMyUserProfile(LocalAuth auth)
        {
            try
            {
                WebHandler tWeb = new WebHandler();

                // The reply wraps the user; a missing wrapper or missing user leaves local storage
                // and the current user untouched.
                BICompanyJoinBodyReturn userAndProfile = await tWeb.MyUserAndProfile(auth);
                BIUserReturn body = (userAndProfile != null ? userAndProfile.UserReturn : null);

                if (body != null)
                {
                    var lUser = new APPUser(body);

                    //save to local
                    APPUserService svc = await APPUserService.NewService();
                    await svc.InsertOrReplaceWithChildren(lUser);

                    //also save to currentuser variable, so it will get picked up by Login screen
                    AccountHandler.HandleCurrentUserUpdate(lUser);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }
#endif

        #endregion

        /// <summary>
        /// Returns local user data based on the local auth provided.  Used in conjunction
        /// with call to DownloadMyUserProfile that is more of a backup, due to time sensitivities.
        /// </summary>
        /// <param name="auth"></param>
        /// <returns></returns>
        public static async Task<APPUser> GetLocalUserData(LocalAuth auth)
        {
            APPUser rvalue = null;            
            APPUserService svc = await APPUserService.NewService();
            var lRow = await svc.GetWithChildren(auth.UserId);
            if (lRow != null)
            {
                rvalue = lRow;
            }            
            return rvalue;
        }
        #endregion

        #region Updating Local User Meta Data

        /// <summary>
        /// Updates the local user sqlite cached meta data with the server received UserId and
        /// the three dateActivities for uncached photos, videos, and appointments
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pRet"></param>
        /// <returns></returns>
        public static async Task UpdateUserMetaData<T>(GenericSvcReturn<T> pRet)
        {
            try
            {
                //get user from local storage
                APPUserService svc = await APPUserService.NewService();
                APPUser existingUser = await svc.GetWithChildren(pRet.UserId, true);
                if (existingUser != null)
                {
                    //update its meta data
                    existingUser.FillMetaData<T>(pRet);

                    //first swiping left on of an appointment.  this was causing a crash because the database was locked.
                    //this is a patch to wrap in a try/catch, but there are other database locking crashes that occurred.
                    try
                    {
                        //save updated user to local storage
                        APPUserService usvc = await APPUserService.NewService();
                        await usvc.InsertOrReplaceWithChildren(existingUser);

                        //check current singleton
                        AccountHandler.HandleCurrentUserUpdate(existingUser);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.StackTrace);
                    }
                }
            }
            catch (Exception exp)
            {
                AccountHandler.LogError(exp);
            }
        }
        #endregion

        #region Syncing and Downloads

        #region Syncing

        #region Check Sync
        /// <summary>
        /// Always reports not synced.
        /// </summary>
        public static async Task<bool> CheckIfDataSynched(LocalAuth auth)
        {
            return false;
        }
        #endregion

        #region Sync
        public static async Task SyncLocalData(LocalAuth auth, bool forceSyncAll)
        {
            try
            {
                // When offline, nothing is downloaded and no error is raised; callers keep using
                // cached data.
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Company and profile are fetched only on a forced sync. The role-specific
                    // download runs on every connected sync.
                    if (forceSyncAll)
                    {
                        await DataHelper.DownloadCompanyData(auth);
                        await DataHelper.DownloadMyUserProfile(auth);
                    }
                    // Customer users get payment methods; every other role gets loyalty tiers.
                    if (auth.RoleId == Roles.CustomerUser)
                    {
                        await DataHelper.DownloadCustomerPaymentMethods(auth);
                    }
                    else
                    {
                        await DataHelper.DownloadLoyaltyTiers(auth);
                    }
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }
        #endregion

        #endregion

        #region Get from Filesystem
        public static string GetSerializedFromFile(string filename)
        {
            // The empty string is the "nothing cached" result that callers test with
            // IsNullOrEmpty. The file lives in the app's LocalApplicationData folder and is not
            // keyed by user.
            string jsonString = "";
            try
            {
                var path = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string chkfilename = System.IO.Path.Combine(path, filename);
                //read from local storage as string
                jsonString = File.ReadAllText(chkfilename);
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.Message);
            }
            return jsonString;
        }
        #endregion

        #endregion

        #region Posts & Resources

        #region Posts
        /// <summary>
        /// get the next few posts from server paginated list, for the type passed.  
        /// types are 1=image 2=video 3=Blog 4=Offer
        /// This also sets the companyId and userId
        /// </summary>
        /// <param name="auth"></param>
        /// <param name="postType"></param>
        /// <param name="startPage"></param>
        /// <param name="resourceWidth"></param>
        /// <param name="statusType"></param>
        /// <returns></returns>
        public static async Task<List<BIPost>> GetMorePosts(LocalAuth auth, int postType, int startPage, int resourceWidth, int statusType)
        {
            List<BIPost> items = new List<BIPost>();

            //get per the types and current client width in pixels
            WebHandler tWeb = new WebHandler();
            // A width of 0 means "use the device width". DeviceWidth must then parse as an
            // integer; otherwise int.Parse throws, and since this method has no catch, the
            // exception reaches the caller.
            if (resourceWidth == 0)
                resourceWidth = int.Parse(auth.DeviceWidth);
            BIPostReturn postRet = await tWeb.GetPosts(auth, postType, startPage, statusType, resourceWidth);
            if (postRet == null)
            {
                return items;
            }
            if (postRet.Success)
            {                
                items = postRet.Posts;
            }
            return items;
        }
        #endregion

        #region Resources
        public static async Task<List<BIPostResource>> GetPostResources(LocalAuth auth, long pPostId, int pResourceWidth)
        {
            WebHandler tWeb = new WebHandler();
            BIResourceReturn resRet = await tWeb.GetPostResources(auth, pPostId, pResourceWidth);

            if (resRet != null && resRet.Success)
            {
                //transform to BIPostResource with actual pixels, etc
                var rval = BIPostResource.TranslateFromBIResource(resRet.Resources);

                return rval;
            }

            return new List<BIPostResource>();
        }

        public static async Task<byte[]> GetResourceThumbnailByteArr(LocalAuth auth, long pResourceId, long pResourceType)
        {
            byte[] data = null;
            try
            {
                WebHandler tWeb = new WebHandler();
                //passsing 0 as postId returns the single
                BIResourceReturn resRet = await tWeb.DownloadThumbnail(auth, pResourceType, pResourceId, 0);

                // Only the first resource is used. Null is returned when there is none, when its
                // data is empty, or on any error, including bad base64.
                if (resRet != null && resRet.Success && resRet.Resources.Count > 0)
                {
                    BIResource tmpRecord = resRet.Resources[0];
                    if (!String.IsNullOrEmpty(resRet.Resources[0].FileDataB64))
                    {
                        //decode
                        data = Convert.FromBase64String(resRet.Resources[0].FileDataB64);
                    }
                }
            }
            catch (Exception)
            {

            }
            return data;
        }
        #endregion

        #endregion

        #region Appointments & Schedule Items

        public static async Task<List<APPScheduleListItem>> GetAllAppointmentsAndReminders(LocalAuth auth)
        {
            List<APPScheduleListItem> items = null;

            WebHandler tweb = new WebHandler();
            BIAppointmentReturn appRet = await tweb.GetAppointments(auth);
            if (appRet != null)
            {
                if (appRet.Success)
                {
                    // The list is created only on success. Each source collection may be null and
                    // is then skipped.
                    items = new List<APPScheduleListItem>();
                    if (appRet.Appointments != null)
                    {
                        foreach (BIAppointment appt in appRet.Appointments)
                        {
                            items.Add(new APPScheduleListItem(appt, ScheduleItemType.Appointment));
                        }
                    }

                    if (appRet.PendingAppointments != null)
                    {
                        foreach (BIAppointment appt in appRet.PendingAppointments)
                        {
                            items.Add(new APPScheduleListItem(appt, ScheduleItemType.Appointment));
                        }
                    }

                    if (appRet.Reminders != null)
                    {
                        foreach (BIAppointment rem in appRet.Reminders)
                        {
                            items.Add(new APPScheduleListItem(rem, ScheduleItemType.Reminder));
                        }
                    }

                    if (appRet.InAppConsultations != null)
                    {
                        foreach (var consult in appRet.InAppConsultations)
                        {
                            items.Add(new APPScheduleListItem(consult));
                        }
                    }

                    if (appRet.ClassWaitingList != null)
                    {
                        foreach (var waitlist in appRet.ClassWaitingList)
                        {
                            items.Add(new APPScheduleListItem(waitlist));
                        }
                    }

                    if (appRet.CompleteAppointments != null)
                    {
                        foreach (BIAppointment appt in appRet.CompleteAppointments)
                        {
                            items.Add(new APPScheduleListItem(appt, ScheduleItemType.Appointment));
                        }
                    }

                }
                else
                {
                    Console.WriteLine("Error");
                }
            }
            else
            {
                Console.WriteLine("Error");
            }

            if (items != null)
            {
                // Sorted by AppointmentDate, so appointments, pending, reminders, consultations,
                // waiting-list and completed items come out mixed in date order rather than
                // grouped by source.
                return items.OrderBy(x => x.AppointmentDate).ToList();
            }

            // Null means the server call failed or reported no success. An empty list means it
            // succeeded with nothing scheduled, so callers can tell the two apart.
            return null;
        }


        #endregion

        #region Services, Packages, Products & Categories

        #region Downloads
        public static async Task<Dictionary<string, List<APPService>>> DownloadServices(LocalAuth auth)
        {
            Dictionary<string, List<APPService>> items = new Dictionary<string, List<APPService>>();

            WebHandler tWeb = new WebHandler();
            BIServiceReturn servret = await tWeb.GetServices(auth);
            if (servret != null && servret.Success)
            {
                var servicelist = servret.Services;
                var catlist = servret.Categories;

                APPServiceService ssvc = await APPServiceService.NewService();
                APPServiceCategoryService csvc = await APPServiceCategoryService.NewService();

                // Categories are stored before services. Both are replaced for auth.CompanyId, and
                // the sync time is recorded only after both updates finish.
                await csvc.UpdateCompanyCategories(catlist, auth.CompanyId);

                await ssvc.UpdateCompanyServices(servicelist, auth.CompanyId);
                SyncLastLocalUpdate(BIAppAreas.Services, auth);
            }

            // The result always comes from local storage. When the download fails, the caller
            // still gets the previously cached services instead of an empty set.
            return await GetCategorizedServices(auth);
        }

        /// <summary>
        /// This grabs, but also returns the info for debugging or other use should it be necessary.
        /// </summary>
        /// <param name="auth"></param>
        /// <returns></returns>
        public static async Task<BIServiceReturn> GetAndCacheServices(LocalAuth auth)
        {
            WebHandler tWeb = new WebHandler();
            BIServiceReturn servret = await tWeb.GetServices(auth);
            if (servret != null && servret.Success)
            {
                var servicelist = servret.Services;
                var catlist = servret.Categories;

                APPServiceService ssvc = await APPServiceService.NewService();
                APPServiceCategoryService csvc = await APPServiceCategoryService.NewService();

                await csvc.UpdateCompanyCategories(catlist, auth.CompanyId);

                await ssvc.UpdateCompanyServices(servicelist, auth.CompanyId);
                SyncLastLocalUpdate(BIAppAreas.Services, auth);  
            }

            // Returns the raw server reply, which may be null or unsuccessful; in that case
            // nothing was cached and the sync time is unchanged.
            return servret;
        }
        #endregion
                

        #endregion
    }

}
