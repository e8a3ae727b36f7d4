using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Subclasses;
using TelleLio.Models.Responses;
using BookItCore;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;
using SharedCore.Interfaces;
using SharedCore.WebServices;
using Debug = System.Diagnostics.Debug;

namespace TelleLio.AndroidNS
{
    [Activity(Label = "Form Summary", Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class FormSummaryActivity : BaseActivity, FormSummaryDelegate
    {

        #region UI Globals
        ScrollView mSVContainer;
        LinearLayout mLLContainer;
        LinearLayout mLLButtons;
        LoadingButton mBtnExit;
        LoadingButton mBtnEdit;
        ThemeTextView tvNavTitle;
        #endregion UI Globals

        #region Globals

        FormHelper mFormHelper = null;
        private List<PhotoQueue> PhotoDownloadQueue;
        /// <summary>
        /// This holds the identifiers the server needs to return the images for one photo answer.
        /// </summary>
        private struct PhotoQueue
        {
            public long CustomerId { get; set; }
            public long FormDataId { get; set; }
            public long AnswerId { get; set; }
            public long QuestionId { get; set; }
            public long NumberOfPhotos { get; set; }
        }

        /// <summary>
        /// This exposes the helper to the delegate interface. It is null until the first OnResume
        /// load completes.
        /// </summary>
        FormHelper FormSummaryDelegate.FormHelper => mFormHelper;

        /// <summary>
        /// This is set after the first load so that later resumes skip the server photo download.
        /// </summary>
        private bool pInitLoadDone = false;
        long mFormDataId = 0;
        Dictionary<long, Bitmap[]> mSelectedPhotos;
        #endregion Globals

        #region Static Methods

        /// <summary>
        /// A static method that helps this activity start.
        /// </summary>
        /// <param name="pCtx">P ctx.</param>
        /// <param name="pFormDataId">P form data identifier.</param>
        public static void OpenActivity(Context pCtx, long pFormDataId)
        {
            Intent intent = new Intent(pCtx, typeof(FormSummaryActivity));
            intent.PutExtra("formDataId", pFormDataId);
            pCtx.StartActivity(intent);
        }
        #endregion Static Methods



        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_appformsummary);

            //Setting app colors for our nav bar and the colors of our app as a whole.   
            var theme = BookItApp.Theme;

            //Style toolbar
            var mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.htab_toolbar);
            SetSupportActionBar(mToolbar);
            mToolbar.Title = "";

            //Style Toolbar Title
            tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvNavTitle.Type = LabelType.Subtitle;
            tvNavTitle.Text = "";

            //Color the top nav bar
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, mToolbar);

            mSVContainer = FindViewById<ScrollView>(Resource.Id.svContainer);

            mLLContainer = FindViewById<LinearLayout>(Resource.Id.llContainer);
            mLLButtons = FindViewById<LinearLayout>(Resource.Id.llButtons);
 
            mBtnEdit = FindViewById<LoadingButton>(Resource.Id.btnSummaryEdit);
            mBtnExit = FindViewById<LoadingButton>(Resource.Id.btnChoiceExit);

            //Appearance
            mBtnEdit.Text = AppLocalization.Labels.common_edit.ToLower();
            mBtnEdit.IsPrimary = true;

            mBtnExit.Text = AppLocalization.Labels.common_exit.ToLower();

            //Hide the buttons initially
            mBtnEdit.Visibility = ViewStates.Gone;
            // Exit is shown only after the first load finishes. Edit is shown only through
            // ToggleEditButton.
            mBtnExit.Visibility = ViewStates.Gone;

            // The key must match the one written in OpenActivity. A missing extra reads as 0.
            mFormDataId = Intent.Extras.GetLong("formDataId");

            //Events
            mBtnEdit.Click += delegate {
                FormWizardActivity.OpenActivity(this, mFormDataId);
            };

