/*
 * Runs the booking and payment step of an appointment detail screen. The user picks a payment
 * method, confirms the total, and then each appointment in mAppointments is booked in turn on a
 * worker thread. A card or PayPal purchase request is attached when money is owed, local caches
 * are updated, and special-request photos are uploaded with a progress bar. Results are then
 * reported on the UI thread. The PayPal path goes through PayByPayPal, which creates a payment on
 * the server and shows a PayPal web view fragment. ToggleBookButtons and CheckEnableBookButton
 * recompute which button is shown and enabled whenever the selection, policy agreement or form
 * state changes. The methods share state through mAppointments, mPaymentSelected,
 * mUserPaymentMethods, mAppointmentsPendingPaypalPayments and the controller's current quote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.Adapters;
using TelleLio.AndroidNS.Delegates;
using TelleLio.AndroidNS.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using BookItCore;
using CustomControls.Android;
using Newtonsoft.Json;
using PayPalExpressCheckout;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helper;
using SharedCore.Helpers;
using SharedCore.WebServices;
using Xamarin.Forms.Platform.Android;
using Android.Support.V4.App;
using Environment = System.Environment;

namespace TelleLio.AndroidNS.fragments
{
    public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate,
        WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
    {
        /// <summary>
        /// Stores the chosen method and, for any non-PayPal method, writes its CardId onto every
        /// appointment so each booking request carries that card; PayPal leaves PaymentId untouched
        /// because its ids arrive later as BookAppointment arguments.
        /// </summary>
        private void SelectPaymentMethod(APPPaymentMethod pItem)
        {
            mPaymentSelected = pItem;
            if (mPaymentSelected.Type != PaymentType.PayPal)
            {
                foreach (APPAppointmentItem a in this.mAppointments)
                {
                    a.PaymentId = pItem.CardId;
                }

                // With no saved methods, the chosen one is added so the IsCardPaymentEnabled &&
                // mUserPaymentMethods.Count > 0 test in CheckEnableBookButton can pass.
                if (mUserPaymentMethods.Count == 0)
                {
                    mUserPaymentMethods.Add(pItem);
                }
            }

            // The pricing adapter is told the selection and refreshed so its rows redraw. The
            // missing-payment warning is hidden and both buttons are re-evaluated against the new
            // selection.
            mPricingAdapter.SelectPaymentMethod(pItem);
            mPricingAdapter.NotifyDataSetChanged();

            mllPaymentWarning.Visibility = ViewStates.Gone;

            CheckEnableBookButton();
        }

        /// <summary>
        /// Handler for the book-and-pay button. With no method selected, the user is alerted and
        /// the picker opens when the alert is dismissed. Otherwise the amount owed is totalled and
        /// the user is asked to confirm it.
        /// </summary>
        public void BookAndPay(object sender, EventArgs args)
        {
            if (mPaymentSelected == null)
            {
                mActivity.Alert(AppLocalization.Labels.common_paymentRequired,
                    AppLocalization.Messages.common_paymentRequired_prompt,
                    () =>
                    {
                        ChoosePaymentCard();
                    });
                return;
            }


            // Sum of what each appointment owes at booking time; for example, two appointments
            // owing 20 and 15 give 35, which is formatted as currency for the prompt.
            mPaymentToBePaid = mAppointments.Sum(x => PaymentToBePaidByApptForBooking(x));
            string inCurrency = StringFormatHelper.GetCurrency(mPaymentToBePaid);
            string msg = string.Format(AppLocalization.Messages.appt_book_paymentPrompt, inCurrency);
            mActivity.Alert(AppLocalization.Labels.common_almostDone,
                msg,
                AppLocalization.Labels.common_no,
                AppLocalization.Labels.common_yes
                ,null,
                () =>
                {
                    // Runs only on the confirming answer. PayPal keeps the list as pending and
                    // starts the PayPal flow, while a card books straight away with payment
                    // required.
                    if (mPaymentSelected.Type == PaymentType.PayPal)
                    {
                        // PayByPayPal reads this list to take the first appointment's ids for the
                        // PayPal payment.
                        mAppointmentsPendingPaypalPayments = this.mAppointments;
                        PayByPayPal();   
                    }
                    else
                    {
                        this.BookAppointment(true);
                    }
                });
        }
        
        /// <summary>
        /// Books every appointment in mAppointments on a thread-pool thread, then hands the
        /// collected errors to ContinueBookingResults. pPaymentRequired chooses which button shows
        /// the spinner and whether purchase data is attached. The two PayPal ids are used only when
        /// the selected method is PayPal.
        /// </summary>
        public void BookAppointment(bool pPaymentRequired, string pPaypalPaymentId = "",
            string pPaypalPayerId = "")
        {
            // Notifications stay held for the whole booking; ShowSuccessBookScreen or the error
            // branch of ContinueBookingResults sets this back to false.
            BookItApp.ShouldHoldNotications = true;
            Dictionary<long, string> bookingErrors = new Dictionary<long, string>();
            Dictionary<long, string> paymentErrors = new Dictionary<long, string>();

            if (pPaymentRequired)
            {
                mBookAndPayBtn.ShowLoading();
            }
            else
            {
                mBookBtn.ShowLoading();
            }

            ThreadPool.QueueUserWorkItem(async state =>
            {
                // Lets the worker block until the UI thread has ended the booking timer, so the
                // next appointment is not sent before that step runs.
                ManualResetEventSlim mre = new ManualResetEventSlim(false);
                Dictionary<long, List<byte[]>> photosToUpload = new Dictionary<long, List<byte[]>>();
                
                // Read once before the loop, so clearing mCurrentQuote after a success does not
                // change the quote id sent for later appointments; with no current quote the id is
                // 0.
                var quoteHeader = AWController.mCurrentQuote != null ? AWController.mCurrentQuote.QuoteId : 0;
                APPAppointmentItem failedAppointment = null;
                for (int apptIndex = 0; apptIndex < mAppointments.Count; apptIndex++)
                {
                    APPAppointmentItem item = mAppointments[apptIndex];

                    APPAppointmentItem apptRequested = item;

                    // apptRequested is the same object as the list entry, so this sets ClientId on
                    // the item in mAppointments itself.
                    apptRequested.ClientId =
                        BookItApp.Auth
                            .UserId;


                    BookAppointmentRequest app = apptRequested.CreateBookingRequest(quoteHeader);

                    // The booking request is sent with a zero price; any charge is described only
                    // by the PurchaseAppointmentRequest built below.
                    app.Price = 0;
                    app.InAppConsultId = AWController.mBookFromConsultationId;

                    PurchaseAppointmentRequest request = null;

                    // A purchase request is built only when this appointment owes money and
                    // payment was asked for; otherwise request stays null and the appointment is
                    // booked without payment.
                    if (PaymentToBePaidByApptForBooking(mAppointments[apptIndex]) > 0 & pPaymentRequired)
                    {
                        // Card payments send the card id as the token and an empty transaction
                        // uid. PayPal sends the payer id as the token and the payment id as the
                        // transaction uid. Both flag whether only the deposit is paid.
                        if (mPaymentSelected.Type != PaymentType.PayPal)
                        {
                            request = new PurchaseAppointmentRequest();
                            request.PaymentType = PaymentType.Stripe;
                            request.PaymentToken = mPaymentSelected.CardId;
                            request.TransactionUid = "";
                            request.IsDeposit = IsDepositBeingPaid(apptRequested);
                        }
                        else
                        {
                            request = new PurchaseAppointmentRequest();
                            request.PaymentType = PaymentType.PayPal;
                            request.PaymentToken = pPaypalPayerId;
                            request.TransactionUid = pPaypalPaymentId;
                            request.IsDeposit = IsDepositBeingPaid(apptRequested);
                        }
                    }
                    
                    WebHandler handler = new WebHandler();
                    // Each call is awaited before the next appointment starts, so bookings go out
                    // one at a time in list order, and a failed booking does not stop the ones
                    // after it.
                    var bookingResponse = await handler.BookAppointment(BookItApp.Auth, app, request);

                    if (bookingResponse != null)
                    {
                        if (bookingResponse.Success)
                        {
                            // Only the first appointment in the response is used for the cache,
                            // the photo map and the copy-back.
                            if (bookingResponse.Appointments.Count > 0)
                            {
                                APPScheduleListItem item2 =
                                    new APPScheduleListItem(bookingResponse.Appointments[0],
                                        ScheduleItemType.Appointment);

                                // Adds the new booking to the cached schedule and drops the
                                // service's reminder. It also drops the consultation when booking
                                // started from one.
                                Data.AddScheduledItemToCache(BookItApp.Auth, item2);
                                Data.RemoveReminderItemFromCache(BookItApp.Auth, item2.ServiceId);
                                if (AWController.mBookFromConsultationId > 0)
                                {
                                    Data.RemoveInAppConsultationFromCache(BookItApp.Auth, AWController.mBookFromConsultationId);
                                }

                                // Photos are read before CopyFromReturn rebuilds the item and are
                                // keyed by the server's new AppointmentId.
                                List<byte[]> photosToAdd = mAppointments[apptIndex].SpecialRequestPhotos.ToList();
                                if (mAppointments[apptIndex].SpecialRequestPhotos.Count > 0)
                                {
                                    photosToUpload.Add(bookingResponse.Appointments[0].AppointmentId, photosToAdd);
                                }

                                // Replacing the list entry means later steps, such as QueueUpload
                                // using appt.AppointmentId and the payment-error lookup, see the
                                // id the server assigned.
                                apptRequested = CopyFromReturn(apptRequested, bookingResponse.Appointments[0]);
                                mAppointments[apptIndex] = CopyFromReturn(mAppointments[apptIndex], bookingResponse.Appointments[0]);
                                
                                try
                                {
                                    // The quote is cleared after any success. EndBookingTime then
                                    // runs on the UI thread while this worker waits on mre.
                                    AWController.mCurrentQuote = null;
                                    AWController.RunOnUiThread(delegate
                                    {
                                        AWController.EndBookingTime();
                                        mre.Set();
                                    });
                                    
                                    mre.Wait();
                                }
                                catch (System.Exception ex)
                                {
                                }
                            }
                        }
                        else
                        {
                            // Remembers the last failed appointment and records a message of the
                            // form "ServiceName - server message".
                            failedAppointment = apptRequested;
                            bookingErrors.Add(apptRequested.ServiceId,
                                $"{apptRequested.ServiceName} - {bookingResponse.Message}");
                        }
                    }
                    else
                    {
                        // A null response is reported as a connection error for that service.
                        failedAppointment = apptRequested;
                        bookingErrors.Add(apptRequested.ServiceId,
                            $"{apptRequested.ServiceName} - {AppLocalization.Labels.common_connectionError}");
                    }
                }

                // If any booking failed, the quote is released and reserved again for the last
                // failed appointment, carrying the applied coupon and package ids.
                if (bookingErrors.Count > 0 && failedAppointment != null)
                {
                    await AWController.ReleaseQuote(true);
                    await AWController.ReserveQuote(failedAppointment, false, mAppliedCouponId, mAppliedPackageId, mAppliedPurchasedPackageId);
                }

                // The dictionary only decides whether uploading runs; QueueUpload itself walks
                // mAppointments. In both branches the results are reported only after the photos
                // are done.
                if (photosToUpload.Count > 0)
                {
                    await QueueUpload(() =>
                    {
                        ContinueBookingResults(pPaymentRequired, bookingErrors, paymentErrors);
                    });
                }
                else
                {
                    ContinueBookingResults(pPaymentRequired, bookingErrors, paymentErrors);
                }
            });
        }

        /// <summary>
        /// Builds a fresh item from the server's appointment, applies its first quote item if it
        /// has one, and carries over the local photos and add-ons. Add-ons become an empty list
        /// when the local list is null.
        /// </summary>
        public APPAppointmentItem CopyFromReturn(APPAppointmentItem pLocal, BIAppointment pReturned)
        {
            APPAppointmentItem ret = new APPAppointmentItem();

            List<byte[]> photos = pLocal.SpecialRequestPhotos.ToList();
            List<BIAddOn> availableAddons = new List<BIAddOn>();
            if (pLocal.AvailableAddOns != null)
            {
                availableAddons = pLocal.AvailableAddOns;
            }

            ret = new APPAppointmentItem(pReturned);
            if ((pReturned.Quote != null) && (pReturned.Quote.Items.Count > 0))
            {
                ret.ApplyQuoteItem(pReturned.Quote.Items.First());
            }

            ret.SpecialRequestPhotos = photos;
            ret.AvailableAddOns = availableAddons;

            return ret;
        }
        
        /// <summary>
        /// Upload progress callback that keeps a single bar moving forward across several files.
        /// Each report becomes bytesUploaded / mTotalBytesToStream plus mCompletedUploadProgress. A
        /// value lower than the current one is treated as a new file starting, so the current
        /// progress becomes the new base and that one report is not shown.
        /// </summary>
        public void UploadProgress(long bytesUploaded, long totalBytes)
        {
            // Worked example with mTotalBytesToStream = 1000. A report of 500 gives 0.5, which is
            // shown. A report of 100 gives 0.1, which is below 0.5, so the base becomes 0.5. A
            // later report of 200 gives 0.2 + 0.5 = 0.7, which is shown.
            double currentProgress = bytesUploaded / ((double) mTotalBytesToStream);

            currentProgress += mCompletedUploadProgress;
            if (currentProgress > mCurrentUploadProgress)
            {
                mCurrentUploadProgress += currentProgress - mCurrentUploadProgress;
            }
            else
            {
                mCompletedUploadProgress = mCurrentUploadProgress;
            }

            // Blocks the upload thread until the UI thread has applied the value, so reports are
            // drawn in order.
            var source = new TaskCompletionSource<bool>();
            mActivity.RunOnUiThread(() =>
            {
                // The fraction is scaled to a whole percent; for example, 0.7 becomes 70.
                AWController.mProgressView.SetProgress((int) (mCurrentUploadProgress * 100), true);
                source.TrySetResult(true);
            });
            source.Task.Wait();
        }
        
        /// <summary>
        /// Resets both progress counters and shows the progress bar with two captions. It then
        /// uploads every photo of every appointment one after another as a PNG. Finally, on the UI
        /// thread, it closes the bar and calls pCallback. Uploads that fail do not stop the loop,
        /// and the callback still runs.
        /// </summary>
        public async Task QueueUpload(Action pCallback)
        {
            // Each RunOnUiThread below signals this source, and the Wait after it keeps the worker
            // from moving on before the UI step has been queued and run.
            var source = new TaskCompletionSource<bool>();

            mCurrentUploadProgress = 0;
            mCompletedUploadProgress = 0;

            WebHandler handler = new WebHandler();

            AWController.RunOnUiThread(() =>
            {
                AWController.ShowProgressBar();
                AWController.mProgressView.ShowProgress(AppLocalization.Labels.appt_preparingToBook);
                source.TrySetResult(true);
            });

            source.Task.Wait();

            int uploadSuccessCount = 0;
            int actualUploadAttempt = 0;

            mActivity.RunOnUiThread(() =>
            {
                AWController.mProgressView.ShowProgress(AppLocalization.Labels.common_uploadPhotos);
                source.TrySetResult(true);
            });

            source.Task.Wait();


            foreach (APPAppointmentItem appt in mAppointments)
            {
                foreach (byte[] item in appt.SpecialRequestPhotos)
                {
                    // Every entry counts as an attempt, including null entries, which are then
                    // skipped without an upload.
                    actualUploadAttempt += 1;
                    if (item == null) continue;

                    // The tick count keeps file names distinct between successive uploads.
                    var fileName = "Lannenix_Appointment_" + $"{DateTime.Now.Ticks}.png";
                    var type = "image/png";
                    // Passing this as the callback object routes the handler's progress reports to
                    // UploadProgress.
                    var result = await handler.UploadPhotoFor(BookItApp.Auth, this, fileName, type, item,
                        appt.AppointmentId, null
                    );

                    if (result.Success)
                    {
                        uploadSuccessCount += 1;
                    }
                }
            }

            
            
            
            mActivity.RunOnUiThread(() =>
            {
                AWController.mProgressView.FinishProgress();
                AWController.RemoveProgressBar();
                pCallback();
                source.TrySetResult(true);
            });

            source.Task.Wait();
            
        }


        /// <summary>
        /// Chooses the "request submitted" text when any appointment needs confirmation and the
        /// "confirmed" text otherwise. It then opens the result screen, finishes this activity and
        /// releases the notification hold.
        /// </summary>
        private void ShowSuccessBookScreen()
        {
            string message = "";
            if (mAppointments.Any(x => x.IsConfirmationRequired))
            {
                message = AppLocalization.Messages.appt_request_submitSuccess;
            }
            else
            {
                message = AppLocalization.Messages.appt_confirmed_bookSuccess;
            }
            
            ResultActivity.OpenActivity(mActivity, AppLocalization.Labels.common_thankYou, message);

            mActivity.Finish();

            BookItApp.ShouldHoldNotications = false;
        }

        /// <summary>
        /// Reports the outcome on the UI thread. On full success, any quote forms are submitted
        /// through their renderers and the success screen is not opened here; with no forms, the
        /// success screen opens. On errors, notifications are released and either an alert lists
        /// the messages or, for payment errors alone, those appointments go to
        /// TryCancelBecauseOfNonPayment. Both spinners stop in every case.
        /// </summary>
        private void ContinueBookingResults(bool pPaymentRequired,
            Dictionary<long, string> bookingErrors,
            Dictionary<long, string> paymentErrors)
        {
            mActivity.RunOnUiThread(() =>
            {
                if ((bookingErrors.Count == 0) && (paymentErrors.Count == 0))
                {
                    if ((AWController.mQuoteForms != null) && (AWController.mQuoteForms.Count > 0))
                    {
                        foreach (FormValidationItem form in AWController.mQuoteForms)
                        {
                            if (form.PageInstance != null)
                            {
                                // Each form page's renderer is reached through the Xamarin.Forms
                                // GetRenderer extension and told to submit.
                                var renderer = (FormExtViewRenderer)form.PageInstance.mFormView.GetRenderer();
                                renderer.SubmitForm();
                            }
                        }
                    }
                    else
                    {
                        ShowSuccessBookScreen();
                    }
                }
                else
                {
                    BookItApp.ShouldHoldNotications = false;
                    if (bookingErrors.Count > 0)
                    {
                        // Booking and payment messages are joined one per line; for example, two
                        // failures give "A - msg\nB - msg".
                        List<string> errorMessages = bookingErrors.Select(x => x.Value).ToList();

                        List<string> paymentErrorMessages = paymentErrors.Select(x => x.Value).ToList();

                        errorMessages.AddRange(paymentErrorMessages);

                        string fullMessage = string.Join("\n", errorMessages.ToArray());
                        // For PayPal, a blank line and a note about no charge follow the error
                        // list.
                        if (mPaymentSelected != null && mPaymentSelected.Type == PaymentType.PayPal)
                        {
                            fullMessage += Environment.NewLine;
                            fullMessage += Environment.NewLine;
                            fullMessage += AppLocalization.Messages.appt_bookFailed_noChargeInfo;
                        }

                        mActivity.Alert(AppLocalization.Labels.appt_unableToBook, fullMessage,
                            delegate { });
                    }
                    else if (paymentErrors.Count > 0)
                    {
                        // Payment errors are keyed by AppointmentId, so the matching appointments
                        // are looked up by that id.
                        TryCancelBecauseOfNonPayment(mAppointments
                            .Where(x => paymentErrors.Keys.Contains(x.AppointmentId)).ToList());
                    }
                }

                if (pPaymentRequired)
                {
                    mBookAndPayBtn.HideLoading();
                }
                else
                {
                    mBookBtn.HideLoading();
                }
            });
        }


        /// <summary>
        /// When the controller exists but has no current quote, an alert is shown and nothing else
        /// runs. Otherwise a loading dialog is taken and a worker creates the PayPal payment on the
        /// server. On success the PayPal web view is shown with the returned AuthUrl.
        /// </summary>
        public void PayByPayPal(bool pIsForCancel = false)
        {
            if(AWController != null)
                if (AWController.mCurrentQuote == null)
                {
                    AWController.Alert(AppLocalization.Labels.appt_quoteISNull,AppLocalization.Messages.appt_quoteIsNull_Instruction, () => {});
                    return;
                }
            
            
            var client = new PayPalApiClient();
            ProgressDialog progress;
            progress = mActivity.GetLoadingDialog();

            ThreadPool.QueueUserWorkItem(async state =>
            {
                WebHandler handler = new WebHandler();
                BIPayPalReturn ret = new BIPayPalReturn();
                // A null or empty pending list falls back to all appointments, so First() below
                // has an item whenever mAppointments has one.
                if (mAppointmentsPendingPaypalPayments == null)
                        {
                            mAppointmentsPendingPaypalPayments = mAppointments;
                        }
                        else
                        {
                            if (mAppointmentsPendingPaypalPayments.Count == 0)
                            {
                                mAppointmentsPendingPaypalPayments = mAppointments;
                            }
                        }
                // Cancellation is checked first, so it takes precedence over the quote path. It
                // creates a cancel payment for the first pending appointment and records the
                // cancel button as the sender.
                if (pIsForCancel)
                {
                    
                    

                    var cancelRet = await handler.PPCreateCancelPayment(BookItApp.Auth,
                        mAppointmentsPendingPaypalPayments.First().AppointmentId);

                    ret = cancelRet;

                    client.Sender = mBtnCancel;
                }
                else if (AWController != null)
                {
                    // With a controller, the payment is tied to the current quote and the first
                    // pending quote item. Without one, it is tied to the first pending
                    // appointment's id. In both cases the deposit flag comes from
                    // mAppointments[0].
                    var retu = await handler.PPCreatePaymentWithQuote(BookItApp.Auth,
                        AWController.mCurrentQuote.QuoteId, mAppointmentsPendingPaypalPayments.First().QuoteItemId,
                        IsDepositBeingPaid(mAppointments[0]));
                    
                    ret = retu;
                }
                else
                {
                    
                    var retu = await handler.PPCreatePayment(BookItApp.Auth,
            mAppointmentsPendingPaypalPayments.First().AppointmentId, IsDepositBeingPaid(mAppointments[0]));

                    ret = retu;
                }

                mActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    if (ret != null)
                    {
                        if (ret.Success)
                        {
                            // The client is given the activity and this fragment as its result
                            // delegate before the web view fragment goes in.
                            var fm = new PayPalWebView(ret.AuthUrl).CreateSupportFragment(mActivity);
                            client.ParentController = mActivity;
                            client.ResultDelegate = this;


                            Android.Support.V4.App.FragmentTransaction transaction =
                                ((AppCompatActivity) mActivity).SupportFragmentManager.BeginTransaction();
                            // The container depends on whether a controller is present. The
                            // back-stack entry lets the back button return from the PayPal page.
                            if (AWController != null)
                            {
                                transaction.Replace(Resource.Id.nonav_fragment_holder, fm, "Paypal");
                                transaction.AddToBackStack("paypalFragment");
                                transaction.Commit();
                            }
                            else
                            {
                                transaction.Replace(Resource.Id.mainFormHolder, fm, "Paypal");
                                transaction.AddToBackStack("paypalFragment");
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            // A server failure shows the server's message, while a null reply
                            // shows a could-not-connect message.
                            mActivity.Alert(AppLocalization.Labels.common_error, ret.Message, () => { });
                        }
                    }
                    else
                    {
                        mActivity.Alert(AppLocalization.Labels.common_error, AppLocalization.Messages.paypal_couldNotConnect, () => { });
                    }
                });
            });
        }

        /// <summary>
        /// Opens the payment methods screen in selection mode; the choice returns under the
        /// EditAppointmentPaymentMethodSelect request code.
        /// </summary>
        public void ChoosePaymentCard()
        {
            Intent k = new Intent(mActivity, typeof(PaymentMethodsActivity));
            k.PutExtra("isForSelection", true);
            StartActivityForResult(k, (int)FunctionActivityId.EditAppointmentPaymentMethodSelect);
        }

        /// <summary>
        /// Describes the first appointment's service, location, mobile address and date, plus every
        /// service id already in the list. It sends this as JSON to the wizard, which starts at the
        /// time-selection step; the result returns under the AddServiceToAppointment request code.
        /// </summary>
        private void AddServiceInit(object sender, EventArgs e)
        {
            APPAppointmentItem original = mAppointments.First();
            AddAppointmentServiceDelegate del = new AddAppointmentServiceDelegate()
            {
                OriginalRequestServiceId = original.ServiceId,
                OriginalRequestStoreLocation = original.StoreLocation,
                OriginalRequestIsMobile = original.IsMobile,
                OriginalRequestMobileAddress = original.MobileAddress,
                OriginalRequestAppointmentDate = original.AppointmentDate,
                AllRequestServiceIds = mAppointments.Select(x => x.ServiceId).ToList()
            };

            Intent k = new Intent(mActivity, typeof(WizardActivity));
            k.PutExtra("state", (int) State.SelectTime);
            k.PutExtra("multiServiceDelegate", JsonConvert.SerializeObject(del));

            StartActivityForResult(k, (int) FunctionActivityId.AddServiceToAppointment);
        }

        /// <summary>
        /// Joins the policy text of every appointment whose policy must be agreed. Each service
        /// name is used as a header only when there is more than one appointment; for example, two
        /// appointments give "Name\nText\n\n" for each, and the text is trimmed. Agreeing ticks the
        /// checkbox and re-checks the buttons, while closing does nothing.
        /// </summary>
        private void ViewCancellationPolicy(object sender, EventArgs e)
        {
            string policyToShow = "";

            foreach (APPAppointmentItem item in mAppointments.Where(x => x.CancellationOptions != null && x.CancellationOptions.CancellationToBeAgreed))
            {
                if (mAppointments.Count > 1)
                {
                    policyToShow += $"{item.ServiceName}\n";
                }
                policyToShow += $"{item.CancellationOptions.CancellationMessage}\n\n";
            }
            mActivity.Alert(AppLocalization.Labels.appt_cancellationPolicy_title, policyToShow.Trim(),
                AppLocalization.Labels.common_agree, AppLocalization.Labels.common_close, () =>
                {
                    mCBAgreeToPolicy.Checked = true;
                    CheckEnableBookButton();
                }, () =>
                {
                });
        }

       

        /// <summary>
        /// Decides which of the two buttons is visible, how each is labelled, and which one is
        /// primary. Later checks override earlier ones, and company-disabled payment hides the pay
        /// button at the end whatever came before. For example, with a total of 50, no appointment
        /// requiring payment, no confirmation, NoPrePay false and payment enabled, both buttons
        /// show and the pay button is primary.
        /// </summary>
        private void ToggleBookButtons()
        {
            if (mAppointments.Any(x => x.IsConfirmationRequired))
            {
                mBookBtn.Text = AppLocalization.Labels.appt_submitRequest;
                mBookAndPayBtn.Text = AppLocalization.Labels.appt_submitAndPay;
            }

            //NO PAYMENT
            if (mPricingAdapter.GetTotal() == 0)
            {
                mBookAndPayBtn.Visibility = ViewStates.Gone;
                mBookBtn.Visibility = ViewStates.Visible;
            }
            //with payment
            else
            {
                // When any appointment must be paid upfront, only the pay button shows. It uses
                // deposit wording unless every appointment is covered by a purchased package.
                if (mAppointments.Any(x => x.IsPaymentRequiredOverride(x.PricingDetails.Price, x.PricingDetails.Deposit)))
                {
                    mBookBtn.Visibility = ViewStates.Gone;
                    mBookAndPayBtn.Visibility = ViewStates.Visible;

                    if (mAppointments.Any(x => x.IsDepositRequired))
                    {
                        if (mAppointments.Any(x => x.IsConfirmationRequired))
                        {
                            mBookAndPayBtn.Text = AppLocalization.Labels.appt_submitAndPay_deposit;
                            if (mAppointments.All(x => x.PackagePurchaseId.HasValue))
                            {
                                mBookAndPayBtn.Text = AppLocalization.Labels.appt_submitAndPay;
                            }
                        }
                        else
                        {
                            mBookAndPayBtn.Text = AppLocalization.Labels.appt_bookAndpay_deposit;
                            if (mAppointments.All(x => x.PackagePurchaseId.HasValue))
                            {
                                mBookAndPayBtn.Text = AppLocalization.Labels.appt_bookAndpay;
                            }
                        }
                    }
                }
                else
                {
                    // When nothing has to be paid, a confirmation request hides the pay button.
                    // Otherwise both show, unless the company disallows prepaying or any price is
                    // hidden.
                    if (mAppointments.Any(x => x.IsConfirmationRequired))
                    {
                        mBookBtn.Visibility = ViewStates.Visible;
                        mBookAndPayBtn.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        mBookBtn.Visibility = ViewStates.Visible;
                        mBookAndPayBtn.Visibility = ViewStates.Visible;
                    }
                    
                    
                    if (BookItApp.CurrentCompany.NoPrePay || mAppointments.Any(x => x.PricingDetails.HidePrice))
                    {
                        mBookAndPayBtn.Visibility = ViewStates.Gone;
                    }
                }

            }
            if (!BookItApp.CurrentCompany.IsPaymentEnabled)
            {
                mBookAndPayBtn.Visibility = ViewStates.Gone;
            }

            if (mBookAndPayBtn.Visibility == ViewStates.Gone)
            {
                mBookAndPayBtn.IsPrimary = false;
                mBookBtn.IsPrimary = true;
            }
            else
            {
                mBookAndPayBtn.IsPrimary = true;
                mBookBtn.IsPrimary = false;
            }

            CheckEnableBookButton();
        }

        /// <summary>
        /// Computes whether each button is enabled. If any appointment must be paid, the pay button
        /// needs company payment enabled, a usable channel and a selection; card counts as usable
        /// only with saved methods, and otherwise PayPal is checked. If no appointment must be
        /// paid, it needs only a selection. Worked case: payment required, cards enabled, one saved
        /// card and no selection give disabled, and SelectPaymentMethod then enables it.
        /// </summary>
        private void CheckEnableBookButton()
        {
            bool enableBookAndPayBtn = false;
            
            if(mAppointments.Any(x => x.IsPaymentRequiredOverride(x.PricingDetails.Price,x.PricingDetails.Deposit)))
            {
                if (BookItApp.CurrentCompany.IsPaymentEnabled)
                {
                    if ((BookItApp.CurrentCompany.IsCardPaymentEnabled && mUserPaymentMethods.Count > 0))
                    {
                        if (mPaymentSelected != null)
                        {
                            enableBookAndPayBtn = true;
                        }
                        else
                        {
                            enableBookAndPayBtn = false;
                        }
                    }
                    else if (BookItApp.CurrentCompany.IsPayPalEnabled)
                    {
                        if (mPaymentSelected != null)
                        {
                            enableBookAndPayBtn = true;
                        }
                        else
                        {
                            enableBookAndPayBtn = false;
                        }
                    }
                    else
                    {
                        //No Method of Payment
                        enableBookAndPayBtn = false;
                    }
                        
                    
                    
                    
                    
                }
                else
                {
                    //Company Doesn't Have Payment Features
                    enableBookAndPayBtn = false;
                }
            }
            else if (mPaymentSelected == null)
            {
                enableBookAndPayBtn = false;
            }
            else
            {
                enableBookAndPayBtn = true;
            }

            //Check if Pay at Business is allowed
            bool enableBookBtn = true;
            // The book button stays enabled unless a payment method is required and none is
            // chosen.
            if (IsPaymentMethodRequired() && mPaymentSelected == null)
            {
                enableBookBtn = false;
            }

            
            //Check if cancellation policies are to be agreed
            List<APPAppointmentItem> itemsWithCancellationPolicy = mAppointments.Where(x => x.CancellationOptions != null).ToList();
            
            // An unchecked policy box disables both buttons only when some appointment's policy
            // must be agreed.
            if(itemsWithCancellationPolicy.Count > 0)
            {
                if (itemsWithCancellationPolicy.Any(x => x.CancellationOptions.CancellationToBeAgreed))
                {
                    if (!mCBAgreeToPolicy.Checked)
                    {
                        enableBookAndPayBtn = false;
                        enableBookBtn = false;
                    }
                }
            }
            
            //Check if forms are valid
            if ((AWController != null) && (AWController.mQuoteForms != null))
            {
                // Invalid quote forms disable both buttons; this check runs only when the
                // controller holds forms.
                if (!AWController.CheckIfFormsValid())
                {
                    enableBookAndPayBtn = false;
                    enableBookBtn = false;
                }
            }

            if (enableBookAndPayBtn)
            {
                mBookAndPayBtn.EnableButton();
            }
            else
            {
                mBookAndPayBtn.DisableButton();
            }

            if (enableBookBtn)
            {
                mBookBtn.EnableButton();
            }
            else
            {
                mBookBtn.DisableButton();
            }
        }
    }
}
