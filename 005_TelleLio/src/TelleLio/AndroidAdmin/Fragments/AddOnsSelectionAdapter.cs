/*
 * Lists the available add-ons as rows showing name, price, short description, an optional photo,
 * an add/remove button and a quantity spinner. A row counts as selected when the parent fragment's
 * mPreselectedItems holds an entry with the same AddOnId. Tapping the button asks the parent to
 * add or remove that add-on and then redraws the list. Spinner edits come back through
 * NumberChanged and are passed to the parent's ChangedQuantity by AddOnId. The item list is the
 * same List object the fragment passes in, so quantity writes made through either class are seen
 * by both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Fragments;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.Models.Models;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Registers itself as every row's spinner change delegate, so quantity edits from all rows
    /// arrive in one NumberChanged call keyed by the id set on that spinner.
    /// </summary>
    public class AddOnsSelectionAdapter : BaseAdapter<BIAddOn>, INumberSpinnerChangeDelegate
    {
        //PUBLIC
        public List<BIAddOn> mItems;
        public APPAppointmentItem mRequestItem;

        //PRIVATE
        Context mContext;
        /// <summary>
        /// Holds the selection state this adapter reads in GetView and receives every add/remove
        /// and quantity change.
        /// </summary>
        AddOnsSelectionFragment mParent;

        public AddOnsSelectionAdapter(Context pContext, AddOnsSelectionFragment pParent, List<BIAddOn> pData)
        {
            mContext = pContext;
            mItems = pData;
            mParent = pParent;
        }

        public List<BIAddOn> GetItems()
        {
            return mItems;
        }

        public BIAddOn GetItemFromPosition(int pPosition)
        {
            return mItems[pPosition];
        }

        public override BIAddOn this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        public override long GetItemId(int position)
        {
            // Row ids are add-on ids rather than positions.
            return mItems[position].AddOnId;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Only inflates when no recycled row is supplied; a reused row keeps its old state, so
            // every view below is set again for each position.
            if (convertView == null)
            {
                LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.home_item_selection_list, null);
            }

            // A position past the end of the list returns the view without filling it.
            if (mItems.Count > position)
            {
                var item = mItems[position];

                //START -> VIEW INITS
                var ivPhoto = convertView.FindViewById<ImageView>(Resource.Id.ivPhoto);
                var tvTitle = convertView.FindViewById<ThemeTextView>(Resource.Id.tvTitle);
                var tvPrice = convertView.FindViewById<ThemeTextView>(Resource.Id.tvPrice);
                var btnAdd = convertView.FindViewById<Button>(Resource.Id.btnAdd);
                var tvDescription = convertView.FindViewById<ThemeTextView>(Resource.Id.tvDescription);
                var ltQty = convertView.FindViewById<LinearLayout>(Resource.Id.ltAddOnQty);
                var numSpinner = convertView.FindViewById<NumberSpinner>(Resource.Id.numSpinner);

                tvTitle.Type = LabelType.SubtitleText;
                bool isAdded = false;
                if (mParent.mPreselectedItems != null && mParent.mPreselectedItems != null)
                {
                    // Matched by AddOnId because the preselected entries are deep copies made by
                    // the fragment, not the same objects as these items.
                    if (mParent.mPreselectedItems.Any(x => x.AddOnId == item.AddOnId))
                    {
                        isAdded = true;
                    }
                }

                tvTitle.Type = LabelType.TitleText;
                tvPrice.Type = LabelType.SubtitleText;

                tvTitle.Text = item.Name;
                tvPrice.Text = StringFormatHelper.GetCurrency(item.Price);
                tvDescription.Text = item.ShortDescription;

                // Selected rows get a transparent, outlined "Remove" button; the rest get a filled
                // "+ Add" button.
                if (isAdded)
                {
                    btnAdd.Text = Labels.common_remove;
                    GradientDrawable shape = new GradientDrawable();
                    shape.SetColor((int)Color.Transparent);
                    shape.SetStroke(1, Color.LightGray);
                    shape.SetShape(ShapeType.Rectangle);
                    btnAdd.Background = shape;
                    btnAdd.SetTextColor(Color.LightGray);
                    btnAdd.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
                    // SetTextSize is given pixels, so 10 dp is converted first; at a density
                    // factor of 2 that is 20 px.
                    btnAdd.SetTextSize(Android.Util.ComplexUnitType.Px, StaticHelper.ConvertDpToPixels((float)10.0, mContext));
                }
                else
                {
                    btnAdd.Text = "+ " + Labels.common_add;
                    var btnColor = Color.ParseColor("#9ccc65");
                    GradientDrawable shape = new GradientDrawable();
                    shape.SetColor((int)btnColor);
                    shape.SetStroke(1, btnColor);
                    shape.SetShape(ShapeType.Rectangle);
                    btnAdd.Background = shape;
                    btnAdd.SetTextColor(Color.White);
                    btnAdd.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
                    btnAdd.SetTextSize(Android.Util.ComplexUnitType.Px, StaticHelper.ConvertDpToPixels((float)10.0, mContext));
                }

                LocalOnClickListener btnAddClickEvent = new LocalOnClickListener();
                // The lambda captures this render's isAdded, so a tap toggles against the state on
                // screen, and NotifyDataSetChanged runs GetView again to redraw the button.
                btnAddClickEvent.HandleOnClick = () =>
                {
                    mParent.AddRemoveAddOn(item, !isAdded);
                    NotifyDataSetChanged();
                };
                btnAdd.SetOnClickListener(btnAddClickEvent);

                if (!String.IsNullOrEmpty(item.Photo))
                {
                    ivPhoto.Visibility = ViewStates.Visible;
                    // The base64 text is decoded here, but the bitmap is decoded on a new thread
                    // and set through RunOnUiThread, which needs mContext to be an Activity; if
                    // decoding returns null the image view is left unchanged.
                    var imageBytes = Convert.FromBase64String(item.Photo);
                    new System.Threading.Thread(new System.Threading.ThreadStart(() => 
                    {
                        var bitMap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                        ((Activity)mContext).RunOnUiThread(()=> {
                            if (bitMap != null)
                            {
                                ivPhoto.SetImageBitmap(bitMap);
                            }
                        });
                    })).Start();
                }
                else
                {
                    ivPhoto.Visibility = ViewStates.Gone;
                }
                
                numSpinner.Visibility = ViewStates.Gone;

                numSpinner.Visibility = ViewStates.Visible;
                // Tying the spinner to the add-on id is what lets NumberChanged find the item
                // again.
                numSpinner.SetObjectId(item.AddOnId);
                numSpinner.SetValue(item.QuantityPurchased);
                numSpinner.EnableDropDown(null);
                numSpinner.SetChangeDelegate(this);
                //END -> VIEW INITS

            }
            return convertView;
        }

        public void NumberChanged(long pObjRefId, long pNumber)
        {
            //NumberSpinner number changed
            var item = mItems.Where(x => x.AddOnId == pObjRefId).FirstOrDefault();
            // An id not in the list is ignored.
            if (item != null)
            {
                mParent.ChangedQuantity(item, pNumber);
            }
        }
    }
}
