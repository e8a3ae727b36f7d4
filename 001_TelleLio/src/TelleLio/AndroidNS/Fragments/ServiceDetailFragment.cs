/*
 * Shows one service loaded from the server and lets the user book it. OnCreateView wires the
 * views, starts the load on a pool thread for the id in the arguments, and fills the views on the
 * UI thread. The book button stays hidden until that load succeeds, so mService is set whenever
 * the button can be tapped. Booking opens the wizard with the service preselected and the category
 * and service pages skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Models;
using Fragment = Android.Support.V4.App.Fragment;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// One service (its id in the "serviceId" argument), as the server has it: name, category,
    /// price, length and description, and a button that books it in the wizard.
    /// </summary>
    public class ServiceDetailFragment : Fragment
    {
        public const string ARG_SERVICE_ID = "serviceId";

        Activity mActivity;
        BIService mService;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mActivity = Activity;
            var view = inflater.Inflate(Resource.Layout.fragment_service_detail, container, false);
            var pbLoader = view.FindViewById<ProgressBar>(Resource.Id.pbServiceLoader);
            var tvName = view.FindViewById<ThemeTextView>(Resource.Id.tvServiceName);
            tvName.Type = LabelType.Title;
            var tvCategory = view.FindViewById<ThemeTextView>(Resource.Id.tvServiceCategory);
            var tvPrice = view.FindViewById<ThemeTextView>(Resource.Id.tvServicePrice);
            var tvLength = view.FindViewById<ThemeTextView>(Resource.Id.tvServiceLength);
            var tvDescription = view.FindViewById<ThemeTextView>(Resource.Id.tvServiceDescription);
            var btnBook = view.FindViewById<LoadingButton>(Resource.Id.btnBookService);
            btnBook.IsPrimary = true;
            btnBook.Text = AppLocalization.Labels.appt_bookApptBtn;
            btnBook.Visibility = ViewStates.Gone;
            // AWHelper.TryBookingService receives the open-wizard step as a callback; the wizard
            // starts in service-appointment state at this service's category.
            btnBook.Click += (s, e) => AWHelper.TryBookingService(mService, mActivity, () =>
            {
                AWHelper.OpenWizard(mActivity, new WizardBundle
                {
                    State = AWStates.CreateServiceAppointment,
                    CategoryId = mService.ServiceCategoryId,
                    PreSelectedService = mService,
                    SkipPages = new List<Type> { typeof(CategoriesFragment), typeof(ServicesFragment) }
                });
            }, false);

            // Without arguments the id is 0, and the request is still made with it.
            var serviceId = Arguments?.GetLong(ARG_SERVICE_ID) ?? 0;
            ThreadPool.QueueUserWorkItem(async state =>
            {
                var ret = await new WebHandler().GetService(BookItApp.Auth, serviceId);
                mActivity.RunOnUiThread(() =>
                {
                    pbLoader.Visibility = ViewStates.Gone;
                    // A null or failed answer, or an empty service list, gives an alert; the
                    // loader is already hidden and the book button stays hidden.
                    if (ret == null || !ret.Success || ret.Services.Count == 0)
                    {
                        mActivity.Alert(AppLocalization.Labels.common_requestFailed, ret?.Message ?? AppLocalization.Messages.common_pleaseTryAgainLater);
                        return;
                    }
                    mService = ret.Services.First();
                    tvName.Text = mService.ServiceName;
                    tvCategory.Text = mService.ServiceCategoryName;
                    // Prices marked hidden are shown as empty text.
                    tvPrice.Text = mService.HidePrice ? "" : mService.Price.GetCurrency();
                    tvLength.Text = mService.LengthMins.GetTimeLength();
                    // Only non-blank descriptions are kept and joined by a blank line. With
                    // ShortDesc "Cut" and an empty LongDesc the text is just "Cut"; with both,
                    // they appear as two paragraphs.
                    tvDescription.Text = string.Join(System.Environment.NewLine + System.Environment.NewLine,
                        new[] { mService.ShortDesc, mService.LongDesc }.Where(x => !string.IsNullOrWhiteSpace(x)));
                    btnBook.Visibility = ViewStates.Visible;
                });
            });
            return view;
        }
    }
}
