using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin;
using SharedCore.Domain;
using SharedCore.Helpers;
using static Android.Views.View;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Lists the classes of a location, grouped under date section headers
    /// </summary>
    public class ClassesAdapter : BaseAdapter<object>
    {
        #region Private Variables

        /// <summary>
        /// ViewHolder objects
        /// </summary>

        private class SectionViewHolder : Java.Lang.Object
        {
            public LinearLayout llSection;
            public ThemeTextView tvSection;
        }

        private class ClassViewHolder : Java.Lang.Object
        {
            public ThemeTextView tvStartTime;
            public ThemeTextView tvEndTime;
            public ThemeTextView tvClassName;
            public ThemeTextView tvInstructorName;
            public ImageView ivStatusIcon;
        }

        private LayoutInflater mInflater;
        private List<object> mItems;

        // View types
        private static int TYPE_ITEM = 0;
        private static int TYPE_SECTION = 1;

        private bool mEndOfPosts = false;
        private bool mNewDataLoading = false;

        // Used to filter the classes by location
        private long mLocationId;
        private Context mContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Classes from other locations are dropped, and a day whose classes are all at other
        /// locations gets no header. An empty or fully filtered list gives Count 0.
        /// </summary>
        public ClassesAdapter(Context pContext, List<APPClassSchedule> pItems, long pLocationId)
        {
            mInflater = (LayoutInflater)pContext.GetSystemService(Context.LayoutInflaterService);
            mContext = pContext;
            mLocationId = pLocationId;
            // Copy all the dates together
            var dates = pItems.Select(x => x.Date.Date).Distinct().OrderBy(x => x).ToList();
            // Get a list of all casses between two dates in the same day, also sorting by start date
            var classesByDate = pItems
                .Where(x => x.LocationId == pLocationId)
                .OrderBy(x => x.Date)
                .ThenBy(x => x.StartTime)
                .GroupBy(x => x.Date.Date)
                .ToDictionary(k => k.Key, v => v.ToList());

            mItems = new List<object>();

            // Header and class order depends on the dictionary listing keys in insertion order.
            // GroupBy keeps first-seen order, and the input is already sorted by Date, so the
            // headers come out in ascending date order.
            foreach(var kvp in classesByDate)
            {
                // Each day's date goes in boxed as a DateTime ahead of its classes;
                // GetItemViewType and GetView treat any DateTime entry as a header. For example,
                // two classes on one day give [date, class, class].
                mItems.Add(kvp.Key.Date);
                mItems.AddRange(kvp.Value);
            }



        }

        #endregion
        #region Item Placement Stuffs

        /// <summary>
        /// Returns the number of view types that this adapter uses/returns
        /// In our case, this should be either a section header or a class type
        /// </summary>
        public override int ViewTypeCount { get { return 2; } }

        /// <summary>
        /// Used to get the view based on the type returned in `GetItemViewType`
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override int GetItemViewType(int position)
        {
            // Get item to check type
            var item = mItems[position];

            // The returned values must lie between 0 and ViewTypeCount - 1, which is why only 0
            // and 1 are used.
            if (item is DateTime)
            {
                return TYPE_SECTION;
            }

            return TYPE_ITEM;
        }

        public APPClassSchedule GetItemFromPosition(int pPosition)
        {
            // Get item to check type
            var item = mItems[pPosition];

            if (item is DateTime)
            {
                // Header rows have no class, so callers must check for null before using the
                // result.
                return null;
            }

            return mItems[pPosition] as APPClassSchedule;
        }

        /// <summary>
        /// Check this for notes about why we override the `object this[int position]` method 
        /// https://stackoverflow.com/questions/3172907/typeerror-getview-must-not-return-null-when-using-custombaseadapter-to-retriev
        /// </summary>
        public override object this[int position] => mItems[position];

        /// <summary>
        /// Get total items
        /// </summary>
        public override int Count => mItems.Count;

        public override long GetItemId(int position)
        {
            // Get item to check type
            var item = mItems[position];
            if (item is DateTime)
            {
                // Every header row reports the same id of 0.
                return 0;
            }
            return (mItems[position] as APPClassSchedule).ClassId;
        }

        /// <summary>
        /// This modifies what we return from the `GetView` method. We have 2 different view types:
        /// 1) Section headers for a date
        /// 2) Classes scheduled on that date
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            var item = mItems[position];

            if (item is DateTime)// It's a date, make a date section header
            {
                var date = (DateTime)item;

                string section = date.GetWeekdayMonthDayLong();

                SectionViewHolder holder = new SectionViewHolder();

                // ListView only passes back a convertView of the same view type, so its Tag holds
                // a SectionViewHolder here.
                if (view == null)
                {
                    view = mInflater.Inflate(Resource.Layout.lvitem_section, null);

                    holder.llSection = view.FindViewById<LinearLayout>(Resource.Id.llSection);
                    holder.tvSection = view.FindViewById<ThemeTextView>(Resource.Id.tvSection);

                    view.Tag = holder;
                }
                else
                {
                    holder = view.Tag as SectionViewHolder;
                }

                holder.tvSection.Text = section;
                holder.tvSection.Type = LabelType.SubtitleText;

                // The border is rebuilt on every bind with a 3-pixel stroke in the theme's primary
                // colour.
                var shape = new GradientDrawable();
                shape.SetShape(ShapeType.Rectangle);
                shape.SetStroke(3, BookItApp.Theme.PrimaryColor);

                holder.llSection.Background = shape;
            }
            else // It's a class, add all the row values
            {
                var cItem = item as APPClassSchedule;
                ClassViewHolder holder = new ClassViewHolder();
                if (view == null)
                {
                    view = mInflater.Inflate(Resource.Layout.lvitem_class, null);
                    holder.tvStartTime = view.FindViewById<ThemeTextView>(Resource.Id.tvStartTime);
                    holder.tvEndTime = view.FindViewById<ThemeTextView>(Resource.Id.tvEndTime);
                    holder.tvClassName = view.FindViewById<ThemeTextView>(Resource.Id.tvClassName);
                    holder.tvInstructorName = view.FindViewById<ThemeTextView>(Resource.Id.tvInstructorName);
                    holder.ivStatusIcon = view.FindViewById<ImageView>(Resource.Id.ivStatusIcon);
                    view.Tag = holder;
                }
                else
                {
                    // A recycled row of this type was built in the branch above, so its Tag holds
                    // a ClassViewHolder.
                    holder = view.Tag as ClassViewHolder;
                }

                var startTime = cItem.StartTime.Get12HrTime();

                holder.tvStartTime.Text = startTime;

                var endTime = cItem.EndTime.Get12HrTime();

                holder.tvEndTime.Text = endTime;
                
                holder.tvClassName.Type = LabelType.SubtitleText;
                holder.tvClassName.Text = cItem.ClassName;
                holder.tvInstructorName.Text = cItem.StaffName;
                // A recycled row may still show the icon from an earlier class, so it is hidden
                // first and only shown again for a cancelled or completed class.
                holder.ivStatusIcon.Visibility = ViewStates.Gone;

                // Cancelled is checked before complete, so a class flagged as both shows only the
                // cancelled marker.
                if(cItem.IsCancelled)
                {
                    holder.ivStatusIcon.Visibility = ViewStates.Visible;
                    // Mutate gives this row its own drawable state, so the colour filter does not
                    // tint other uses of the same resource.
                    var drawable = mContext.GetDrawable(TelleLio.AndroidAdmin.Resource.Drawable.baseline_block_white_18).Mutate();
                    drawable.SetColorFilter(BookItApp.Theme.BGError, PorterDuff.Mode.SrcIn);
                    holder.ivStatusIcon.SetImageDrawable(drawable);
                }
                else if(cItem.IsComplete)
                {
                    holder.ivStatusIcon.Visibility = ViewStates.Visible;
                    var drawable = mContext.GetDrawable(TelleLio.AndroidAdmin.Resource.Drawable.baseline_check_white_18).Mutate();
                    drawable.SetColorFilter(BookItApp.Theme.BGSuccess, PorterDuff.Mode.SrcIn);
                    holder.ivStatusIcon.SetImageDrawable(drawable);
                }
            }

            return view;
        }

        #endregion
    }
}
