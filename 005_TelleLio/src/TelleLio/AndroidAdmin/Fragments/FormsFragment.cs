/*
 * Shows one client's assigned forms in a list grouped by status, and offers per-form actions
 * through a dropdown on each row. The fragment keeps the client id and name in its arguments
 * bundle and reads them back in OnCreate. On each resume, and on pull-to-refresh, it runs
 * DownloadForms, which fetches the forms through WebHandler, wraps each one in APPFormExt and
 * builds a new FormsAdapter on the UI thread. The adapter flattens the forms into a mixed list of
 * header strings and form objects. It inflates a row for each entry and binds a spinner whose
 * entries map to actions such as viewing, downloading, sharing or resending a reminder.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Support.V4.Widget;
using TelleLio.AndroidAdmin.Adapters;
using Android.Content;
using TelleLio.AndroidAdmin.Helpers;
using SharedCore.SharedExtensions;
using SharedCore.WebServices;
using Android.Support.V7.App;
using Android.Graphics;
using TelleLio.AndroidAdmin.Fragments.Dialogs;
using static SharedCore.Helpers.SharedStaticHelper;
using static SharedCore.Helpers.ThemeStaticData;
using TelleLio.Models.Models;
using SharedCore.Domain;
using static SharedCore.Domain.APPException;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// mActivity is captured in OnCreate and is used later by DownloadForms and the assign click
    /// handler, so those paths rely on OnCreate having run first.
    /// </summary>
    public class FormsFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Restored from the arguments bundle in OnCreate. When the fragment has no arguments it
        /// stays 0, and the forms request is sent for client 0.
        /// </summary>
        private long mClientId;
        private string mClientName;

        private Button btnAssign;
        private ListView lsvForms;
        private FormsAdapter mListAdapter;

        private ProgressDialog mProgressDialog;
        /// <summary>
        /// Replaced by a new empty list at the start of every DownloadForms call. It is then handed
        /// to the adapter, which adds its entries to its own list.
        /// </summary>
        private List<APPFormExt> mForms = new List<APPFormExt>();
        private Activity mActivity;

        /// <summary>
        /// The client is passed by constructor arguments and kept in the arguments bundle, so the
        /// framework can recreate this fragment with its data.
        /// </summary>
        public FormsFragment()
        {
        }

        /// <summary>
        /// Stores the values in fields for immediate use and also in the bundle under "clientId"
        /// and "clientName", the keys OnCreate reads back.
        /// </summary>
        public FormsFragment(long pClientId, string pClientName)
        {
            mClientId = pClientId;
            mClientName = pClientName;
            var args = new Bundle();
            args.PutLong("clientId", pClientId);
            args.PutString("clientName", pClientName);
            Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A fragment created through the parameterless constructor has no arguments, so both
            // fields keep their defaults.
            if (Arguments != null)
            {
                mClientId = Arguments.GetLong("clientId");
                mClientName = Arguments.GetString("clientName");
            }
            // Kept because DownloadForms runs its network call off the UI thread and posts UI work
            // back through this reference.
            mActivity = Activity;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The loading dialog is dismissed only after DownloadForms has finished, whether it
            // succeeded or not.
            var progress = StaticHelper.GetLoadingDialog(Context);
            // The download runs on a pool thread so the network call stays off the UI thread. All
            // view updates inside DownloadForms go through RunOnUiThread.
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                ManualResetEventSlim mre = new ManualResetEventSlim(false);

                await DownloadForms();

                mActivity.RunOnUiThread(() =>
                {
                    progress.Dismiss();
                    mre.Set();
                });

                // The pool thread blocks here until the posted dismiss has actually run on the UI
                // thread.
                mre.Wait();
            });
        }

        public override View OnCreateView(LayoutInflater inflater,
            ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            AppCompatActivity act = (AppCompatActivity)Activity;

            var theme = BookItApp.Theme;

            View view = inflater.Inflate(Resource.Layout.fragment_client_forms, container, false);
            lsvForms = view.FindViewById<ListView>(Resource.Id.lsvForms);

            //Refresh
            var srlRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlRefresh);
            // Pull-to-refresh reuses DownloadForms and clears the refresh indicator once the await
            // completes.
            srlRefresh.Refresh += async (s, e) =>
            {
                await DownloadForms();
                srlRefresh.Refreshing = false;
            };

            btnAssign = view.FindViewById<Button>(Resource.Id.btnAssign);
            // Hidden by default. It becomes visible only when the current company has the forms
            // designer.
            btnAssign.Visibility = ViewStates.Gone;

            if (BookItApp.CurrentCompany.HasFormsDesigner)
            {
                btnAssign.Visibility = ViewStates.Visible;
                btnAssign.Text = $"+ {BookItCore.AppLocalization.Labels.form_assign_form.ToLower()}";
                btnAssign.StyleAsPill(mActivity);

                // The height is 30 dp converted to pixels. MarginStart is given as a raw value of
                // 16 pixels, not dp.
                var lp = new LinearLayout.LayoutParams(WindowManagerLayoutParams.WrapContent,
                   (int)StaticHelper.ConvertDpToPixels(30, mActivity));
                lp.MarginStart = 16;
                btnAssign.LayoutParameters = lp;
                btnAssign.Click += (s, e) =>
                {
                    // Opens the assign screen for this fragment's client.
                    AssignFormActivity.OpenActivity(mActivity, mClientId, mClientName, 0);
                };
            }

            return view;
        }

        /// <summary>
        /// Fetches the client's forms and rebuilds the list. A null result is shown as a connection
        /// error, and an unsuccessful result shows the server's message. In both of those cases the
        /// list keeps its previous adapter, even though mForms has already been reset to empty. On
        /// success the adapter is recreated on the UI thread, and an empty message is shown when
        /// zero forms came back.
        /// </summary>
        public async Task DownloadForms()
        {
            var wh = new WebHandler();
            mForms = new List<APPFormExt>();

            var custRet = await wh.GetCustomerForms(BookItApp.Auth, mClientId);
            if (custRet != null)
            {
                if (custRet.Success)
                {
                    foreach (var a in custRet.Items)
                    {
                        mForms.Add(new APPFormExt(a));
                    }

                    mActivity.RunOnUiThread(() =>
                    {
                        // The message is cleared first so that one left over from an earlier load
                        // does not stay on screen.
                        lsvForms.HideEmptyMessage();

                        if (mForms.Count == 0)
                        {
                            lsvForms.ShowEmptyMessage(
                              BookItCore.AppLocalization.Messages.user_forms_noFormsYet);
                        }
                        else
                        {
                            lsvForms.HideEmptyMessage();
                        }

                        // A new adapter is built on every load instead of updating the old one,
                        // and it regroups the forms by status.
                        mListAdapter = new FormsAdapter(mActivity, mForms);
                        lsvForms.Adapter = mListAdapter;
                        mListAdapter.NotifyDataSetChanged();
                    });

                }//inner if
                else
                {
                    mActivity.RunOnUiThread(() =>
                    {
                        mActivity.ToastMessage(custRet.Message, ToastMessageStatus.Error);
                    });
                }
            }
            else
            {
                mActivity.RunOnUiThread(() =>
                {
                    mActivity.ToastMessage($"{BookItCore.AppLocalization.Labels.common_connectionError}", ToastMessageStatus.Error);
                });
            }
        }
    }

    /// <summary>
    /// Backs the list with a flat List&lt;object&gt;: a string entry is a header row and an
    /// APPFormExt entry is a form row. GetView and GetItemId tell the two apart by their runtime
    /// type.
    /// </summary>
    public class FormsAdapter : BaseAdapter<object>
    {
        private Activity mActivity;
        private LayoutInflater mInflater;

        /// <summary>
        /// Replaced by each SetSource call. Positions passed to the indexer, GetItemId and GetView
        /// index directly into this list.
        /// </summary>
        public List<object> mItems;
        private static int TYPE_ITEM = 0;
        private static int TYPE_SECTION = 1;

        private class ViewHolder : Java.Lang.Object
        {
            public ImageView ivItemImage { get; set; }
            public ThemeTextView tvItemTitle { get; set; }
            public ThemeTextView tvItemDesc { get; set; }
            public ThemeTextView tvItemExtraDesc { get; set; }
            public Spinner spnOptions { get; set; }
        }

        private class SectionViewHolder : Java.Lang.Object
        {
            public LinearLayout llSection;
            public ThemeTextView tvSection;
        }

        /// <summary>
        /// When pSingleHeader is non-empty, it replaces the three status headers with one header at
        /// the top.
        /// </summary>
        public FormsAdapter(Activity pActivity, List<APPFormExt> pItems, string pSingleHeader = "")
        {
            mActivity = pActivity;
            mInflater = LayoutInflater.From(pActivity);

            SetSource(pItems, pSingleHeader);

        }

        /// <summary>
        /// Rebuilds mItems in a fixed order: incomplete forms ("Started" or "Created"), then
        /// "Expired", then "Submitted". Each group is preceded by its localized header, but only
        /// when it holds at least one form. With a non-empty pSingleHeader, only that header is
        /// added, at position 0. Forms with any other status are left out, and null or empty input
        /// yields an empty list. Example: two Started forms and one Submitted form with no single
        /// header give [incomplete header, form, form, completed header, form], five entries.
        /// </summary>
        public void SetSource(List<APPFormExt> pItems, string pSingleHeader = "")
        {
            mItems = new List<object>();

            if (pItems != null && pItems.Count > 0)
            {
                if (!string.IsNullOrEmpty(pSingleHeader))
                {
                    var h = pSingleHeader;
                    mItems.Add(h);
                }

                //INCOMPLETE FORMS                
                var incompleteForms = pItems.Where(r => r.Status == "Started"
                       || r.Status == "Created").ToList();
                if (incompleteForms.Count > 0)
                {
                    if (string.IsNullOrEmpty(pSingleHeader))
                    {
                        var h = BookItCore.AppLocalization.Labels.form_incomplete_forms;
                        mItems.Add(h);
                    }
                    mItems.AddRange(incompleteForms);
                }

                //OUTDATED FORMS
                var outdatedForms = pItems.Where(r => r.Status == "Expired").ToList();
                if (outdatedForms.Count > 0)
                {
                    if (string.IsNullOrEmpty(pSingleHeader))
                    {
                        var h = BookItCore.AppLocalization.Labels.form_outdated_forms;
                        mItems.Add(h);
                    }
                    mItems.AddRange(outdatedForms);
                }

                //COMPLETED FORMS
                var completedForms = pItems.Where(r => r.Status == "Submitted").ToList();
                if (completedForms.Count > 0)
                {
                    if (string.IsNullOrEmpty(pSingleHeader))
                    {
                        var h = BookItCore.AppLocalization.Labels.form_completed_forms;
                        mItems.Add(h);
                    }
                    mItems.AddRange(completedForms);
                }
            }
        }

        public override int ViewTypeCount
        {
            // There are two row layouts: form rows and section rows.
            get { return 2; }
        }

        public override int GetItemViewType(int position)
        {
            var itemType = mItems[position];

            return itemType is DateTime ? TYPE_SECTION : TYPE_ITEM;
        }

        public override object this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// Header strings report id 0, and form rows report their TrackingId.
        /// </summary>
        public override long GetItemId(int position)
        {
            if (mItems[position] is string)
            {
                return 0;
            }

            var item = (mItems[position] as APPFormExt);
            return item.TrackingId;
        }

        /// <summary>
        /// Returns the same entry as the indexer.
        /// </summary>
        public object GetItemFromPosition(int position)
        {
            return mItems[position];
        }

        /// <summary>
        /// Each call inflates a new row. Form rows get a title, a date line, a status icon and an
        /// options spinner, while any other entry is shown as a centered section header.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var itemType = mItems[position];

            if (itemType is APPFormExt)
            {
                ViewHolder viewHolder = new ViewHolder();

                convertView = mInflater.Inflate(Resource.Layout.list_item_form_history, parent, false);
                viewHolder.tvItemTitle = convertView.FindViewById<ThemeTextView>(Resource.Id.tvItemTitle);
                viewHolder.tvItemDesc = convertView.FindViewById<ThemeTextView>(Resource.Id.tvItemDesc);
                viewHolder.tvItemExtraDesc = convertView.FindViewById<ThemeTextView>(Resource.Id.tvItemExtraDesc);
                viewHolder.ivItemImage = convertView.FindViewById<ImageView>(Resource.Id.ivItemImage);
                viewHolder.spnOptions = convertView.FindViewById<Spinner>(Resource.Id.spnOptions);
                convertView.Tag = viewHolder;

                var form = (itemType as APPFormExt);

                viewHolder.tvItemTitle.Type = LabelType.SubtitleText;
                viewHolder.tvItemTitle.Text = form.FormDescription;

                viewHolder.tvItemDesc.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
                viewHolder.tvItemExtraDesc.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);

                //Set Desc Msg - FALLBACK
                viewHolder.tvItemDesc.Text =
                    string.Format(BookItCore.AppLocalization.Messages.form_sent_to_client_blurb,
                    form.LastReminderOn.ToMonthDaySuffix(true));

                // The default line shows LastReminderOn. The branches below replace it with the
                // completion date for submitted forms and the expiry date for expired forms, but
                // only when that date is set.
                viewHolder.tvItemExtraDesc.Visibility = ViewStates.Gone;
                viewHolder.tvItemExtraDesc.Text = "";

                // The icon stays on the incomplete image for any form that is not Submitted or
                // Expired, and also for those two statuses when their date is missing.
                var imgFileName = "form_incomplete.png";

                //SET MODIFIED MSG FOR SUBMTTED FORMS
                if (form.Status == "Submitted")
                {
                    // A submitted form with no CompletedOn keeps the reminder text and the
                    // incomplete icon.
                    if (form.CompletedOn != null)
                    {
                        viewHolder.tvItemDesc.Text =
                            string.Format(BookItCore.AppLocalization.Labels.form_completed_date,
                                form.CompletedOn.Value.ToMonthDaySuffix(true));
                        imgFileName = "form_complete.png";
                    }
                }
                else if (form.Status == "Expired") //SET EXPIRED MSG
                {
                    if (form.ExpireOn != null)
                    {
                        viewHolder.tvItemDesc.Visibility = ViewStates.Visible;
                        // The expiry date uses the full month name, the day and a four-digit year,
                        // unlike the other lines, which use ToMonthDaySuffix.
                        viewHolder.tvItemDesc.Text =
                            string.Format(BookItCore.AppLocalization.Labels.form_expired_date,
                            form.ExpireOn.Value.ToString("MMMM d, yyyy"));
                        imgFileName = "form_expired.png";
                    }
                }

                //SET IMAGE
                var imgBytes = SharedCore.ResourceLoader.GetEmbeddedResourceBytes(
                        typeof(SharedCore.ResourceLoader).Assembly, "Icons." + imgFileName);
                // The icon is read from SharedCore's embedded resources under the "Icons." prefix.
                // When no bytes come back, the image view keeps whatever its layout defines.
                if (imgBytes != null)
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imgBytes))
                    {
                        // The stream is disposed right after decoding, and the decoded bitmap is
                        // what the image view keeps.
                        Android.Graphics.Bitmap bmpTemp = Android.Graphics.BitmapFactory.DecodeStream(ms);
                        viewHolder.ivItemImage.SetImageBitmap(bmpTemp);
                    }
                }

                //SET OPTIONS
                viewHolder.spnOptions.Background = mActivity.GetDrawable(Resource.Drawable.boxborder);
                // The spinner shows when the form can be viewed, or when it is Created or Started
                // and the company has the forms designer. These are the same conditions under
                // which SetOptions adds entries beyond the blank one.
                viewHolder.spnOptions.Visibility = ViewStates.Gone;

                //can view form? && (if created or started)
                if (form.CanViewForm || ((form.Status == "Created" || form.Status == "Started")
                     && BookItApp.CurrentCompany.HasFormsDesigner))
                {
                    viewHolder.spnOptions.Visibility = ViewStates.Visible;
                }

                //BIND OPTIONS
                var selectedPosition = viewHolder.spnOptions.SelectedItemPosition;

                viewHolder.spnOptions.SetSelection(selectedPosition, false);
                // Binding comes last, so the adapter and the ItemSelected handler attach to this
                // newly inflated spinner.
                SetOptions(viewHolder.spnOptions, form);
            }
            else
            {
                SectionViewHolder viewHolder = new SectionViewHolder();
                // Section rows are inflated without a parent view, and the entry is cast to string
                // for the header text.
                convertView = mInflater.Inflate(Resource.Layout.list_item_section, null);
                viewHolder.llSection = convertView.FindViewById<LinearLayout>(Resource.Id.llSection);
                viewHolder.tvSection = convertView.FindViewById<ThemeTextView>(Resource.Id.tvSection);
                convertView.Tag = viewHolder;

                viewHolder.tvSection.Text = (itemType as string);
                viewHolder.tvSection.Type = LabelType.Subtitle;
                viewHolder.tvSection.TextAlignment = TextAlignment.Center;
            }

            return convertView;
        }

        /// <summary>
        /// Builds a label-to-action dictionary and feeds its keys to a DropDownSpinnerAdapter. The
        /// selected position is mapped back through the same key list, so each label stays matched
        /// to its action. Dictionary.Add throws if two localized labels are equal. View, download
        /// (Submitted only) and share all require CanViewForm, while resend requires the forms
        /// designer and a Created or Started status.
        /// </summary>
        private void SetOptions(Spinner spinner, APPFormExt pForm)
        {
            //options                    
            Dictionary<string, Action> options = new Dictionary<string, Action>();
            // A blank label with a null action at position 0, so the selection event for the
            // spinner's initial position invokes nothing.
            options.Add("", null);

            // Can View
            if (pForm.CanViewForm)
            {
                options.Add(BookItCore.AppLocalization.Labels.form_view_form, () =>
                {
                    AuthWebviewActivity.OpenActivity(mActivity,
                        BookItCore.AppLocalization.Labels.appt_form, pForm.ViewerUrl);
                });

                if (pForm.Status == "Submitted")
                {
                    options.Add(BookItCore.AppLocalization.Labels.form_download_form, () =>
                    {
                        //start intent  (ude pdf hardcode)
                        Intent i = new Intent(Intent.ActionCreateDocument);
                        i.AddCategory(Intent.CategoryOpenable);
                        i.SetType("application/pdf");
                        i.PutExtra(Intent.ExtraTitle, pForm.PDFFileName);

                        // Before the document picker opens, the answer id is put on the activity's
                        // own intent and passed to ReplaceCurrentIntent, so it can be read back
                        // when the RESULT_FORM_PDF_DIR result arrives. AnswerId.Value throws if
                        // the id is null.
                        var c = mActivity.Intent;
                        c.PutExtra("answerId", pForm.AnswerId.Value);
                        ((BaseActivity)mActivity).ReplaceCurrentIntent(c);

                        // The picker lets the user choose where to create a PDF document,
                        // suggesting PDFFileName as its title.
                        mActivity.StartActivityForResult(i, BaseActivity.RESULT_FORM_PDF_DIR);
                    });
                }

                options.Add(BookItCore.AppLocalization.Labels.form_copy_form_url, () =>
                {
                    // Sends the viewer URL as plain text through the system share chooser, with an
                    // empty chooser title.
                    var shareIntent = new Intent(Intent.ActionSend);
                    shareIntent.SetType("text/plain");
                    shareIntent.PutExtra(Intent.ExtraText, pForm.ViewerUrl);
                    mActivity.StartActivity(Intent.CreateChooser(shareIntent, ""));
                });
            }

            //created or started can edit form assign
            if (BookItApp.CurrentCompany.HasFormsDesigner)
            {
                if (pForm.Status == "Created" ||
                    pForm.Status == "Started")
                {
                    options.Add(BookItCore.AppLocalization.Labels.form_resend_form_reminder, () =>
                    {
                        // The reminder request runs on a pool thread and its outcome is toasted on
                        // the UI thread. A null reply counts as a connection error, and otherwise
                        // the server's message is shown in success or error style.
                        ThreadPool.QueueUserWorkItem(async (state) =>
                        {
                            WebHandler wh = new WebHandler();
                            var ret = await wh.ResendFormReminder(BookItApp.Auth, pForm.TrackingId);
                            mActivity.RunOnUiThread(() =>
                            {
                                if (ret != null)
                                {
                                    if (ret.Success)
                                    {
                                        mActivity.ToastMessage(ret.Message, ToastMessageStatus.Success);
                                    }
                                    else
                                    {
                                        mActivity.ToastMessage(ret.Message,
                                            ToastMessageStatus.Error);
                                    }
                                }
                                else
                                {
                                    mActivity.ToastMessage(BookItCore.AppLocalization.Labels.common_connectionError,
                                        ToastMessageStatus.Error);
                                }
                            });
                        });
                    });
                }
            }

            List<string> keys = options.Select(r => r.Key).ToList();
            var adapter = new DropDownSpinnerAdapter(mActivity, keys);
            spinner.Adapter = adapter;
            // Every SetOptions call adds another ItemSelected handler to the spinner it is given.
            spinner.ItemSelected += (s, e) =>
            {
                var action = options[keys[e.Position]];
                action?.Invoke();
            };
        }
    }
}
