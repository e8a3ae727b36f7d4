/*
 * Moves app data between the web API and local storage, and reads it back for screens. WebHandler
 * does the fetching, and each result lands in one of three places: per-user cached lists keyed by
 * a file name, the APP*Service stores, or JSON files in LocalApplicationData. The Download methods
 * fetch, translate and store the data, and where they do so they mark the app area with
 * SyncLastLocalUpdate. The matching Get methods only read local copies, so they return empty or
 * null until a download has run. Loading a company also sets
 * StringFormatHelper.mCompanyCurrencySymbol, which string formatting shares.
 */
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.WebServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.Helpers
{
    public static partial class DataHelper
    {
        #region Booking History

        /// <summary>
        /// Reads the months recorded for this user under the "cached_history_months" key. If no
        /// cache entry exists it returns an empty list. Any exception is logged and also leaves the
        /// empty list.
        /// </summary>
        public static List<DateTime> GetTrackedMonthsDownloaded(LocalAuth pAuth)
        {
            List<DateTime> rvalue = new List<DateTime>();
            try
            {
                CachedListData<DateTime> ret = GetCachedListData<DateTime>("cached_history_months", pAuth.UserId);
                rvalue = ret != null ? ret.Data : new List<DateTime>();
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return rvalue;
        }

        /// <summary>
        /// Clears the tracking by saving an empty list under the same key and user rather than
        /// deleting the entry. Afterwards, GetTrackedMonthsDownloaded finds an entry with no
        /// months.
        /// </summary>
        public static void ClearTrackedkMonthDownloaded(LocalAuth pAuth)
        {
            try
            {
                SaveCachedListData<DateTime>(new List<DateTime>(), "cached_history_months", pAuth.UserId);
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }

        #endregion

        #region Latest Photos

        /// <summary>
        /// Fetches the newest photo posts, wraps each in a BIPhoto and caches the list per user in
        /// "latest_photos.txt", which GetLatestPhotos reads back.
        /// </summary>
        public static async Task<List<BIPhoto>> DownloadLatestPhotos(LocalAuth pAuth, int screenpx)
        {
            List<BIPhoto> rvalue = new List<BIPhoto>();

            try
            {
                WebHandler whnd = new WebHandler();
                // Arguments follow the order GetMorePosts uses for GetPosts: start page 0, status
                // type 2, and screenpx as the resource width.
                BIPostReturn ret = await whnd.GetPosts(pAuth, (long)BIPostType.Photo, 0, 2, screenpx);
                if (ret != null && ret.Success)
                {
                    var items = ret.Posts;
                    List<BIPhoto> translateditems = new List<BIPhoto>();
                    foreach (BIPost post in items)
                    {
                        translateditems.Add(new BIPhoto(post));
                    }
                    // The translated list is assigned before saving, so the caller still receives
                    // the fresh posts if the cache write fails or throws.
                    rvalue = translateditems;
                    // The Photos area is marked as updated only when the save reports success, so
                    // the last-update mark is not advanced for posts that were not stored.
                    if (SaveCachedListData<BIPhoto>(translateditems, "latest_photos.txt", pAuth.UserId))
                    {
                        DataHelper.SyncLastLocalUpdate(BIAppAreas.Photos, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only printed, not logged. The caller gets an empty list if the
                // fetch failed, or the translated list if the failure came during saving.
                Console.WriteLine(ex.StackTrace);
            }

            return rvalue;
        }

        /// <summary>
        /// Reads only the cache, with no network call. It returns an empty list when nothing is
        /// cached or the cached data is null, so a photo screen shows nothing until
        /// DownloadLatestPhotos has succeeded once.
        /// </summary>
        public static List<BIPhoto> GetLatestPhotos(LocalAuth pAuth)
        {
            List<BIPhoto> rvalue = new List<BIPhoto>();
            var ret = GetCachedListData<BIPhoto>("latest_photos.txt", pAuth.UserId);
            if (ret != null && ret.Data != null)
            {
                rvalue = ret.Data;
            }
            return rvalue;
        }

        #endregion

        #region Latest Videos

        /// <summary>
        /// Same flow as DownloadLatestPhotos, but with the Video post type, BIVideo wrappers, the
        /// "latest_videos.txt" cache and the Videos area.
        /// </summary>
        public static async Task<List<BIVideo>> DownloadLatestVideos(LocalAuth pAuth, int screenpx)
        {
            List<BIVideo> rvalue = new List<BIVideo>();

            try
            {
                WebHandler whnd = new WebHandler();
                BIPostReturn ret = await whnd.GetPosts(pAuth, (long)BIPostType.Video, 0, 2, screenpx);
                if (ret != null && ret.Success)
                {
                    var items = ret.Posts;
                    List<BIVideo> translateditems = new List<BIVideo>();
                    foreach (BIPost post in items)
                    {
                        translateditems.Add(new BIVideo(post));
                    }
                    rvalue = translateditems;
                    // Only a successful save advances the Videos last-update mark. The returned
                    // list does not depend on the save.
                    if (SaveCachedListData<BIVideo>(translateditems, "latest_videos.txt", pAuth.UserId))
                    {
                        DataHelper.SyncLastLocalUpdate(BIAppAreas.Videos, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return rvalue;
        }

        /// <summary>
        /// Reads only the video cache and returns an empty list when nothing has been stored for
        /// this user.
        /// </summary>
        public static List<BIVideo> GetLatestVideos(LocalAuth pAuth)
        {
            List<BIVideo> rvalue = new List<BIVideo>();
            var ret = GetCachedListData<BIVideo>("latest_videos.txt", pAuth.UserId);
            if (ret != null && ret.Data != null)
            {
                rvalue = ret.Data;
            }
            return rvalue;
        }

        #endregion

        #region Latest Blogs

        /// <summary>
        /// Same flow as DownloadLatestPhotos, but with the Blog post type, BIBlog wrappers, the
        /// "latest_blogs.txt" cache and the Blogs area.
        /// </summary>
        public static async Task<List<BIBlog>> DownloadLatestBlogs(LocalAuth pAuth, int screenPx)
        {
            List<BIBlog> rvalue = new List<BIBlog>();

            try
            {
                WebHandler whnd = new WebHandler();
                BIPostReturn ret = await whnd.GetPosts(pAuth, (long)BIPostType.Blog, 0, 2, screenPx);
                if (ret != null && ret.Success)
                {
                    var items = ret.Posts;
                    List<BIBlog> translateditems = new List<BIBlog>();
                    foreach (BIPost post in items)
                    {
                        translateditems.Add(new BIBlog(post));
                    }
                    rvalue = translateditems;
                    // Only a successful save advances the Blogs last-update mark. The returned
                    // list does not depend on the save.
                    if (SaveCachedListData<BIBlog>(translateditems, "latest_blogs.txt", pAuth.UserId))
                    {
                        DataHelper.SyncLastLocalUpdate(BIAppAreas.Blogs, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return rvalue;
        }

        /// <summary>
        /// Reads only the blog cache and returns an empty list when nothing has been stored for
        /// this user.
        /// </summary>
        public static List<BIBlog> GetLatestBlogs(LocalAuth pAuth)
        {
            List<BIBlog> rvalue = new List<BIBlog>();
            var ret = GetCachedListData<BIBlog>("latest_blogs.txt", pAuth.UserId);
            if (ret != null && ret.Data != null)
            {
                rvalue = ret.Data;
            }
            return rvalue;
        }

        #endregion

        #region Latest Promos

        /// <summary>
        /// Same flow as DownloadLatestPhotos, but with the Promo post type, BIPromo wrappers, the
        /// "latest_promos.txt" cache and the Promos area.
        /// </summary>
        public static async Task<List<BIPromo>> DownloadLatestPromos(LocalAuth pAuth, int screenpx)
        {
            List<BIPromo> rvalue = new List<BIPromo>();

            try
            {
                WebHandler whnd = new WebHandler();
                BIPostReturn ret = await whnd.GetPosts(pAuth, (long)BIPostType.Promo, 0, 2, screenpx);
                if (ret != null && ret.Success)
                {
                    var items = ret.Posts;
                    List<BIPromo> translateditems = new List<BIPromo>();
                    foreach (BIPost post in items)
                    {
                        translateditems.Add(new BIPromo(post));
                    }
                    rvalue = translateditems;
                    // Only a successful save advances the Promos last-update mark. The returned
                    // list does not depend on the save.
                    if (SaveCachedListData<BIPromo>(translateditems, "latest_promos.txt", pAuth.UserId))
                    {
                        DataHelper.SyncLastLocalUpdate(BIAppAreas.Promos, pAuth);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return rvalue;
        }

        /// <summary>
        /// Reads only the promo cache and returns an empty list when nothing has been stored for
        /// this user.
        /// </summary>
        public static List<BIPromo> GetLatestPromos(LocalAuth pAuth)
        {
            List<BIPromo> rvalue = new List<BIPromo>();
            var ret = GetCachedListData<BIPromo>("latest_promos.txt", pAuth.UserId);
            if (ret != null && ret.Data != null)
            {
                rvalue = ret.Data;
            }
            return rvalue;
        }

        #endregion

        #region Company Data
        /// <summary>
        /// Downloads the company profile and writes it to two stores: the company record through
        /// APPCompanyService, then its locations through APPCompanyLocationService. It returns an
        /// APPCompany built from the response, or null if the fetch returned null or any step
        /// threw.
        /// </summary>
        public static async Task<APPCompany> DownloadCompanyData(LocalAuth auth)
        {
            APPCompany rvalue = null;
            try
            {
                WebHandler whnd = new WebHandler();
                BICompanyReturn compRet = await whnd.GetCompanyProfile(auth);
                // Only a null response is rejected here; the response's Success flag is not read
                // before storing.
                if (compRet != null)
                {
                    BICompany comp = compRet.Company;
                    APPCompanyService csvc = await APPCompanyService.NewService();
                    // The company is written before its locations. If the location update throws,
                    // the company row is already replaced, yet the method logs the error and
                    // returns null.
                    await csvc.UpdateCompany(compRet);
                    APPCompanyLocationService lsvc = await APPCompanyLocationService.NewService();
                    // Locations are filed under auth.CompanyId, the active company, not under an
                    // id taken from the response.
                    await lsvc.UpdateCompanyLocations(comp.Locations, auth.CompanyId);
                    // The result is built from the web response, not re-read from the store, so it
                    // reflects exactly what was downloaded.
                    rvalue = new APPCompany(compRet);
                    // Sets the shared currency symbol so later formatting uses this company's
                    // symbol. GetLocalCompanyData does the same when it reads from the store.
                    StringFormatHelper.mCompanyCurrencySymbol = rvalue.CurrencySymbol;
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
            return rvalue;
        }

        /// <summary>
        /// Prefers the stored company and downloads only when none is stored. On first launch the
        /// store is empty, so the profile is fetched and saved; later calls read the stored copy
        /// until something else refreshes it.
        /// </summary>
        public static async Task<APPCompany> GetCompany(LocalAuth auth)
        {
            APPCompany rvalue = null;

            rvalue = await DataHelper.GetLocalCompanyData(auth);
            if (rvalue == null)
            {
                rvalue = await DataHelper.DownloadCompanyData(auth);
                return rvalue;
            }

            return rvalue;
        }

        /// <summary>
        /// Has no try/catch, so store errors reach the caller. This differs from
        /// DownloadCompanyData, which logs them and returns null.
        /// </summary>
        public static async Task<APPCompany> GetLocalCompanyData(LocalAuth auth)
        {
            APPCompany rvalue = null;
            // Make sure we pass in the active company id.
            APPCompanyService csvc = await APPCompanyService.NewService();
            rvalue = await csvc.Get(auth.CompanyId);
            // The currency symbol changes only when a company was found, so a miss keeps whatever
            // symbol was set before.
            if (rvalue != null)
                StringFormatHelper.mCompanyCurrencySymbol = rvalue.CurrencySymbol;

            return rvalue;
        }

        /// <summary>
        /// Store read only: returns the locations saved for the active company by
        /// DownloadCompanyData.
        /// </summary>
        public static async Task<List<APPCompanyLocation>> GetCompanyLocations(LocalAuth auth)
        {
            List<APPCompanyLocation> rvalue = new List<APPCompanyLocation>();
            APPCompanyLocationService lsvc = await APPCompanyLocationService.NewService();
            rvalue = await lsvc.GetByCompanyId(auth.CompanyId);
            return rvalue;
        }

        /// <summary>
        /// Looks up the stored address for a single location id; no network call.
        /// </summary>
        public static async Task<APPAddress> GetCompanyLocationAddress(long pLocationId)
        {
            APPAddress rvalue = null;
            APPAddressService saddsvc = await APPAddressService.NewService();
            rvalue = await saddsvc.GetLocation(pLocationId);
            return rvalue;
        }

        /// <summary>
        /// Looks up the stored address for a company id given directly, not taken from the auth
        /// object.
        /// </summary>
        public static async Task<APPAddress> GetCompanyAddress(long pCompanyId)
        {
            APPAddress rvalue = null;
            APPAddressService saddsvc = await APPAddressService.NewService();
            rvalue = await saddsvc.GetCompany(pCompanyId);
            return rvalue;
        }

        #endregion

        #region Countries

        /// <summary>
        /// Cache-first country list held in "countries.txt". The file is used only when it exists,
        /// parses to a non-null object and holds at least one country; in every other case the list
        /// is downloaded, and the download refreshes the file.
        /// </summary>
        public static async Task<BICountryReturn> GetCountries()
        {
            BICountryReturn rvalue = new BICountryReturn();
            try
            {
                string serCountries = DataHelper.GetSerializedFromFile("countries.txt");
                if (!string.IsNullOrEmpty(serCountries))
                {
                    BICountryReturn rtndata = JsonConvert.DeserializeObject<BICountryReturn>(serCountries);
                    if (rtndata != null)
                    {
                        rvalue = rtndata;
                        // An empty cached list counts as a miss. A file saved with zero countries
                        // therefore triggers a new download instead of being returned.
                        if (rvalue.Countries.Count == 0)
                            rvalue = await downloadCountries();
                    }
                    else
                    {
                        rvalue = await downloadCountries();
                    }
                }
                else
                {
                    rvalue = await downloadCountries();
                }
            } catch (Exception ex)
            {
                // On an exception the method returns whatever rvalue held at that point, which may
                // be the empty BICountryReturn created at the start.
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        /// <summary>
        /// Writes the file only when the response is non-null and successful, so a failed call
        /// never overwrites a good cache. Exceptions are swallowed; a throw before assignment
        /// returns the empty object, and otherwise the raw response comes back, which may be null.
        /// </summary>
        static async Task<BICountryReturn> downloadCountries()
        {
            BICountryReturn rvalue = new BICountryReturn();
            try
            {
                WebHandler hnd = new WebHandler();
                rvalue = await hnd.GetCountries();
                if (rvalue != null && rvalue.Success)
                {
                    string serCountries = JsonConvert.SerializeObject(rvalue);
                    SaveSerializedToFile("countries.txt", serCountries);
                }
            }
            catch (Exception)
            { }

            return rvalue;
        }

        #endregion

        #region Client Genders
        /// <summary>
        /// Returns client genders, using the "lannenix_genders.txt" cache first. When the cache has
        /// entries, they are returned and a refresh runs in the background for the next call. When
        /// it has none, the method waits for the download and uses the result only if it succeeded.
        /// </summary>
        public static async Task<List<BIGender>> GetGenders(LocalAuth pAuth)
        {
            List<BIGender> rvalue = new List<BIGender>();
            try
            {
                BIGenderReturn rtndata = new BIGenderReturn();
                string serGenders = DataHelper.GetSerializedFromFile("lannenix_genders.txt");
                if (!string.IsNullOrEmpty(serGenders))
                {
                    BIGenderReturn ret = JsonConvert.DeserializeObject<BIGenderReturn>(serGenders);
                    if (ret != null)
                    {
                        rtndata = ret;
                        if (rtndata.Genders.Count > 0)
                            rvalue = rtndata.Genders;
                    }
                }
                // A missing file, an unparsable file and a file with an empty Genders list all
                // reach this check with rvalue still empty.
                if (rvalue.Count == 0)
                {
                    rtndata = await downloadGenders(pAuth);
                    if (rtndata.Success)
                        rvalue = rtndata.Genders;
                }
                else
                {
                    // The task is not awaited. The method returns the cached list at once while
                    // downloadGenders may rewrite the file later.
                    downloadGenders(pAuth);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        /// <summary>
        /// Calls GetAllGenders and rewrites the client gender cache only on a successful response;
        /// exceptions are swallowed.
        /// </summary>
        static async Task<BIGenderReturn> downloadGenders(LocalAuth pAuth)
        {
            BIGenderReturn rvalue = new BIGenderReturn();
            try
            {
                WebHandler hnd = new WebHandler();
                rvalue = await hnd.GetAllGenders(pAuth);
                if (rvalue != null && rvalue.Success)
                {
                    string serGenders = JsonConvert.SerializeObject(rvalue);
                    SaveSerializedToFile("lannenix_genders.txt", serGenders);
                }
            } catch(Exception)
            { }

            return rvalue;
        }
        // End Client Genders
        #endregion

        #region Staff Genders
        public static async Task<List<BIGender>> GetStaffGenders(LocalAuth pAuth)
        {
            // Unlike GetGenders, this always waits for a fresh download, and the cached list only
            // stands in when that download does not succeed. For example, offline with a cached
            // file, the file's list is returned; online, the server list replaces it and is
            // written back to the file.
            List<BIGender> rvalue = new List<BIGender>();
            try
            {
                BIGenderReturn rtndata = new BIGenderReturn();
                string serGenders = DataHelper.GetSerializedFromFile("lannenix_staff_genders.txt");
                if (!string.IsNullOrEmpty(serGenders))
                {
                    BIGenderReturn ret = JsonConvert.DeserializeObject<BIGenderReturn>(serGenders);
                    if (ret != null)
                    {
                        rtndata = ret;
                        if (rtndata.Genders.Count > 0)
                            rvalue = rtndata.Genders;
                    }
                }
                rtndata = await downloadStaffGenders(pAuth);
                if (rtndata.Success)
                    rvalue = rtndata.Genders;
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }

            return rvalue;
        }

        /// <summary>
        /// Uses WebHandler.GetGenders, not GetAllGenders, and its own file, so staff and client
        /// gender lists are cached separately.
        /// </summary>
        static async Task<BIGenderReturn> downloadStaffGenders(LocalAuth pAuth)
        {
            BIGenderReturn rvalue = new BIGenderReturn();
            try
            {
                WebHandler hnd = new WebHandler();
                rvalue = await hnd.GetGenders(pAuth);
                if (rvalue != null && rvalue.Success)
                {
                    string serGenders = JsonConvert.SerializeObject(rvalue);
                    SaveSerializedToFile("lannenix_staff_genders.txt", serGenders);
                }
            }
            catch (Exception)
            { }

            return rvalue;
        }
        // End Staff Genders
        #endregion

        #region User Data
        public static async Task DownloadMyUserProfile(LocalAuth auth)
        {
            // Fetches the signed-in user's profile, stores it with its child records and notifies
            // AccountHandler of the new current user. Errors are logged and nothing is returned.
            try
            {
                WebHandler whnd = new WebHandler();
                BIUserReturn compRet = await whnd.GetUserProfile(auth);
                if (compRet != null)
                {
                    BIUser user = compRet.ActiveUser;
                    APPUserService usvc = await APPUserService.NewService();
                    // Copies the response's Transaction onto the user before saving, so it is
                    // stored with the user record.
                    user.Transaction = compRet.Transaction;
                    await usvc.InsertOrReplaceWithChildren(user);
                    // Runs only after the insert has finished, so AccountHandler sees the user as
                    // it was just stored.
                    AccountHandler.HandleCurrentUserUpdate(user);
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }


        /// <summary>
        /// Store read only: returns the user with children for auth.UserId, or whatever the service
        /// returns when none is stored.
        /// </summary>
        public static async Task<APPUser> GetLocalUserData(LocalAuth auth)
        {
            APPUser rvalue = null;
            APPUserService svc = await APPUserService.NewService();
            rvalue = await svc.GetWithChildren(auth.UserId);
            return rvalue;
        }

        /// <summary>
        /// Merges metadata from a service response into the stored user named by pRet.UserId, saves
        /// the user and raises the current-user update. If no user is stored for that id, nothing
        /// changes.
        /// </summary>
        public static async Task UpdateUserMetaData<T>(GenericSvcReturn<T> pRet)
        {
            try
            {
                APPUserService usvc = await APPUserService.NewService();
                APPUser existingUser = await usvc.GetWithChildren(pRet.UserId, true);
                if (existingUser != null)
                {
                    existingUser.FillMetaData(pRet);
                    // Save failures are only printed and not passed to AccountHandler.LogError. A
                    // failed save also skips the current-user notification.
                    try
                    {
                        APPUserService isvc = await APPUserService.NewService();
                        await isvc.InsertOrReplaceWithChildren(existingUser);
                        AccountHandler.HandleCurrentUserUpdate(existingUser);
                    }
                    catch (Exception insertEx)
                    {
                        Console.WriteLine(insertEx.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                AccountHandler.LogError(ex);
            }
        }
        #endregion

        #region Misc Data
        public static async Task<bool> CheckIfDataSynched(LocalAuth auth)
        {
            return false;

        }

        /// <summary>
        /// Does nothing while the device is offline. When connected, forceSyncAll first refreshes
        /// the company and then the user profile, each awaited in turn. Then comes one
        /// role-specific download: payment methods for customer users, loyalty tiers for every
        /// other role.
        /// </summary>
        public static async Task SyncLocalData(LocalAuth auth, bool forceSyncAll)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (forceSyncAll)
                    {

                        await DownloadCompanyData(auth);
                        await DownloadMyUserProfile(auth);
                    }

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

        /// <summary>
        /// Reads a whole file from LocalApplicationData and returns "" on any failure, such as a
        /// missing file. Callers treat that empty result as a cache miss through
        /// string.IsNullOrEmpty.
        /// </summary>
        public static string GetSerializedFromFile(string filename)
        {
            string json = "";
            try
            {
                string datapath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
                json = File.ReadAllText(datapath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return json;
        }

        /// <summary>
        /// Fetches a page of posts straight from the server without caching. A resourceWidth of 0
        /// means "use the device": for example, DeviceWidth "1080" gives 1080. A null or
        /// unsuccessful response yields an empty list.
        /// </summary>
        public static async Task<List<BIPost>> GetMorePosts(LocalAuth auth, int postType, int startPage, int resourceWidth, int statusType)
        {
            List<BIPost> items = new List<BIPost>();

            WebHandler whnd = new WebHandler();
            if (resourceWidth == 0)
            {
                resourceWidth = int.Parse(auth.DeviceWidth);
            }
            BIPostReturn ret = await whnd.GetPosts(auth, postType, startPage, statusType, resourceWidth);
            if (ret == null)
                return items;
            if (ret.Success)
            {
                items = ret.Posts;
            }
            return items;
        }

        /// <summary>
        /// Fetches one post's resources at the given width and converts them with
        /// BIPostResource.TranslateFromBIResource. Any failed response gives an empty list.
        /// </summary>
        public static async Task<List<BIPostResource>> GetPostResources(LocalAuth auth, long pPostId, int pResourceWidth)
        {
            WebHandler whnd = new WebHandler();
            BIResourceReturn ret = await whnd.GetPostResources(auth, pPostId, pResourceWidth);
            if (ret != null && ret.Success)
            {
                return BIPostResource.TranslateFromBIResource(ret.Resources);
            }
            else return new List<BIPostResource>();
        }

        /// <summary>
        /// Downloads one thumbnail with width 0 and decodes the first resource's base64 data. It
        /// returns null when the call fails, no resource comes back, the data field is empty or
        /// decoding throws.
        /// </summary>
        public static async Task<byte[]> GetResourceThumbnailByteArr(LocalAuth auth, long pResourceId, long pResourceType)
        {
            byte[] data = null;
            try
            {
                WebHandler whnd = new WebHandler();
                BIResourceReturn ret = await whnd.DownloadThumbnail(auth, pResourceType, pResourceId, 0);
                if (ret != null && ret.Success && ret.Resources.Count > 0)
                {
                    if (!string.IsNullOrEmpty(ret.Resources[0].FileDataB64))
                        data = Convert.FromBase64String(ret.Resources[0].FileDataB64);

                }
            }
            catch (Exception)
            { }

            return data;
        }

        /// <summary>
        /// Flattens one appointments response into schedule items. Confirmed, pending and complete
        /// appointments are tagged Appointment, and reminders are tagged Reminder; consultations
        /// and class wait-list entries use their own constructors. Any of the six lists may be null
        /// and is then skipped.
        /// </summary>
        public static async Task<List<APPScheduleListItem>> GetAllAppointmentsAndReminders(LocalAuth auth)
        {
            List<APPScheduleListItem> items = null;

            WebHandler whnd = new WebHandler();
            BIAppointmentReturn appts = await whnd.GetAppointments(auth);
            if (appts != null)
            {
                if (appts.Success)
                {
                    // The list is created only on success, so callers can tell a failed call
                    // (null) from a successful one with no items (empty list).
                    items = new List<APPScheduleListItem>();
                    if (appts.Appointments != null)
                    {
                        foreach (BIAppointment bia in appts.Appointments)
                        {
                            items.Add(new APPScheduleListItem(bia, Enums.ScheduleItemType.Appointment));
                        }
                    }
                    if (appts.PendingAppointments != null)
                    {
                        foreach (BIAppointment bia in appts.PendingAppointments)
                        {
                            items.Add(new APPScheduleListItem(bia, Enums.ScheduleItemType.Appointment));
                        }
                    }
                    if (appts.Reminders != null)
                    {
                        foreach (BIAppointment bia in appts.Reminders)
                        {
                            items.Add(new APPScheduleListItem(bia, Enums.ScheduleItemType.Reminder));
                        }
                    }
                    if (appts.InAppConsultations != null)
                    {
                        foreach (BIServiceConsultation bic in appts.InAppConsultations)
                        {
                            items.Add(new APPScheduleListItem(bic));
                        }
                    }
                    if (appts.ClassWaitingList != null)
                    {
                        foreach (BIClassWaitList bcl in appts.ClassWaitingList)
                        {
                            items.Add(new APPScheduleListItem(bcl));
                        }
                    }
                    if (appts.CompleteAppointments != null)
                    {
                        foreach (BIAppointment bia in appts.CompleteAppointments)
                        {
                            items.Add(new APPScheduleListItem(bia, Enums.ScheduleItemType.Appointment));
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

            // OrderBy is a stable sort, so items with the same AppointmentDate keep the order in
            // which they were added, for example appointments before reminders.
            if (items != null)
                return items.OrderBy(x => x.AppointmentDate).ToList();
            else return null;
        }

        /// <summary>
        /// Refreshes categories and services from the server, then returns the grouped view read
        /// back from the store. If the fetch returns null or fails, the previously stored services
        /// are still returned grouped.
        /// </summary>
        public static async Task<Dictionary<string, List<APPService>>> DownloadServices(LocalAuth auth)
        {
            WebHandler whnd = new WebHandler();
            BIServiceReturn svcReturn = await whnd.GetServices(auth);
            if (svcReturn != null)
            {
                if (svcReturn.Success)
                {
                    var items = svcReturn.Services;
                    List<BIServiceCategory> cats = svcReturn.Categories;

                    APPServiceService ssvc = await APPServiceService.NewService();
                    APPServiceCategoryService catSvc = await APPServiceCategoryService.NewService();
                    // Categories are stored before services, and both are filed under the active
                    // company id.
                    await catSvc.UpdateCompanyCategories(cats, auth.CompanyId);
                    await ssvc.UpdateCompanyServices(items, auth.CompanyId);
                    SyncLastLocalUpdate(BIAppAreas.Services, auth);
                }
            }

            return await GetCategorizedServices(auth);
        }

        /// <summary>
        /// Same storage steps as DownloadServices, but returns the raw server response, which may
        /// be null or unsuccessful, instead of the grouped store view.
        /// </summary>
        public static async Task<BIServiceReturn> GetAndCacheServices(LocalAuth auth)
        {
            WebHandler whnd = new WebHandler();
            BIServiceReturn svcReturn = await whnd.GetServices(auth);
            if (svcReturn != null)
            {
                if (svcReturn.Success)
                {
                    var items = svcReturn.Services;
                    List<BIServiceCategory> cats = svcReturn.Categories;

                    APPServiceService ssvc = await APPServiceService.NewService();
                    APPServiceCategoryService catSvc = await APPServiceCategoryService.NewService();
                    await catSvc.UpdateCompanyCategories(cats, auth.CompanyId);
                    await ssvc.UpdateCompanyServices(items, auth.CompanyId);
                    SyncLastLocalUpdate(BIAppAreas.Services, auth);
                }
            }

            return svcReturn;
        }

        /// <summary>
        /// Groups stored services by category title, using "other" when a service has no category
        /// or its category Id is not positive. For example, A (Hair), B (none) and C (Hair) give
        /// {"Hair": [A, C], "other": [B]}.
        /// </summary>
        public static async Task<Dictionary<string, List<APPService>>> GetCategorizedServices(LocalAuth auth)
        {
            Dictionary<string, List<APPService>> rvalue = new Dictionary<string, List<APPService>>();
            List<APPService> services = await DataHelper.GetServices(auth);
            foreach (APPService svc in services)
            {
                // Keys are titles, so two categories with the same title share one list. A
                // category actually titled "other" merges with the uncategorized services.
                string lcat = "other";
                if (svc.ServiceCategoryEntity != null && svc.ServiceCategoryEntity.Id > 0)
                {
                    lcat = svc.ServiceCategoryEntity.CategoryTitle;
                }
                try
                {
                    // The first service seen for a title throws KeyNotFoundException, and the
                    // catch creates that title's list. Later services for the title add directly.
                    rvalue[lcat].Add(svc);
                } catch (Exception)
                {
                    rvalue[lcat] = new List<APPService>();
                    rvalue[lcat].Add(svc);
                }
            }

            return rvalue;
        }

        /// <summary>
        /// Store read only: returns services with children for auth.CompanyId, filled by
        /// DownloadServices or GetAndCacheServices.
        /// </summary>
        public static async Task<List<APPService>> GetServices(LocalAuth auth)
        {
            List<APPService> rvalue = new List<APPService>();

            APPServiceService ssvc = await APPServiceService.NewService();
            rvalue = await ssvc.GetWithChildren(auth.CompanyId);

            return rvalue;
        }

        /// <summary>
        /// Fetches one service live from the server, optionally for a given date and location,
        /// passing null for the third argument. It returns the first service in a successful,
        /// non-empty response, otherwise null. Nothing is cached.
        /// </summary>
        public static async Task<BIService> GetService(LocalAuth auth, long pServiceID, DateTime? pGetForDate = null, long? pGetForLocation = null)
        {
            BIService rvalue = null;

            WebHandler whnd = new WebHandler();
            BIServiceReturn ret = await whnd.GetService(auth, pServiceID, null, pGetForDate, pGetForLocation);
            if (ret != null && ret.Success && ret.Services.Count > 0)
            {
                rvalue = ret.Services.First();
            }

            return rvalue;
        }
        #endregion
    }
}
