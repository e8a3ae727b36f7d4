/*
 * Common base for the app's activities. It records which activity is in front in
 * TelleLioApp.CurrentActivity, and it handles the shared result that saves a form's PDF to a
 * location the user picked. Subclasses call RegisterSubclass in OnCreate, after which OnResume
 * restores that activity as current each time it returns to the front. Subclasses that override
 * OnActivityResult call base first so the PDF request code keeps working.
 */
using System;
using System.IO;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Net;
using Android.Widget;

using TelleLioCore;
using SharedCore.Providers;

namespace TelleLio.AndroidAdmin
{
    [Activity(MainLauncher = false, Label = "BaseActivity", Theme = "@style/MyAppTheme")]
    public class BaseActivity : AppCompatActivity
    {
        //0+ are reserved for the pagination indexes.
        public const int RESULT_FORM_PDF_DIR = 101;

        /// <summary>
        /// Set only by RegisterSubclass; if a subclass never calls it, OnResume writes null to
        /// CurrentActivity.
        /// </summary>
        private Activity Subclass;
        private bool BaseInitLoadDone = false;


        protected void CheckIntent()
        {
            if (base.Intent.Extras != null)
            {
                if (base.Intent.GetBooleanExtra(NotificationHandlerKeys.fireNotificationAction, false))
                {
                    var isLogged = this.Subclass;
                }
            }
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

        }

        protected void RegisterSubclass(Activity pActivity)
        {
            TelleLioApp.CurrentActivity = pActivity;
            Subclass = pActivity;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Re-asserted on every resume because another activity may have registered itself as
            // current in the meantime.
            TelleLioApp.CurrentActivity = Subclass;
        }

        public void ReplaceCurrentIntent(Android.Content.Intent intent)
        {
            // Routing through OnNewIntent replaces this.Intent, so later extra lookups read the
            // new intent's values.
            OnNewIntent(intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            this.Intent = intent;
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            //Save PDF Result
            if (requestCode == RESULT_FORM_PDF_DIR)
            {
                if (resultCode == Result.Ok)
                {
                    //Get data and save
                    var answerId = Intent.Extras.GetLong("answerId");
                    // Zero or absent means nothing is fetched and the result is ignored.
                    if (answerId > 0)
                    {
                        ThreadPool.QueueUserWorkItem(async state =>
                        {
                            try
                            {
                                SharedCore.WebServices.WebHandler service = new SharedCore.WebServices.WebHandler();
                                var ret = await service.GetFormPDFB64(TelleLioApp.Auth, answerId);

                                RunOnUiThread(() =>
                                {
                                    try
                                    {
                                    if (ret != null)
                                    {
                                        if (ret.Success && ret.Items.Count > 0)
                                        {
                                            // Only the first returned item is used. Its base64
                                            // text is decoded to raw PDF bytes and written to the
                                            // URI the picker returned in data.
                                            string base64Data = ret.Items[0].PDFBase64;
                                            byte[] data1 = System.Convert.FromBase64String(base64Data);

                                            Android.Net.Uri uri = data.Data;
                                            Stream stream = ContentResolver.OpenOutputStream(uri);
                                            stream.Write(data1);
                                            stream.Close();

                                            this.ToastMessage("Saved PDF", ToastMessageStatus.Success, ToastLength.Short);
                                        }
                                        else
                                        {
                                            // A successful response with no items also lands here
                                            // and shows the server message.
                                            this.ToastMessage(ret.Message, ToastMessageStatus.Error, ToastLength.Short);
                                        }
                                    }
                                    else
                                    {
                                        this.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error, ToastLength.Short);
                                    }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Failures while decoding or writing show the exception's
                                        // own message, while failures in the fetch itself are
                                        // caught outside and show a generic connection error
                                        // instead.
                                        this.ToastMessage(ex.Message, ToastMessageStatus.Error, ToastLength.Short);
                                    }
                                });
                            }
                            catch(Exception e)
                            {
                                RunOnUiThread(() => this.ToastMessage(AppLocalization.Labels.common_connectionError, ToastMessageStatus.Error, ToastLength.Short));
                            }
                            
                        });
                    }
                }
            }
        }
    }
}
