/*
 * Static helpers for the admin Android app that fetch appointments, consultations, packages, form
 * data and profile photos through WebHandler and DataHelper, and keep a per-user cached schedule
 * list in step with changes. The fetch helpers build auth from the context's package name, take it
 * from the caller, or use the shared TelleLioApp.Auth. Several of them queue the request on the
 * thread pool and hand the result back to the UI thread with RunOnUiThread, where they dismiss a
 * loading dialog and show a toast or alert on failure. The photo download also writes to the local
 * user store and to the app-wide AllClients and AllStaff lists. The cache helpers read the list
 * stored under "cached_client_scheduled" for pAuth.UserId, edit it in memory and save it back.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Widget;
using TelleLio.Models.Models;
using Microsoft.AppCenter.Crashes;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;

namespace TelleLio.AndroidAdmin.Helpers {
    public class Data {

        /// <summary>
        /// Returns the first appointment in the response, or null. pContext must be an Activity
        /// because every error path casts it to toast. A null response shows the connection-error
        /// label, and an unsuccessful or empty response shows the server message. Exceptions inside
        /// the try, such as a failed cast, go to App Center Crashes and the console, and null is
        /// returned. The awaited request sits before the try, so an exception from it reaches the
        /// caller.
        /// </summary>
        public static async System.Threading.Tasks.Task<BIAppointment> GetAppointment(Context pContext, long pApptId) {

            // Auth is built from the calling context's package name, not taken from
            // TelleLioApp.Auth.
            LocalAuth _auth = new LocalAuth(pContext.PackageName);
            WebHandler _handler = new WebHandler();
            BIAppointment rvalue = null;
            var response = await _handler.GetAppointment(_auth, pApptId);
            var ret = response;

            try {
                if (ret != null) {
                    // The Count check guards the index 0 read. When several appointments come
                    // back, only the first is returned.
                    if (ret.Success && ret.Appointments.Count > 0) {
                        rvalue = ret.Appointments[0];
                    }
                    else {
			            ((Activity)pContext).RunOnUiThread(() => {
                            ((Activity)pContext).ToastMessage(ret.Message, ToastMessageStatus.Error);
			            });
		            }
                }
                else {
			        ((Activity)pContext).RunOnUiThread(() => {
				        ((Activity)pContext).ToastMessage(TelleLioCore.AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
			        });
		        }
            }
            catch (Exception e) {
                Crashes.TrackError(e);
                Console.WriteLine(e);
            }

            return rvalue;
        }



        /// <summary>
        /// Follows the same pattern as GetAppointment, but has no try/catch, so any exception
        /// reaches the caller. Its toasts are not wrapped in RunOnUiThread, so they run on
        /// whichever thread resumes after the await.
        /// </summary>
        public static async System.Threading.Tasks.Task<BIServiceConsultation> GetConsultation(Context pContext, long pConsultId) {

            LocalAuth _auth = new LocalAuth(pContext.PackageName);
            WebHandler _handler = new WebHandler();
            BIServiceConsultation rvalue = null;
            var response = await _handler.GetInAppConsultation(_auth, pConsultId);
            var ret = response;

            if (ret != null) {
                if (ret.Success && ret.Consultations.Count > 0) {
                    rvalue = ret.Consultations[0];
                }
                else {
                    ((Activity)pContext).ToastMessage(ret.Message, ToastMessageStatus.Error);
		        }
            }
            else {
                ((Activity)pContext).ToastMessage(TelleLioCore.AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
		    }

            return rvalue;
        }


        /// <summary>
        /// Returns at once. The loading dialog is obtained here, the consultation is fetched on a
        /// pool thread, and the UI thread then either opens AppConsultContainerActivity with the
        /// first consultation or toasts the error.
        /// </summary>
        public static void ShowConsultationDetails(Context pContext, long pId) {

            // Auth is built on the calling thread and captured by the worker lambda.
            LocalAuth _auth = new LocalAuth(pContext.PackageName);
            ProgressDialog progress = StaticHelper.GetLoadingDialog(pContext);
            ThreadPool.QueueUserWorkItem(async state => {
                WebHandler _handler = new WebHandler();
                var ret = await _handler.GetInAppConsultation(_auth, pId);
                
                ((Activity)pContext).RunOnUiThread(() => {
                    // The dialog is dismissed before branching, so it closes on success and on
                    // both error paths.
                    progress.Dismiss();
                    if (ret != null) {
                        if (ret.Success && ret.Consultations.Count > 0) {
                            AppConsultContainerActivity.OpenActivity(pContext, ret.Consultations[0]);
                        }
                        else {
                            ((Activity)pContext).ToastMessage(ret.Message, ToastMessageStatus.Error);
                        }
                    }
                    else {
                        ((Activity)pContext).ToastMessage(TelleLioCore.AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error);
                    }
                });
            });
        }

        /// <summary>
        /// Fetches one purchased package with the caller's auth on a pool thread. Failures produce
        /// Info toasts: the server message when the request was unsuccessful, or the try-again text
        /// when there was no response.
        /// </summary>
        public static void GoToPurchasedPackage(Activity pActivity, LocalAuth pAuth, long pPackageId) {
            var progressDialog = new ProgressDialog(pActivity);
            // This StaticHelper dialog replaces the instance created on the previous line, and it
            // is the one dismissed below.
            progressDialog = StaticHelper.GetLoadingDialog(pActivity);
            ThreadPool.QueueUserWorkItem(async state => {

                var _handler = new WebHandler();
                var response = await _handler.GetMyPackage(pAuth, pPackageId);
                var ret = response;

                pActivity.RunOnUiThread(() => {
                    progressDialog.Dismiss();
                    if (ret != null) {
                        // Exactly one package is required. Zero or several packages fall to the
                        // else branch and toast ret.Message.
                        if (ret.Success && ret.Packages.Count == 1) {
                            var package = new APPPackage(ret.Packages.First());
                        }
                        else {
                            pActivity.ToastMessage(ret.Message, ToastMessageStatus.Info);
                        }
                    }
                    else {
                        pActivity.ToastMessage(TelleLioCore.AppLocalization.Messages.common_pleaseTryAgainLater, ToastMessageStatus.Info);
                    }
                });
            });
        }



        /// <summary>
        /// Downloads form data for the current user with the shared TelleLioApp.Auth. An
        /// unsuccessful response raises an alert with the server message, and a null response
        /// raises one with the try-again text.
        /// </summary>
        public static void GoToFormSummary(Activity pActivity, long pFormDataId, bool pViewOnly) {
            var progressDialog = new ProgressDialog(pActivity);
            ThreadPool.QueueUserWorkItem(async state => {

                // The pool thread blocks on this event until the UI callback has dismissed the
                // dialog and shown any alert, so the work item ends only after the UI step.
                ManualResetEventSlim mre = new ManualResetEventSlim(false);
                var response = await DataHelper.DownloadFormData(TelleLioApp.Auth, pFormDataId, TelleLioApp.Auth.UserId);
                var ret = response;

                pActivity.RunOnUiThread(() => {
                    progressDialog.Dismiss();
                    if (ret != null) {
                        if (!ret.Success) {
                            pActivity.Alert(TelleLioCore.AppLocalization.Labels.common_requestFailed, ret.Message);
                        }
                    }
                    else {
                        pActivity.Alert(TelleLioCore.AppLocalization.Labels.common_requestFailed, TelleLioCore.AppLocalization.Messages.common_pleaseTryAgainLater);
                    }
                    // Set runs after every branch, which releases the Wait below whatever the
                    // outcome.
                    mre.Set();
                });

                mre.Wait();
            });
        }



        /// <summary>
        /// Tells the server which appointment/consultation pair was last read, fire-and-forget. The
        /// result is not passed back. There is no context parameter, so auth comes from the
        /// application context. The thread's delegate returns at the first await, and the rest
        /// continues wherever the awaited task completes.
        /// </summary>
        public static void UpdateLastReadFor(long pAppointmentId, long pConsultationId) {
            new Thread(async () => {
                LocalAuth _auth = new LocalAuth(Android.App.Application.Context.PackageName);
                WebHandler _handler = new WebHandler();
                var ret = await _handler.UpdateLastReadFor(_auth, pAppointmentId, pConsultationId);
                if (ret != null)
                {
                    var temp = ret.Success;
                }
            }).Start();
        }


        /// <summary>
        /// Fetches a user's photo and keeps the local user store and the shared client/staff lists
        /// current. pHandler is called only when the photo response is successful with at least one
        /// user and nothing in the try throws; otherwise nothing further happens. A successful call
        /// with no photo passes null to pHandler. Auth comes from TelleLioApp.Auth.
        /// </summary>
        public static async System.Threading.Tasks.Task DownloadProfilePhotoFor(long pUserId, bool pIsClient, LocalAuth pAuth, Action<byte[]> pHandler, bool pGetUserData = false) {

            LocalAuth _auth = TelleLioApp.Auth;

            // Lazily creating the shared lists keeps the Where/Add/FindIndex calls below off null.
            if (TelleLioApp.AllClients == null) {
                TelleLioApp.AllClients = new System.Collections.Generic.List<APPUser>();
            }
            if (TelleLioApp.AllStaff == null) {
                TelleLioApp.AllStaff = new System.Collections.Generic.List<APPUser>();
            }

            var _handler = new WebHandler();
            var response = await _handler.GetProfilePhotoFor(_auth, pUserId);
            var ret = response;
            
            if (ret != null && ret.Success && ret.Users.Count > 0) {

                byte[] photo = null;
                if (!string.IsNullOrEmpty(ret.Users[0].Photo)) {
                    // This decode sits outside the try, so a malformed Base64 string throws
                    // FormatException to the caller. A null or empty Photo leaves photo null.
                    photo = Convert.FromBase64String(ret.Users[0].Photo);
                }
                
                var _service = await SharedCore.DataServices.Implementation.APPUserService.NewService();
                APPUser user = null;
                                            
                try {
                    var localUser = await _service.Get((x) => x.UserId == pUserId);
                    // pGetUserData set to true skips the local record and rebuilds the user from
                    // the server, even when a local copy exists.
                    if (localUser != null && !pGetUserData) {
                        var userResponse = await _service.GetWithChildren(pUserId, true);
                        if (userResponse != null) {
                            if (photo != null) {
                                userResponse.Photo = photo;
                            }
                            await _service.InsertOrUpdateUserData(userResponse, false);
                            user = userResponse;
                        }
                        else {
                            // When GetWithChildren finds nothing, the plain local record is used
                            // and its photo is left unchanged.
                            user = localUser;
                        }
                    }
                    else {
                        if (pIsClient) {
                            // Clients need a second request, and ret is reassigned. Users[0] below
                            // therefore comes from the customer response, and an empty list there
                            // throws into the catch.
                            response = await _handler.GetCustomer(_auth, pUserId);
                            ret = response;
                            if (ret != null && ret.Success) {
                                user = new APPUser(ret.Users[0]);
                                if (photo != null) {
                                    user.Photo = photo;
                                }
                                await _service.InsertOrUpdateUserData(user, false);
                            }
                        }
                        else {
                            // Staff reuse the user from the photo response, and the Count check at
                            // the top guarantees index 0 exists.
                            user = new APPUser(ret.Users[0]);
                            if (photo != null) {
                                user.Photo = photo;
                            }
                            await _service.InsertOrUpdateUserData(user, false);
                        }
                    }

                    if (user != null) {
                        if (pIsClient) {
                            // Entries are deduplicated by UserId. An existing entry keeps its
                            // object and only its Photo is replaced, and only when a new photo
                            // arrived. For example, if AllClients already holds user 7 and photo
                            // is null, the list is left as it was.
                            var chkClient = TelleLioApp.AllClients.Where((x) => x.UserId == pUserId).FirstOrDefault();
                            if (chkClient == null) {
                                TelleLioApp.AllClients.Add(user);
                            }
                            else if (photo != null) {
                                var index = TelleLioApp.AllClients.FindIndex((x) => x.UserId == pUserId);
                                TelleLioApp.AllClients[index].Photo = photo;
                            }
                            
                        }
                        else {
                            var chkStaff = TelleLioApp.AllStaff.Where((x) => x.UserId == pUserId).FirstOrDefault();
                            if (chkStaff == null) {
                                TelleLioApp.AllStaff.Add(user);
                            }
                            else if (photo != null) {
                                var index = TelleLioApp.AllStaff.FindIndex((x) => x.UserId == pUserId);
                                TelleLioApp.AllStaff[index].Photo = photo;
                            }
                        }
                    }

                    // This is skipped when an exception above is caught, because the catch only
                    // logs the message.
                    pHandler?.Invoke(photo);

                    localUser = null;
                }
                catch (Exception e) {
                    Console.WriteLine(e.Message);
                }
                photo = null;
                _service = null;
                user = null;
            }
        }



        /** Scheduler Cache Methods **/

        public static void AddScheduledItemToCache(LocalAuth pAuth, APPScheduleListItem pItem) {

            // A null result means nothing is cached yet for this user. In that case a new list
            // holding just pItem is created.
            var cachedData = DataHelper.GetCachedListData<APPScheduleListItem>("cached_client_scheduled", pAuth.UserId);
            if (cachedData != null) {
                // Duplicates are not checked, so adding the same item twice stores it twice.
                cachedData.Data.Add(pItem);
    		}
            else {
                cachedData = new DataHelper.CachedListData<APPScheduleListItem>();
                cachedData.Data = new System.Collections.Generic.List<APPScheduleListItem>();
                cachedData.Data.Add(pItem);
            }
            DataHelper.SaveCachedListData(cachedData.Data, "cached_client_scheduled", pAuth.UserId);
        }
        

        public static void RemoveScheduledItemFromCache(LocalAuth pAuth, APPScheduleListItem pItem) {

            var cachedData = DataHelper.GetCachedListData<APPScheduleListItem>("cached_client_scheduled", pAuth.UserId);
            if (cachedData != null) {
                // Removes every entry that matches both pItem's Type and AppointmentId. For
                // example, with pItem of type T and id 5, the list (T,5),(T,5),(Reminder,5),(T,6)
                // becomes (Reminder,5),(T,6).
                cachedData.Data = cachedData.Data.Where( x => x.Type != pItem.Type || (x.Type == pItem.Type && x.AppointmentId != pItem.AppointmentId)).ToList();
                DataHelper.SaveCachedListData(cachedData.Data, "cached_client_scheduled", pAuth.UserId);
    		}
        }


        public static void RemoveReminderItemFromCache(LocalAuth pAuth, long pServiceId) {

            var cachedData = DataHelper.GetCachedListData<APPScheduleListItem>("cached_client_scheduled", pAuth.UserId);
            if (cachedData != null) {
                // Only the first matching reminder is removed. The list is saved even when none
                // matched and index is -1.
                int index = cachedData.Data.FindIndex((x) => x.Type == SharedCore.Enums.ScheduleItemType.Reminder && x.ServiceId == pServiceId);
                if (index >= 0) {
                    cachedData.Data.RemoveAt(index);
                }
                DataHelper.SaveCachedListData(cachedData.Data, "cached_client_scheduled", pAuth.UserId);
    		}
        }

        
        public static void RemoveInAppConsultationFromCache(LocalAuth pAuth, long pConsultationId) {

            var cachedData = DataHelper.GetCachedListData<APPScheduleListItem>("cached_client_scheduled", pAuth.UserId);
            if (cachedData != null) {
                // The consultation id is compared with AppointmentId on AppConsultation entries.
                // Entries of other types with the same id are kept.
                cachedData.Data = cachedData.Data.Where( x => x.Type != SharedCore.Enums.ScheduleItemType.AppConsultation || (x.Type == SharedCore.Enums.ScheduleItemType.AppConsultation && x.AppointmentId != pConsultationId)).ToList();
                DataHelper.SaveCachedListData(cachedData.Data, "cached_client_scheduled", pAuth.UserId);
    		}
        }
        
        
        /// <summary>
        /// Replaces the entry by removing all entries with pItem's Type and AppointmentId and then
        /// appending pItem, so the item moves to the end. When nothing is cached, nothing is saved
        /// and pItem is not added.
        /// </summary>
        public static void UpdateClientAppointmentFromCache(LocalAuth pAuth, APPScheduleListItem pItem) {

            var cachedData = DataHelper.GetCachedListData<APPScheduleListItem>("cached_client_scheduled", pAuth.UserId);
            if (cachedData != null) {
                cachedData.Data = cachedData.Data.Where( x => x.Type != pItem.Type || (x.Type == pItem.Type && x.AppointmentId != pItem.AppointmentId)).ToList();
                cachedData.Data.Add(pItem);
                DataHelper.SaveCachedListData(cachedData.Data, "cached_client_scheduled", pAuth.UserId);
    		}
        }

    }
}
