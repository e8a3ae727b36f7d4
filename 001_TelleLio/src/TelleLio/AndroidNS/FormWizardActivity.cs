/*
 * Runs a stored form as a wizard. FormHelper is loaded on a pool thread for mFormDataId; it
 * decides which page is shown and calls back through the FormWizardDelegate methods to clear the
 * container, add labels and question widgets, and toggle the buttons. Each question builder
 * installs mReadAnswer, a closure over its own views, so CurrentPageAnswer always reads the page
 * on screen. Every edit calls AnswerChanged, which hands FormHelper the current question id and
 * that answer. Photo questions leave the activity: the tapped slot is kept in mPickingPhoto, and
 * OnActivityResult fills that slot when the picker returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BookItCore;
using SharedCore.Helpers;
using SharedCore.Interfaces;
using TelleLio.AndroidNS.backend;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// Fills in a stored form (its form data id) one page at a time, as FormHelper lays the pages
    /// out: previous / next, save and exit (posts the answers so far) and submit. The answer of the
    /// page shown is read off its views whenever FormHelper asks (CurrentPageAnswer).
    /// </summary>
    [Activity(Theme = "@style/MyAppTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class FormWizardActivity : BaseActivity, FormWizardDelegate
    {
        /// <summary>
        /// Request code that lets OnActivityResult recognise a returning photo pick.
        /// </summary>
        const int RESULT_PICK_PHOTO = 1;

        LinearLayout mLLContainer;
        ThemeTextView tvNavTitle;
        ProgressBar mPbUpload;
        LoadingButton mBtnPrevious;
        LoadingButton mBtnNext;
        LoadingButton mBtnSaveAndExit;
        LoadingButton mBtnSubmit;

        /// <summary>
        /// Assigned on the pool thread in OnCreate and null until then; every button handler
        /// dereferences it.
        /// </summary>
        FormHelper mFormHelper;
        long mFormDataId;
        /// <summary>
        /// Reads the answer off the current page's views. Each question builder replaces it,
        /// ClearScreen nulls it, and it stays null on pages without a question.
        /// </summary>
        Func<List<string>> mReadAnswer;
        /// <summary>
        /// One base64 JPEG per slot of the current photo question; a null or empty entry means the
        /// slot has no photo.
        /// </summary>
        string[] mPhotos;
        ImageView[] mPhotoViews;
        /// <summary>
        /// Slot whose picker is open, written just before the picker starts and read when its
        /// result returns.
        /// </summary>
        int mPickingPhoto;

        /// <summary>
        /// The id travels as the "formDataId" long extra that OnCreate reads back.
        /// </summary>
        public static void OpenActivity(Context pCtx, long pFormDataId)
        {
            Intent intent = new Intent(pCtx, typeof(FormWizardActivity));
            intent.PutExtra("formDataId", pFormDataId);
            pCtx.StartActivity(intent);
        }

        /// <summary>
        /// AnswerChanged and the photo question read this id, so it must name the current page's
        /// question before they run; the photo question needs it to match one of
        /// mFormHelper.mQuestions.
        /// </summary>
        public long CurrentFormQuestionId { get; set; }

        /// <summary>
        /// Without a reader (a title or text page, or a cleared screen) the answer is an empty
        /// list, never null.
        /// </summary>
        public List<string> CurrentPageAnswer => mReadAnswer?.Invoke() ?? new List<string>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RegisterSubclass(this);
            SetContentView(Resource.Layout.activity_formwizard);

            var theme = BookItApp.Theme;
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.htab_toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            ThemeHelper.SetViewColors(this, theme.NavBarColor, theme.NavBarTextColor, toolbar);
            tvNavTitle = FindViewById<ThemeTextView>(Resource.Id.tvTitle);
            tvNavTitle.Type = LabelType.Subtitle;

            mLLContainer = FindViewById<LinearLayout>(Resource.Id.llContainer);
            mPbUpload = FindViewById<ProgressBar>(Resource.Id.pbUpload);
            mPbUpload.Visibility = ViewStates.Gone;

            mBtnPrevious = FindViewById<LoadingButton>(Resource.Id.btnPrevious);
            mBtnPrevious.Text = AppLocalization.Labels.common_previous;
            mBtnNext = FindViewById<LoadingButton>(Resource.Id.btnNext);
            mBtnNext.Text = AppLocalization.Labels.common_next;
            mBtnSaveAndExit = FindViewById<LoadingButton>(Resource.Id.btnSaveAndExit);
            mBtnSaveAndExit.Text = AppLocalization.Labels.common_saveAndExit;
            mBtnSubmit = FindViewById<LoadingButton>(Resource.Id.btnSubmit);
            mBtnSubmit.Text = AppLocalization.Labels.common_submit;
            mBtnSubmit.IsPrimary = true;

            mFormDataId = Intent.Extras.GetLong("formDataId");

            mBtnPrevious.Click += async delegate { await mFormHelper.GoPrevious(); };
            mBtnNext.Click += async delegate { await mFormHelper.GoNext(); };
            mBtnSaveAndExit.Click += async delegate
            {
                // ShowError is the only code in this class that hides this spinner again.
                mBtnSaveAndExit.ShowLoading();
                await mFormHelper.SaveAndExit(BookItApp.Auth, BookItApp.Auth.UserId, ShowError);
            };
            mBtnSubmit.Click += async delegate
            {
                mBtnSubmit.ShowLoading();
                // The success callback is wrapped in RunOnUiThread because the toast and Finish
                // touch the UI.
                await mFormHelper.Submit(BookItApp.Auth, BookItApp.Auth.UserId, () => RunOnUiThread(() =>
                {
                    this.ToastMessage(AppLocalization.Labels.common_submitted, ToastMessageStatus.Success);
                    Finish();
                }), ShowError);
            };

            // The dialog is dismissed only after the form has loaded and its first page has been
            // built.
            var progress = this.GetLoadingDialog();
            ThreadPool.QueueUserWorkItem(async state =>
            {
                // Passing this lets FormHelper build pages and toggle buttons through the
                // FormWizardDelegate methods below.
                mFormHelper = await FormHelper.GetInstance(this, mFormDataId, true);
                RunOnUiThread(() =>
                {
                    tvNavTitle.Text = mFormHelper.mForm.FormName;
                    // StartForm builds the first page through the delegate callbacks, which add
                    // views, so it runs here on the UI thread.
                    mFormHelper.StartForm();
                    progress.Dismiss();
                });
            });
        }

        /// <summary>
        /// Receives save and submit failures, possibly off the UI thread. It resets both buttons
        /// because either one may be showing its spinner.
        /// </summary>
        void ShowError(string pMessage)
        {
            RunOnUiThread(() =>
            {
                mBtnSaveAndExit.HideLoading();
                mBtnSubmit.HideLoading();
                this.Alert(AppLocalization.Labels.common_error, pMessage);
            });
        }

        /// <summary>
        /// Sends FormHelper the answer as it stands now, read fresh through mReadAnswer, under
        /// CurrentFormQuestionId.
        /// </summary>
        void AnswerChanged()
        {
            mFormHelper.AnswerChanged(CurrentFormQuestionId, CurrentPageAnswer);
        }

        void AddLabel(string pText, LabelType pType)
        {
            mLLContainer.AddView(new ThemeTextView(this) { Type = pType, Text = pText });
        }

        void AddPrompt(string pTextPrompt, bool pShowRequired)
        {
            // A required question's prompt gets a trailing asterisk, so "Name" becomes "Name *".
            AddLabel(pShowRequired ? pTextPrompt + " *" : pTextPrompt, LabelType.SubtitleText);
        }

        /// <summary>
        /// Check boxes (or radio buttons for a single answer) for the options; with pOther, an
        /// "other" choice whose text is the answer, prefilled with an answer that is no option.
        /// </summary>
        void AddOptions(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer, bool pSingle, bool pOther)
        {
            AddPrompt(pTextPrompt, pShowRequired);
            // A RadioGroup keeps its radio buttons mutually exclusive; a vertical LinearLayout
            // lets check boxes be ticked independently.
            ViewGroup group = pSingle ? new RadioGroup(this) : new LinearLayout(this) { Orientation = Orientation.Vertical };
            mLLContainer.AddView(group);

            CompoundButton NewChoice(string pText, bool pChecked)
            {
                CompoundButton choice = pSingle ? new RadioButton(this) : new CheckBox(this);
                choice.Id = View.GenerateViewId();
                choice.Text = pText;
                group.AddView(choice);
                // Checked is set before the handler is attached, so prefilling a saved answer does
                // not trigger AnswerChanged.
                choice.Checked = pChecked;
                choice.CheckedChange += delegate { AnswerChanged(); };
                return choice;
            }

            // An option is prechecked only when the saved answer contains its exact text.
            var choices = pOptions.Select(x => NewChoice(x, pAnswer.Contains(x))).ToList();
            CompoundButton otherChoice = null;
            EditText etOther = null;
            if (pOther)
            {
                // The first saved value that is not an option becomes the "other" text. With
                // options A and B and the answer [A, "Blue"], A and Other are checked and the
                // field shows "Blue".
                var otherText = pAnswer.FirstOrDefault(x => !pOptions.Contains(x));
                otherChoice = NewChoice(AppLocalization.Labels.common_other, otherText != null);
                etOther = new EditText(this) { Text = otherText ?? "" };
                etOther.TextChanged += delegate { AnswerChanged(); };
                // The text field goes into the page container below the group, not inside it.
                mLLContainer.AddView(etOther);
            }

            // The answer is the texts of the checked options, in option order, plus the typed text
            // when Other is checked and the text is not blank. The Other label itself is never
            // part of the answer, because that choice is not in choices.
            mReadAnswer = () =>
            {
                var answer = choices.Where(x => x.Checked).Select(x => x.Text).ToList();
                if (otherChoice != null && otherChoice.Checked && !string.IsNullOrWhiteSpace(etOther.Text))
                {
                    answer.Add(etOther.Text);
                }
                return answer;
            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Ignores other request codes, cancelled picks and results that carry no content uri.
            if (requestCode != RESULT_PICK_PHOTO || resultCode != Result.Ok || data?.Data == null)
            {
                return;
            }

            using (var stream = Application.Context.ContentResolver.OpenInputStream(data.Data))
            using (var jpeg = new MemoryStream())
            {
                var bitmap = BitmapFactory.DecodeStream(stream);
                // Re-encodes the picture as JPEG at quality 50 before storing it.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, jpeg);
                // The slot written is the one tapped (mPickingPhoto). The view shows the decoded
                // bitmap, not the compressed copy.
                mPhotos[mPickingPhoto] = Convert.ToBase64String(jpeg.ToArray());
                mPhotoViews[mPickingPhoto].SetImageBitmap(bitmap);
            }
            // Called once the slot is filled, so FormHelper receives the new photo list.
            AnswerChanged();
        }

        #region FormWizardDelegate Implementation
        /// <summary>
        /// Drops the previous page's views and its reader, so a closure over removed views cannot
        /// answer for the new page.
        /// </summary>
        void FormWizardDelegate.ClearScreen()
        {
            mLLContainer.RemoveAllViews();
            mReadAnswer = null;
        }

        /// <summary>
        /// Finish is posted to the UI thread because this may be called from background work.
        /// </summary>
        void FormWizardDelegate.ExitWizard()
        {
            RunOnUiThread(Finish);
        }

        void FormWizardDelegate.AddItem_Title(string pText)
        {
            AddLabel(pText, LabelType.Subtitle);
        }

        void FormWizardDelegate.AddItem_Text(string pText)
        {
            AddLabel(pText, LabelType.Text);
        }

        void FormWizardDelegate.AddQuestionItem_Text(string pTextPrompt, bool pShowRequired, List<string> pAnswer)
        {
            AddPrompt(pTextPrompt, pShowRequired);
            // A saved multi-value answer is joined with ", " into a single text. The reader
            // returns that text as one item, and blank text gives an empty answer.
            var etAnswer = new EditText(this) { Text = string.Join(", ", pAnswer), Hint = pTextPrompt };
            etAnswer.TextChanged += delegate { AnswerChanged(); };
            mLLContainer.AddView(etAnswer);
            mReadAnswer = () => string.IsNullOrWhiteSpace(etAnswer.Text) ? new List<string>() : new List<string> { etAnswer.Text };
        }

        void FormWizardDelegate.AddQuestionItem_MultiSelect(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer)
        {
            AddOptions(pTextPrompt, pOptions, pShowRequired, pAnswer, false, false);
        }

        void FormWizardDelegate.AddQuestionItem_MultiSelectOther(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer)
        {
            AddOptions(pTextPrompt, pOptions, pShowRequired, pAnswer, false, true);
        }

        void FormWizardDelegate.AddQuestionItem_SingleSelect(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer)
        {
            AddOptions(pTextPrompt, pOptions, pShowRequired, pAnswer, true, false);
        }

        void FormWizardDelegate.AddQuestionItem_SingleSelectOther(string pTextPrompt, List<string> pOptions, bool pShowRequired, List<string> pAnswer)
        {
            AddOptions(pTextPrompt, pOptions, pShowRequired, pAnswer, true, true);
        }

        void FormWizardDelegate.AddQuestionItem_DatePicker(string pTextPrompt, bool pShowRequired, List<string> pAnswer)
        {
            AddPrompt(pTextPrompt, pShowRequired);
            // Only the first saved value is used. It is shown on the button and stays the answer
            // until a new date is picked.
            var date = pAnswer.FirstOrDefault();
            var btnDate = new Button(this) { Text = date ?? AppLocalization.Labels.common_selectAnOption };
            btnDate.Click += delegate
            {
                // The cancel callback does nothing, so the earlier date stays.
                DatePickerFragment.NewInstance(pDate =>
                {
                    // Dates are stored as text in month/day/four-digit-year order, so the 2nd day
                    // of the 3rd month begins "03/02/".
                    date = pDate.ToString("MM/dd/yyyy");
                    btnDate.Text = date;
                    AnswerChanged();
                }, () => { }).Show(FragmentManager, DatePickerFragment.TAG);
            };
            mLLContainer.AddView(btnDate);
            mReadAnswer = () => date == null ? new List<string>() : new List<string> { date };
        }

        /// <summary>
        /// One slot per photo, showing the photo given so far; a tap picks a picture from the
        /// library for that slot. The answer is the photos, as JPEG in base64.
        /// </summary>
        void FormWizardDelegate.AddQuestionItem_PhotoUploader(string pTextPrompt, bool pShowRequired, long pNumberOfPhotos)
        {
            AddPrompt(pTextPrompt, pShowRequired);
            // Saved photos come from the question's PostedAnswer. First requires a question whose
            // id equals CurrentFormQuestionId.
            var question = mFormHelper.mQuestions.First(x => x.QuestionId == CurrentFormQuestionId);
            // Both arrays are re-sized for each photo question, so a pick only ever fills a slot
            // of the page on screen.
            mPhotos = new string[pNumberOfPhotos];
            mPhotoViews = new ImageView[pNumberOfPhotos];
            for (int i = 0; i < pNumberOfPhotos; i++)
            {
                // Each click handler captures its own copy of i; capturing the loop variable
                // itself would hand every handler the value of i after the loop ended.
                var index = i;
                // ElementAtOrDefault gives null for slots beyond the saved photos, and those show
                // the camera icon.
                mPhotos[i] = question.PostedAnswer.ElementAtOrDefault(i);
                var ivPhoto = new ImageView(this);
                if (string.IsNullOrEmpty(mPhotos[i]))
                {
                    ivPhoto.SetImageDrawable(GetDrawable(Resource.Drawable.ic_camera));
                }
                else
                {
                    var bytes = Convert.FromBase64String(mPhotos[i]);
                    ivPhoto.SetImageBitmap(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length));
                }
                ivPhoto.Click += delegate
                {
                    mPickingPhoto = index;
                    var intent = new Intent(Intent.ActionGetContent);
                    intent.SetType("image/*");
                    StartActivityForResult(Intent.CreateChooser(intent, AppLocalization.Labels.common_sendFromLibrary), RESULT_PICK_PHOTO);
                };
                mPhotoViews[i] = ivPhoto;
                mLLContainer.AddView(ivPhoto);
            }
            // Empty slots are dropped, so photos in slots 0 and 2 of three give a two-item answer
            // and slot positions are not kept.
            mReadAnswer = () => mPhotos.Where(x => !string.IsNullOrEmpty(x)).ToList();
        }

        void FormWizardDelegate.ToggleNextButton(bool pShow)
        {
            mBtnNext.Visibility = pShow ? ViewStates.Visible : ViewStates.Gone;
        }

        void FormWizardDelegate.TogglePreviousButton(bool pShow)
        {
            mBtnPrevious.Visibility = pShow ? ViewStates.Visible : ViewStates.Gone;
        }

        void FormWizardDelegate.ToggleSaveAndExitButton(bool pShow)
        {
            mBtnSaveAndExit.Visibility = pShow ? ViewStates.Visible : ViewStates.Gone;
        }

        void FormWizardDelegate.ToggleSubmitButton(bool pShow)
        {
            mBtnSubmit.Visibility = pShow ? ViewStates.Visible : ViewStates.Gone;
        }

        void FormWizardDelegate.BeginUploadProgress()
        {
            // Resets the bar to zero before showing it, so a new upload does not start from the
            // previous upload's value.
            RunOnUiThread(() =>
            {
                mPbUpload.Progress = 0;
                mPbUpload.Visibility = ViewStates.Visible;
            });
        }

        void FormWizardDelegate.ShowCurrentUploadProgress(double pCurrentProgress)
        {
            // The fraction is scaled to the bar's Max and truncated, so 0.257 with a Max of 100
            // shows 25.
            RunOnUiThread(() => mPbUpload.Progress = (int)(pCurrentProgress * mPbUpload.Max));
        }

        void FormWizardDelegate.HideUploadProgress()
        {
            RunOnUiThread(() => mPbUpload.Visibility = ViewStates.Gone);
        }
        #endregion FormWizardDelegate Implementation
    }
}
