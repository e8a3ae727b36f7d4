using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using BookItCore;
using Newtonsoft.Json;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.fragments;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.Helpers
{
    /// <summary>
    /// Drives the booking wizard: opens it with a WizardBundle, builds its pages for the wizard's
    /// state and moves between them, skipping the pages that should not be shown.
    /// </summary>
    public class AWHelper
    {
        WizardActivity mController;
        ViewPager mViewPager;
        MainPagerAdapter mAdapter;

        public AWHelper(WizardActivity pController, ViewPager pViewPager, MainPagerAdapter pAdapter)
        {
            mController = pController;
            mViewPager = pViewPager;
            mAdapter = pAdapter;
        }

        /// <summary>
        /// Starts the wizard. Small values go as intent extras; services, classes, packages,
        /// appointments, locations and delegates go through the user's cache under the
        /// "wizardBundle_*" names WizardActivity reads (and deletes) on start.
        /// </summary>
        public static void OpenWizard(Context pContext, WizardBundle pBundle)
        {
            var userId = BookItApp.Auth.UserId;
            SaveForWizard(pBundle.PreSelectedService, "wizardBundle_preSelectedService", userId);
            SaveForWizard(pBundle.Services, "wizardBundle_servicesSelection", userId);
            SaveForWizard(pBundle.PreSelectedClass, "wizardBundle_preSelectedClass", userId);
            SaveForWizard(pBundle.RedeemFromPackage, "wizardBundle_redeemFromPackage", userId);
            SaveForWizard(pBundle.PreSelectedAppointment, "wizardBundle_appointment", userId);
            SaveForWizard(pBundle.PreSelectedBookingLocation, "wizardBundle_location", userId);
            SaveForWizard(pBundle.RescheduleDelegate, "wizardBundle_rescheduleDelegate", userId);
            SaveForWizard(pBundle.MultiServiceDelegate, "wizardBundle_multiServiceDelegate", userId);

            var intent = new Intent(pContext, typeof(WizardActivity));
            intent.PutExtra("state", (int)pBundle.State);
            intent.PutExtra("categoryId", pBundle.CategoryId);
            intent.PutExtra("fromConsultId", pBundle.BookFromConsultId);
            if (pBundle.SkipPages != null)
            {
                intent.PutExtra("skip", JsonConvert.SerializeObject(pBundle.SkipPages));
            }
            if (pBundle.PreSelectedClassSchedule != null)
            {
                intent.PutExtra("classSchedule", JsonConvert.SerializeObject(pBundle.PreSelectedClassSchedule));
            }
            if (pBundle.PreSelectedDiscountId.HasValue)
            {
                intent.PutExtra("preSelectedCouponId", pBundle.PreSelectedDiscountId.Value);
            }
            if (pBundle.PreSelectedBookingDate.HasValue)
            {
                intent.PutExtra("preSelectedDate", JsonConvert.SerializeObject(pBundle.PreSelectedBookingDate.Value));
            }
            if (!(pContext is Activity))
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }
            pContext.StartActivity(intent);
        }

        static void SaveForWizard<T>(T pData, string pName, long pUserId) where T : class
        {
            if (pData != null)
            {
                DataHelper.SaveCachedData(pData, pName, pUserId);
            }
        }

        /// <summary>
        /// Runs pBook when the service can be booked in the app; otherwise tells the user why not.
        /// With pConfirm the user is asked first.
        /// </summary>
        public static void TryBookingService(BIService pService, Activity pActivity, Action pBook, bool pConfirm)
        {
            if (!BookItApp.CurrentCompany.AllowClientBooking)
            {
                pActivity.Alert(AppLocalization.Labels.common_sorry, AppLocalization.Messages.cmpy_noBooking_prompt);
            }
            else if (pService == null || pService.Deactivated || pService.ExternalBookableOnly)
            {
                pActivity.Alert(AppLocalization.Labels.common_unavailable, AppLocalization.Messages.common_pleaseTryAgainLater);
            }
            else if (pConfirm)
            {
                pActivity.AlertPrompt(AppLocalization.Labels.appt_bookApptBtn, pService.ServiceName, pBook);
            }
            else
            {
                pBook();
            }
        }

        /// <summary>
        /// The pages of the wizard for its state, in order. Pages that turn out not to be needed
        /// are skipped when the user moves (ShouldShowPage).
        /// </summary>
        public List<AWFragment> GetInitPages()
        {
            var pages = new List<AWFragment>();
            switch (mController.mState)
            {
                case AWStates.RescheduleServiceAppointment:
                    pages.Add(new AWStaffFragment(mController));
                    pages.Add(new AWDateTimeFragment(mController));
                    pages.Add(new AppointmentDetailFragment(mController));
                    break;

                case AWStates.CreateClassApointment:
                    pages.Add(new AppointmentDetailFragment(mController));
                    break;

                case AWStates.CreateAddServiceAppointment:
                    pages.Add(new CategoriesFragment(mController));
                    pages.Add(new ServicesFragment(mController));
                    pages.Add(new AWStaffFragment(mController));
                    pages.Add(new AWQuantitySelection(mController));
                    pages.Add(new AWDateTimeFragment(mController));
                    break;

                case AWStates.CreateInAppConsulation:
                    pages.Add(new CategoriesFragment(mController));
                    pages.Add(new ServicesFragment(mController));
                    pages.Add(new AWLocationFragment(mController));
                    pages.Add(new AWStaffFragment(mController));
                    pages.Add(new AppConsultFragment(mController));
                    break;

                default:
                    pages.Add(new CategoriesFragment(mController));
                    pages.Add(new ServicesFragment(mController));
                    pages.Add(new AWLocationFragment(mController));
                    pages.Add(new AWStaffFragment(mController));
                    pages.Add(new AWQuantitySelection(mController));
                    pages.Add(new AWDateTimeFragment(mController));
                    pages.Add(new AppointmentDetailFragment(mController));
                    break;
            }
            return pages;
        }

        /// <summary>
        /// Takes the current page's choice, then opens the next page that should be shown (the
        /// pager's FragmentPageListener resumes it). Pages passed over still hand on their data
        /// (GetPrereqData, GetNextData), as on start.
        /// </summary>
        public async Task ProcessNext(AWFragment pCurrent)
        {
            await pCurrent.GetNextData();
            ApplySelectedService();

            var index = mAdapter.mFragmentList.IndexOf(pCurrent) + 1;
            for (; index < mAdapter.Count; index++)
            {
                var page = (AWFragment)mAdapter.GetItem(index);
                await page.GetPrereqData();
                if (page.ShouldShowPage())
                {
                    break;
                }
                await page.GetNextData();
                ApplySelectedService();
                mController.TriggerDelegates(index);
            }

            if (index < mAdapter.Count)
            {
                mController.RunOnUiThread(() => mViewPager.SetCurrentItem(index, true));
            }
        }

        /// <summary>Goes back to the nearest earlier page that is shown; with none, the wizard closes.</summary>
        public async Task ProcessBack(AWFragment pCurrent)
        {
            var index = mAdapter.mFragmentList.IndexOf(pCurrent) - 1;
            while (index >= 0 && !((AWFragment)mAdapter.GetItem(index)).ShouldShowPage())
            {
                index--;
            }

            if (index < 0)
            {
                mController.RunOnUiThread(() => mController.Finish());
                await mController.ReleaseQuote();
                return;
            }

            var previous = (AWFragment)mAdapter.GetItem(index);
            await previous.GetBackToPageData();
            mController.RunOnUiThread(() => mViewPager.SetCurrentItem(index, true));
        }

        /// <summary>
        /// A newly chosen service becomes the request: the request is rebuilt from it, keeping the
        /// place (store or mobile address) already chosen.
        /// </summary>
        void ApplySelectedService()
        {
            var service = mController.mService;
            var request = mController.mRequestItem;
            if (service == null || (request != null && request.ServiceId == service.ServiceId))
            {
                return;
            }

            var item = new APPAppointmentItem(service);
            if (request != null)
            {
                item.StoreLocation = request.StoreLocation;
                item.IsMobile = request.IsMobile;
                item.MobileAddress = request.MobileAddress;
                item.CategoryId = request.CategoryId;
            }
            mController.mRequestItem = item;
            mController.PreAssignRequestProperties();
        }
    }
}
