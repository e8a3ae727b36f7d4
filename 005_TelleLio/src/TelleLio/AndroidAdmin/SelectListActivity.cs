/*
 * Shows a list of SelectListItem entries passed in as JSON and returns the user's choice to the
 * caller as the activity result. OnCreate reads the extras, binds the list through
 * SelectListAdapter and wires the back and Done controls, and MListView_ItemClick handles taps. In
 * single-select mode one tap sends back the tapped item as JSON and closes the screen. In
 * multi-select mode taps build up mMultiSelectItems and mMultiSelectPositions, and Done sends back
 * the whole list. A "sender" extra, and mObject when set, is serialized back alongside the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Domain;
using TelleLio.AndroidAdmin.Helpers;
using BookItCore.AppLocalization;
using Newtonsoft.Json;

namespace TelleLio.AndroidAdmin
{
    /// <summary>
    /// Activity SelectListActivity
    /// </summary>
    /// <seealso cref="BookIt.AndroidAdmin.BaseActivity" />
    [Activity(Label = "Lannenix Client", Theme = "@style/MyAppTheme")]
    public class SelectListActivity : BaseActivity
    {

        private ListView mListView;
        private SelectListAdapter mListAdapter;
        private object mSender;
        private object mObject;

        /// <summary>
        /// Filled from the "items" extra; it stays null when that extra is empty, and then no
        /// adapter or click handler is attached.
        /// </summary>
        private List<SelectListItem> mItems  = null;
        /// <summary>
        /// Chosen items in multi-select mode, kept in step with mMultiSelectPositions: each pair is
        /// added and removed together, so one index refers to the same selection in both lists.
        /// </summary>
        public List<SelectListItem> mMultiSelectItems = null;
        public List<int> mMultiSelectPositions = null;
        /// <summary>
        /// Read from the "isMultiSelect" extra; a missing key reads as false, which gives
        /// single-select.
        /// </summary>
        private bool mIsMultiSelect = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RegisterSubclass(this);

            // Set our view from the "main" layout resource  
            SetContentView(Resource.Layout.layout_list);
            
            var currentTheme = BookItApp.Theme;

            mListView = FindViewById<ListView>(Resource.Id.layout_list_listview);
            var tvInstructions = FindViewById<ThemeTextView>(Resource.Id.layout_list_instructions_textview);
            tvInstructions.Visibility = ViewStates.Gone;

            // Find our toolbar
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.layout_list_toolbar);
            SetSupportActionBar(toolbar);
            toolbar.Title = "";
            
            var tvTitle = FindViewById<ThemeTextView>(Resource.Id.layout_list_title_textview);
            tvTitle.Type = LabelType.Subtitle;
            tvTitle.Text = "";

            ThemeHelper.SetViewColors(this,
                currentTheme.NavBarColor,
                currentTheme.NavBarTextColor, toolbar, false);

            var imgBack = FindViewById<ImageView>(Resource.Id.layout_list_back_imageview);
            imgBack.Clickable = true;
            imgBack.Enabled = true;
            // Back finishes without calling SetResult, so the caller gets the default canceled
            // result and no data.
            imgBack.Click += (s, e) =>
            {
                Finish();
            };
            var btnDone = FindViewById<Button>(Resource.Id.layout_list_done_button);
            btnDone.Text = Labels.common_doneBtn.ToUpper();
            btnDone.Typeface = currentTheme.SubtitleFont;
            // Done returns a result only once a tap has created the multi-select list; otherwise
            // it just finishes, like back. The list can be empty if every selection was toggled
            // off again, and then an empty JSON array is returned.
            btnDone.Click += (s, e) =>
            {
                //Pass data back
                if (mMultiSelectItems != null)
                {
                    var intent = new Intent();
                    intent.PutExtra("data", JsonConvert.SerializeObject(mMultiSelectItems));
                    if (mSender != null)
                    {
                        intent.PutExtra("sender", JsonConvert.SerializeObject(mSender));
                    }
                    if (mObject != null)
                    {
                        intent.PutExtra("object", JsonConvert.SerializeObject(mObject));
                    }
                    SetResult(Result.Ok, intent);
                }
                Finish();
            };

            mIsMultiSelect = Intent.Extras.GetBoolean("isMultiSelect");
            // In multi-select mode a tap never closes the screen, so Done is the only way to
            // return the result and is shown only in that mode.
            if (mIsMultiSelect)
            {
                btnDone.Visibility = ViewStates.Visible;
            }
            else
            {
                btnDone.Visibility = ViewStates.Gone;
            }

            var data = Intent.Extras.GetString("items");
            var instructions = Intent.Extras.GetString("instructions");
            string sender = Intent.Extras.GetString("sender");
            if (!string.IsNullOrEmpty(data))
            {
                mItems = JsonConvert.DeserializeObject<List<SelectListItem>>(data);
            }

            if (!string.IsNullOrEmpty(instructions))
            {
                tvInstructions.Visibility = ViewStates.Visible;
                tvInstructions.Text = instructions;
            }
            if (!string.IsNullOrEmpty(sender))
            {
                // Parsed into Json.NET's generic token form and serialized again when a result is
                // returned, so the caller gets back equivalent JSON.
                mSender = JsonConvert.DeserializeObject<object>(sender);
            }

            if (mItems != null)
            {
                mListAdapter = new SelectListAdapter(this, mItems);
                mListView.Adapter = mListAdapter;
                // Taps are handled only when items were supplied.
                mListView.ItemClick += MListView_ItemClick;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes mItems directly because the adapter was built on this same list.
            var item = mItems[e.Position];
            if (!mIsMultiSelect)
            {
                e.View.ShowSelectedView(false);

                //Pass data back
                Intent intent = new Intent();
                intent.PutExtra("data", JsonConvert.SerializeObject(item));
                if (mSender != null)
                {
                    intent.PutExtra("sender", JsonConvert.SerializeObject(mSender));
                }
                if (mObject != null)
                {
                    intent.PutExtra("object", JsonConvert.SerializeObject(mObject));
                }
                SetResult(Result.Ok, intent);
                Finish();
            }
            else
            {
                // Both lists are created on the first multi-select tap.
                if (mMultiSelectItems == null)
                {
                    mMultiSelectItems = new List<SelectListItem>();
                }
                if (mMultiSelectPositions == null)
                {
                    mMultiSelectPositions = new List<int>();
                }
                // Selections are matched by Id, so tapping a row that is already selected
                // deselects it.
                var index = mMultiSelectItems.FindIndex(x => x.Id == item.Id);
                if (index > -1)
                {
                    e.View.RemoveSelectedView();
                    // The stored entry is the same object taken from mItems, so Remove finds it;
                    // the position is removed by value, not by index.
                    mMultiSelectItems.Remove(item);
                    mMultiSelectPositions.Remove(e.Position);
                    return;
                }

                //If this is the None option remove all and show this items
                if (item.Id == 0)
                {
                    // An item with Id 0 is an exclusive choice: choosing it clears the highlight
                    // on every selected row still on screen, then both lists restart with only
                    // this item. With selections at positions 2 and 5, tapping Id 0 at position 0
                    // leaves the lists as [that item] and [0].
                    foreach (var position in mMultiSelectPositions.ToList())
                    {
                        // GetChildAt takes a visible-child index, so the stored adapter positions
                        // are offset by the first visible position; rows off screen have no child.
                        var childView = mListView.GetChildAt(position - mListView.FirstVisiblePosition);
                        childView?.RemoveSelectedView();
                    }

                    mMultiSelectItems = new List<SelectListItem>();
                    mMultiSelectPositions = new List<int>();

                    e.View.ShowSelectedView(true);

                    mMultiSelectItems.Add(item);
                    mMultiSelectPositions.Add(e.Position);
                    return;
                }

                // Choosing any other item first drops a selected Id 0 item; noneIndex is valid for
                // both lists because they are kept in step. Continuing the example, tapping an
                // item at position 3 leaves [that item] and [3].
                var noneIndex = mMultiSelectItems.FindIndex(x => x.Id == 0);
                if (noneIndex > -1)
                {
                    var itemToRemove = mMultiSelectItems.Where(x => x.Id == 0).First();
                    var nonePosition = mMultiSelectPositions[noneIndex];
                    mMultiSelectItems.Remove(itemToRemove);
                    mMultiSelectPositions.Remove(nonePosition);

                    var childView = mListView.GetChildAt(nonePosition - mListView.FirstVisiblePosition);
                    childView?.RemoveSelectedView();
                }

                // The new selection goes into both lists together, which keeps them paired.
                e.View.ShowSelectedView(true);

                mMultiSelectItems.Add(item);
                mMultiSelectPositions.Add(e.Position);
            }
        }
    }
}