            mBtnExit.Click += delegate {
                Finish();
            };
        }

        protected override void OnResume()
        {
            base.OnResume();

            //Clear the linear layout content when resuming
            mLLContainer.RemoveAllViews();

            //Start up the dialog to make the user wait
            var progress = StaticHelper.GetLoadingDialog(this);

            // The form helper is loaded off the UI thread. All view work happens in RunOnUiThread
            // below.
            ThreadPool.QueueUserWorkItem(async state =>
            {
                mFormHelper = await FormHelper.GetInstance(this, mFormDataId, true);

                // Within this block, GetPhotosFromQuestions must run before GetFormSummary. The
                // summary calls AddSummaryAnswerPhotos, which reads mSelectedPhotos and fills
                // PhotoDownloadQueue as each photo question is laid out.
                RunOnUiThread(() =>
                {
                    //Set nav bar text
                    tvNavTitle.Text = mFormHelper.mForm.FormName;

                    //Handle the Photo stuff first as we need photo to populate the linear layout as we go throughout it
                    GetPhotosFromQuestions();

                    //Iterate through the response list, adding bits and pieces to the linear layout            
                    mFormHelper.GetFormSummary();

                    //Kill the loading icon
                    progress.Dismiss();
                    
                    // The server fetch runs only on the first resume that has queued photo
                    // questions. Later resumes, such as returning from the edit wizard, only
                    // redraw from local data.
                    if (!pInitLoadDone && PhotoDownloadQueue != null)
                    {
                        //Get the photos from server after init load
                        GetPhotosFromServer();
                    }

                    //We need a global because OnResume gets fired a lot and we don't want to re-download photos
                    //from the server when returning from the choice screen
                    pInitLoadDone = true;

                    //Show the buttons
                    mBtnExit.Visibility = ViewStates.Visible;
                });

            });
        }
        

        private void GetPhotosFromQuestions()
        {
            //1) Get our photo questions
            var photoQuestions = mFormHelper.mQuestions.Where(x => x.AnswerTypeEnum == FormAnswerType.PhotoUpload).ToList();
            //2) Create our array of bitmaps
            mSelectedPhotos = new Dictionary<long, Bitmap[]>();

            //3 Pull the photos if they exist
            if (photoQuestions.Count > 0)
            {
                foreach (var item in photoQuestions)
                {
                    if (!mSelectedPhotos.ContainsKey(item.QuestionId))
                    {
                        // There is one slot per allowed photo, with 1 when NumberOfPhotos is null.
                        // If PostedAnswer holds more entries than slots, the extra index throws
                        // inside the try below and is only logged.
                        mSelectedPhotos.Add(item.QuestionId, new Bitmap[item.NumberOfPhotos ?? 1]);
                    }
                    int count = 0;
                    // count advances even when decoding fails, so each bitmap stays at the
                    // position of its stored answer. A failed entry leaves a null gap.
                    foreach (var s in item.PostedAnswer)
                    {
                        try
                        {
                            //Convert base64String to byte[]
                            byte[] decodedString = Convert.FromBase64String(s);
                            Bitmap image = BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length);
                            // A bad base64 string or undecodable bytes lands in the catch. The
                            // slot stays null and the view keeps its camera placeholder hidden.
                            mSelectedPhotos[item.QuestionId][count] = image;
                        }
                        catch (Exception imgException)
                        {
                            Console.WriteLine(imgException);
                        }
                        count++;
                    }

                }
            }
        }

        /// <summary>
        /// This builds a prompt in the subtitle font, adding a red asterisk when the question is
        /// required.
        /// </summary>
        private TextView CreateQuestionPrompt(string pTextPrompt, bool pShowRequired)
        {
            LinearLayout.LayoutParams pLLParams = new LinearLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            pLLParams.SetMargins(0, 0, 0, (int)StaticHelper.ConvertDpToPixels(10, this));

            //Add our formatting
            var pText = new SpannableStringBuilder();

            //Add the Text String
            SpannableString str1 = new SpannableString(pTextPrompt);
            str1.SetSpan(new ForegroundColorSpan(Color.Black), 0, str1.Length(), 0);
            str1.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, str1.Length(), 0);
            pText.Append(str1);

            if (pShowRequired)
            {
                // This is the required marker, appended after the prompt in red.
                SpannableString str2 = new SpannableString(" * ");
                str2.SetSpan(new ForegroundColorSpan(Color.Red), 0, str2.Length(), 0);
                pText.Append(str2);
            }

            var pTV = new TextView(this)
            {
                LayoutParameters = pLLParams,
                TextFormatted = pText
            };

            return pTV;
        }

        private TextView CreateQuestionAnswer(string pText)
        {
            LinearLayout.LayoutParams pLLParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            pLLParams.SetMargins(0, 0, 0, (int)StaticHelper.ConvertDpToPixels(10, this));

            //Add our formatting
            var spanText = new SpannableStringBuilder();

            // Only an exact empty string is shown as a grey dash. Any other text is shown in
            // black.
            if (pText == "")
            {
                //Add the Text String
                SpannableString emptySample = new SpannableString("-");
                emptySample.SetSpan(new ForegroundColorSpan(Color.Gray), 0, emptySample.Length(), 0);
                emptySample.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0, emptySample.Length(), 0);
                spanText.Append(emptySample);
            }
            else
            {
                //Add the Text String
                SpannableString str1 = new SpannableString(pText);
                str1.SetSpan(new ForegroundColorSpan(Color.Black), 0, str1.Length(), 0);
                str1.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0, str1.Length(), 0);
                spanText.Append(str1);
            }

            var pTV = new TextView(this)
            {
                LayoutParameters = pLLParams,
                TextFormatted = spanText
            };

            return pTV;
        }

        #region FormSummaryDelegate Implementation
        void FormSummaryDelegate.ClearScreen()
        {
            mLLContainer.RemoveAllViews();
        }

        void FormSummaryDelegate.AddSummaryTitle(string pText)
        {
            ThemeTextView pTV = new ThemeTextView(this);

            LinearLayout.LayoutParams pLLParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            pLLParams.SetMargins(0, 0, 0, (int)StaticHelper.ConvertDpToPixels(10, this));
            pTV.LayoutParameters = pLLParams;

            pTV.Text = pText;
            pTV.SetTextColor(Color.Black);
            pTV.Type = LabelType.Subtitle;

            mLLContainer.AddView(pTV);
        }

        void FormSummaryDelegate.AddSummaryText(string pText)
        {
            ThemeTextView pTV = new ThemeTextView(this);

            LinearLayout.LayoutParams pLLParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            pLLParams.SetMargins(0, 0, 0, (int)StaticHelper.ConvertDpToPixels(10, this));
            pTV.LayoutParameters = pLLParams;

            pTV.Text = pText;
            pTV.SetTextColor(Color.Black);

            mLLContainer.AddView(pTV);
        }

        void FormSummaryDelegate.AddSummaryQuestion(string pText, bool pIsRequired)
        {
            var pQuestion = CreateQuestionPrompt(pText, pIsRequired);

            mLLContainer.AddView(pQuestion);            
        }

        void FormSummaryDelegate.AddSummaryAnswer(string pText)
        {
            var pAnswer = CreateQuestionAnswer(pText);

            mLLContainer.AddView(pAnswer);
        }

        /// <summary>
        /// This builds one vertical column of image slots, one per entry in pPhotos, and queues the
        /// question for a server download.
        /// </summary>
        void FormSummaryDelegate.AddSummaryAnswerPhotos(long pQuestionId, List<string> pPhotos)
        {
            //Parent information
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // This margin is 10 raw pixels, while the other views convert 10 dp to pixels.
            lp.SetMargins(0, 0, 0, 10);

            LinearLayout pLL = new LinearLayout(this);
            pLL.LayoutParameters = lp;
            pLL.Orientation = Orientation.Vertical;

            //Let's create each image as a child in our Linear Layout
            for (int i = 1; i <= pPhotos.Count; i++)
            {
                ImageView imageView = new ImageView(this);
                
                var paramsll = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                paramsll.SetMargins(5, 5, 5, 5);
                paramsll.Weight = 1;
                imageView.LayoutParameters = paramsll;

                imageView.Background = GetDrawable(Resource.Drawable.custom_button_background_push);

                //Set a temp image just in case we land on a gap
                imageView.SetImageDrawable(GetDrawable(Resource.Drawable.ic_camera));

                imageView.SetScaleType(ImageView.ScaleType.CenterInside);
                // The tag joins QuestionId and the one-based photo position, so question 40 gets
                // tags 40_1, 40_2 and so on. GetPhotosFromServer rebuilds the same tag from its
                // zero-based index plus 1. Keep both formulas in step.
                imageView.Tag = new Java.Lang.String(pQuestionId + "_" + i);
                imageView.Id = (int)pQuestionId + i;

                //We do NOT want to show the image initially, especially for images that are not to be set initially
                imageView.Visibility = ViewStates.Gone;

                //Set the image
                if (mSelectedPhotos != null && mSelectedPhotos.ContainsKey(pQuestionId) && mSelectedPhotos[pQuestionId].ElementAtOrDefault(i - 1) != null)
                {
                    imageView.SetImageBitmap(mSelectedPhotos[pQuestionId].ElementAtOrDefault(i - 1));
                    imageView.Visibility = ViewStates.Visible;
                }

                pLL.AddView(imageView);
            }

            //Add to our queue right now - we will consume the queue after we have our init load from the FormHelper
            //in the OnResume() function
            AddToPhotoDownloadQueue(pQuestionId);

            //Let's add the new LL to our main container
            mLLContainer.AddView(pLL);
        }

        /// <summary>
        /// This records a photo question to fetch once the initial summary has been laid out.
        /// </summary>
        void AddToPhotoDownloadQueue(long pQuestionId)
        {
            // If the question is not found, nothing is queued and its photos are never fetched
            // from the server.
            var search = mFormHelper.mQuestions.Where(x => x.QuestionId == pQuestionId).FirstOrDefault();

            if (search != null)
            {
                if (PhotoDownloadQueue == null)
                {
                    PhotoDownloadQueue = new List<PhotoQueue>();
                }

                var queueItem = new PhotoQueue
                {
                    CustomerId = BookItApp.Auth.UserId,
                    FormDataId = mFormHelper.mForm.FormDataId,
                    AnswerId = search.AnswerId,
                    QuestionId = search.QuestionId,
                    NumberOfPhotos = search.NumberOfPhotos ?? 1
                };

                PhotoDownloadQueue.Add(queueItem);
            }
            //No else clause needed, if this happens it's just a bug in the API service or a bad local stored version of a form

        }

        /// <summary>
        /// This downloads the images for each queued question, saves them locally, and swaps them
        /// into the matching image views.
        /// </summary>
        void GetPhotosFromServer()
        {
            var progress = StaticHelper.GetLoadingDialog(this);

            ThreadPool.QueueUserWorkItem(async state =>
            {
                var tcs = new TaskCompletionSource<bool>();
                WebHandler handler = new WebHandler();
                // The worker blocks on tcs until the UI thread has disabled Edit. This keeps the
                // user from opening the wizard while downloads are still writing into the form
                // helper.
                RunOnUiThread(() =>
                {
                    //Disable Buttons - DO NOT ALLOW ANY POSSIBLE METHOD OF GOING BACK TO THE OVERVIEW PAGE
                    mBtnEdit.DisableButton();

                    // This releases the worker thread that is waiting on tcs.Task below.
                    tcs.TrySetResult(true);
                });
                tcs.Task.Wait();

                var svc = await APPFormContentPhotosService.NewService();

                // This takes a snapshot of the queue. AddSummaryAnswerPhotos runs on the UI thread
                // and may add to the live list while this loop is awaiting.
                foreach (var queueItem in PhotoDownloadQueue.ToList())
                {
                    // Requests run one question at a time. A null result, a failed result or a
                    // result with no images skips that question and leaves its placeholders as
                    // they are.
                    var ret = await handler.GetImagesForAnswer(BookItApp.Auth, queueItem.FormDataId, queueItem.CustomerId, queueItem.QuestionId, queueItem.AnswerId);

                    if (ret != null && ret.Success && ret.Images != null)
                    {
                        var tcs2 = new TaskCompletionSource<bool>();
                        RunOnUiThread(() =>
                        {
                            for (int i = 0; i < ret.Images.Count; i++)
                            {
                                //Update our local database
                                var photoData = ret.Images[i];
                                // These are per-iteration copies, so the queued database update
                                // captures this image and index rather than the loop variable.
                                var photoIndex = i;

                                ThreadPool.QueueUserWorkItem(async (state2) => {
                                    // This is fire-and-forget on the thread pool. The UI update
                                    // below does not wait for the local database write to finish.
                                    await svc.UpdatePhotoFromServer(photoData, queueItem.QuestionId, photoIndex);
                                });

                                //Also update our form helper - the edit and update fuctions do NOT get called in this scenario
                                mFormHelper.SetPhotoAnswersFromServer(queueItem.QuestionId, ret.Images);

                                //Scan our LinearLayout to find the particular image
                                var photoTag = new Java.Lang.String(queueItem.QuestionId + "_" + (i + 1));

                                if (mLLContainer.FindViewWithTag(photoTag) != null)
                                {
                                    // The tag may match a view that is not an ImageView, so the
                                    // type is checked before decoding.
                                    if (mLLContainer.FindViewWithTag(photoTag) is ImageView)
                                    {
                                        //Convert base64String to byte[]
                                        byte[] decodedString = Convert.FromBase64String(photoData.Photo);
                                        Bitmap image = BitmapFactory.DecodeByteArray(decodedString, 0, decodedString.Length);

                                        // Keeping the bitmap here lets a later re-render of the
                                        // summary show the downloaded photo without fetching it
                                        // again.
                                        mSelectedPhotos[queueItem.QuestionId][i] = image;

                                        (mLLContainer.FindViewWithTag(photoTag) as ImageView).Visibility = ViewStates.Visible;
                                        (mLLContainer.FindViewWithTag(photoTag) as ImageView).SetImageBitmap(image);
                                    }
                                }
                            }
                            tcs2.TrySetResult(true);
                        });
                        // Waiting here makes each question's views finish updating before the next
                        // server request starts.
                        tcs2.Task.Wait();
                    }
                }

                var tcs3 = new TaskCompletionSource<bool>();
                RunOnUiThread(() =>
                {
                    //Re-enable Buttons
                    mBtnEdit.EnableButton();

                    // The queue is emptied once all items are processed. Together with
                    // pInitLoadDone, this stops the same photos from being fetched again.
                    PhotoDownloadQueue = new List<PhotoQueue>();
                    
                    // The Edit button and the dialog are released only after every queued question
                    // has been handled.
                    progress.Dismiss();                    

                    tcs3.TrySetResult(true);
                });
                tcs3.Task.Wait();
            });
        }

        /// <summary>
        /// This is called by the form helper to decide whether editing is offered.
        /// </summary>
        void FormSummaryDelegate.ToggleEditButton(bool pShow)
        {
            if (pShow)
            {
                mBtnEdit.Visibility = ViewStates.Visible;
            } else
            {
                mBtnEdit.Visibility = ViewStates.Gone;
            }
        }

        #endregion FormSummaryDelegate Implementation
    }

}
