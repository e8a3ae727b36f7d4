/*
 * Collects navigation and cache helpers used from notifications and lists. The Show and GoTo
 * methods either open an activity directly, or first load from the server on a pool thread behind
 * a loading dialog. After such a load they dismiss the dialog on the UI thread and choose a screen
 * or a toast from the answer. The cache methods all go through ChangeScheduledCache, which reads
 * the per-user list stored under one cache name, applies a change and saves the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using BookItCore.AppLocalization;

namespace TelleLio.AndroidNS.Helpers
{
    /// <summary>
    /// Opens the detail screens of scheduled items (loading them from the server first) and keeps
    /// the cached list of the client's scheduled items in step.
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// Cache name shared by all the scheduled-item methods below; the user id keeps each user's
        /// list apart.
        /// </summary>
        const string ScheduledCacheName = "cached_client_scheduled";

        public static void ShowAppointmentDetails(Activity pActivity, long pAppointmentId, bool pOpenChatOnLoad)
        {
            AppointmentDetailActivity.OpenActivity(pActivity, pAppointmentId, pOpenChatOnLoad);
        }

        public static void ShowConsultationDetails(Context pContext, long pId)
        {
            // The context must be an Activity: the cast throws otherwise, and the dialog and
            // UI-thread calls need one.
            var activity = (Activity)pContext;
            var progress = activity.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().GetInAppConsultation(BookItApp.Auth, pId);
                activity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    // Null means no answer at all; a successful answer with no consultations falls
                    // to the last branch and shows the server's message.
                    if (ret == null)
                    {
                        activity.ToastMessage(Labels.common_connectionError, ToastMessageStatus.Error);
                    }
                    else if (ret.Success && ret.Consultations.Count > 0)
                    {
                        // Only the first consultation is opened.
                        AppConsultContainerActivity.OpenActivity(activity, ret.Consultations[0]);
                    }
                    else
                    {
                        activity.ToastMessage(ret.Message, ToastMessageStatus.Error);
                    }
                });
            });
        }

        public static void ViewClass(Activity pActivity, long pServiceId, DateTime pDate, TimeSpan pStartTime, long pEmployeeId, long pLocationId, long pClassScheduleMasterId)
        {
            ClassDetailActivity.OpenActivity(pActivity, pServiceId, pDate, pStartTime, pEmployeeId, pLocationId, pClassScheduleMasterId);
        }

        /// <summary>Loads a package the client owns and opens it (its purchase stored first, which the detail reads).</summary>
        public static void GoToPurchasedPackage(Activity pActivity, LocalAuth pAuth, long? pPackageId)
        {
            var progress = pActivity.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                await DataHelper.DownloadMyPackages(pAuth);
                // A null package id is sent as 0.
                var ret = await new WebHandler().GetMyPackage(pAuth, pPackageId ?? 0);
                pActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    if (ret == null)
                    {
                        pActivity.ToastMessage(Messages.common_pleaseTryAgainLater, ToastMessageStatus.Info);
                    }
                    else if (ret.Success && ret.Packages.Count == 1)
                    {
                        // Only a success with exactly one package opens it; anything else shows
                        // the server's message. Pricing is worked out before the detail opens, and
                        // the purchase id is passed along with the package.
                        var package = new APPPackage(ret.Packages[0]);
                        package.PricingDetails = package.GetPricing();
                        PackageDetailActivity.OpenActivity(pActivity, package, ret.Packages[0].PackagePurchaseId);
                    }
                    else
                    {
                        pActivity.ToastMessage(ret.Message, ToastMessageStatus.Info);
                    }
                });
            });
        }

        /// <summary>
        /// Loads one of the client's forms with its answers, then opens its summary once it is
        /// submitted, else the wizard to fill it in.
        /// </summary>
        public static void GoToFormSummary(Activity pActivity, long pFormDataId)
        {
            var progress = pActivity.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await DataHelper.DownloadFormData(BookItApp.Auth, pFormDataId, BookItApp.Auth.UserId);
                pActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    if (ret == null)
                    {
                        pActivity.ToastMessage(Labels.common_connectionError, ToastMessageStatus.Error);
                    }
                    else if (!ret.Success)
                    {
                        pActivity.ToastMessage(ret.Message, ToastMessageStatus.Error);
                    }
                    else if ((FormStatus)ret.Form.FormData[0].Status == FormStatus.Complete)
                    {
                        // The status of the first form-data record decides the screen: complete
                        // opens the summary, and any other status reopens the wizard to fill the
                        // form in.
                        FormSummaryActivity.OpenActivity(pActivity, pFormDataId);
                    }
                    else
                    {
                        FormWizardActivity.OpenActivity(pActivity, pFormDataId);
                    }
                });
            });
        }

        /// <summary>Tells the server the chat of the appointment or consultation has been read.</summary>
        public static void UpdateLastReadFor(long pAppointmentId, long pConsultationId)
        {
            // The result isn't checked, and the caller doesn't wait for the call.
            ThreadPool.QueueUserWorkItem(async state => await new WebHandler().UpdateLastReadFor(BookItApp.Auth, pAppointmentId, pConsultationId));
        }

        /// <summary>
        /// A missing cache counts as an empty list, so the first add creates it; the changed list
        /// replaces the stored one whole.
        /// </summary>
        static void ChangeScheduledCache(LocalAuth pAuth, Func<List<APPScheduleListItem>, List<APPScheduleListItem>> pChange)
        {
            var cached = DataHelper.GetCachedListData<APPScheduleListItem>(ScheduledCacheName, pAuth.UserId);
            var list = pChange(cached?.Data ?? new List<APPScheduleListItem>());
            DataHelper.SaveCachedListData(list, ScheduledCacheName, pAuth.UserId);
        }

        public static void AddScheduledItemToCache(LocalAuth pAuth, APPScheduleListItem pItem)
        {
            // Appends even if the same item is already cached.
            ChangeScheduledCache(pAuth, list => list.Append(pItem).ToList());
        }

        public static void RemoveScheduledItemFromCache(LocalAuth pAuth, APPScheduleListItem pItem)
        {
            // An item is removed only when both its Type and its AppointmentId match; items with
            // the same id but another type stay.
            ChangeScheduledCache(pAuth, list => list.Where(x => x.Type != pItem.Type || x.AppointmentId != pItem.AppointmentId).ToList());
        }

        public static void RemoveReminderItemFromCache(LocalAuth pAuth, long pServiceId)
        {
            // Removes every reminder for the service, however many there are.
            ChangeScheduledCache(pAuth, list => list.Where(x => x.Type != ScheduleItemType.Reminder || x.ServiceId != pServiceId).ToList());
        }

        public static void RemoveInAppConsultationFromCache(LocalAuth pAuth, long? pConsultationId)
        {
            // Consultations are matched by comparing their AppointmentId with the consultation id.
            ChangeScheduledCache(pAuth, list => list.Where(x => x.Type != ScheduleItemType.AppConsultation || x.AppointmentId != pConsultationId).ToList());
        }
    }
}
