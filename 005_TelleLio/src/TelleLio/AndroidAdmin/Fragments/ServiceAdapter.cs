/*
 * Feeds a list view with APPService rows that show the name, the short and optional full
 * description, price, length, photo and a favorite heart. Data arrives through SetData, which
 * filters a given list by location, or through GetByLocationAndCategory, which loads the company's
 * services itself. Both look up the favorites of the user in BookItApp.Auth, replace mItems and
 * call NotifyDataSetChanged. GetView rebinds each possibly recycled row from its item. The
 * favorite and expanded-description toggles are stored on the APPService objects, and favorite
 * changes are saved by MarkFavorite on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Domain;
using TelleLio.AndroidAdmin.Listeners;
using TelleLio.AndroidAdmin.Helpers;
using System.Threading.Tasks;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;

namespace TelleLio.AndroidAdmin.Fragments
{
    public class ServiceAdapter : BaseAdapter<APPService>
    {
        /// <summary>
        /// Backing list read by Count, the indexer and GetView; SetData and
        /// GetByLocationAndCategory replace it with a new list rather than editing it.
        /// </summary>
        private List<APPService> mItems;
        private Context mContext;
        private long mSelectedLocationId;
        private const int mMaxShowDescLength = 128;
        /// <summary>
        /// Services whose ids appear here are drawn at 0.4 alpha and disabled; null or empty means
        /// every row is enabled.
        /// </summary>
        private List<long> mDisableServiceIds;

        public ServiceAdapter(Context pContext, List<APPService> pItems, long pLocationId = 0, List<long> pDisableServiceIds = null)
        {
            mContext = pContext;
            // Assigns a new LocalAuth built from the package name to the shared BookItApp.Auth, so
            // every later UserId and CompanyId read in this adapter, or anywhere else that reads
            // BookItApp.Auth, goes through it.
            BookItApp.Auth = new LocalAuth(mContext.PackageName);


            // A null list leaves the adapter empty and skips the favorite lookup.
            if (pItems == null)
            {
                mItems = new List<APPService>();
            }
            else
            {
                // SetData is async void and is not awaited, so mItems stays empty until its first
                // await finishes.
                mItems = new List<APPService>();
                SetData(pItems, pLocationId);
            }

            mDisableServiceIds = pDisableServiceIds;
        }

        /// <summary>
        /// Favorite flags are written onto the passed APPService objects themselves, because the
        /// Select returns the same instances. Example: with pLocationId 5, a service whose
        /// Locations hold ids 3 and 5 is kept and one with only 3 is dropped; zero or a negative id
        /// keeps all services.
        /// </summary>
        public async void SetData(List<APPService> pItems, long pLocationId = 0)
        {
            //if pLocationId is not zero, that means localtion selected
            var filteredByLocation = pItems;
            if (pLocationId > 0)
            {
                filteredByLocation = pItems.Where(x => x.Locations.Any(l => l.LocationId == pLocationId)).ToList();
            }

            //get the favorite items
            try
            {
                // If creating the user service, loading the user or reading its favorites throws,
                // the catch still shows the location-filtered list, only without favorite flags.
                var userService = await APPUserService.NewService();
                var user = await userService.GetWithChildren(BookItApp.Auth.UserId, true);
                mItems = filteredByLocation.Select(c =>
                {
                    c.IsFavorite = user.FavoriteServices.Any(x => x.ServiceId == c.ServiceId);
                    return c;
                }).ToList();
            }
            catch (Exception)
            {
                mItems = filteredByLocation.ToList();
            }
            // Called on both paths so the list view redraws from the new mItems.
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Unlike SetData, nothing here is caught, so a failed load reaches the awaiting caller and
        /// mItems keeps its old contents.
        /// </summary>
        public async Task GetByLocationAndCategory(long pLocationId, long pCategoryId)
        {
            var services = await (await APPServiceService.NewService()).GetAllWithChildren(x => x.CompanyId == BookItApp.Auth.CompanyId, true);
            var userService = await APPUserService.NewService();
            var user = await userService.GetWithChildren(BookItApp.Auth.UserId, true);

            var items = new List<APPService>();
            // Category id 0 means the favorites view: only services found in the user's
            // FavoriteServices are kept, and all are flagged favorite. Any other id keeps that
            // category's services and flags each one by lookup.
            if (pCategoryId == 0)
            {
                items = services.Where(x => user.FavoriteServices.Any(s => x.ServiceId == s.ServiceId))
                    .Select(c =>
                    {
                        c.IsFavorite = true;
                        return c;
                    }).ToList();
            }
            else
            {
                items = services.Where(x => x.ServiceCategoryId == pCategoryId)
                        .Select(c =>
                        {
                            c.IsFavorite = user.FavoriteServices.Any(x => x.ServiceId == c.ServiceId);
                            return c;
                        }).ToList();
            }

            //if pLocationId is not zero, that means localtion selected
            if (pLocationId > 0)
            {
                // Location filtering runs after the category step, so category 0 with location 5
                // shows only the favorites offered at location 5.
                items = items.Where(x => x.Locations.Any(l => l.LocationId == pLocationId)).ToList();
            }

            ((Activity)mContext).RunOnUiThread(new Action(() => {

                // The list swap and redraw are posted to the UI thread, where the list view reads
                // mItems, so mContext must be an Activity.
                mItems = items;
                NotifyDataSetChanged();

            }));
        }
        public override int Count
        {
            get
            {
                return mItems.Count;
            }
        }

        public override APPService this[int position]
        {
            get
            {
                return mItems[position];
            }
        }

        /// <summary>
        /// Returns the ServiceId rather than the position, so the id names the service itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return mItems[position].ServiceId;
        }

        public APPService GetService(int position)
        {
            return mItems[position];
        }

        /// <summary>
        /// Reuses convertView when the list supplies one and inflates row_service_item otherwise. A
        /// recycled row keeps whatever the previous item set, so every visual property below is set
        /// again on each call.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.row_service_item, null);
            }

            ThemeHelper.SetCustomFont(convertView.FindViewById<ViewGroup>(Resource.Id.layout), mContext);

            var item = mItems[position];

            //set disable style if exist
            convertView.Alpha = 1;
            convertView.Enabled = true;
            // Alpha and Enabled are reset just above so that a recycled row does not keep an
            // earlier service's disabled look.
            if (mDisableServiceIds != null && mDisableServiceIds.Count > 0 && mDisableServiceIds.Contains(item.ServiceId))
            {
                convertView.Alpha = (float)0.4;
                convertView.Enabled = false;
            }

            var tvServiceName = convertView.FindViewById<ThemeTextView>(Resource.Id.tvServiceName);
            tvServiceName.Type = LabelType.SubtitleText;
            tvServiceName.SetTextColor(Color.Black);


            var tvServiceShortDesc = convertView.FindViewById<TextView>(Resource.Id.tvServiceShortDesc);
            var tvServiceDesc = convertView.FindViewById<TextView>(Resource.Id.tvServiceDesc);
            var tvServiceTimeLength = convertView.FindViewById<TextView>(Resource.Id.tvServiceTimeLength);
            var tvServicePrice = convertView.FindViewById<TextView>(Resource.Id.tvServicePrice);
            var ivServicePhoto = convertView.FindViewById<ImageView>(Resource.Id.ivServicePhoto);
            var ivFavorite = convertView.FindViewById<ImageView>(Resource.Id.ivFav);
            var btnReadMoreServiceDesc = convertView.FindViewById<Button>(Resource.Id.btnReadMoreServiceDesc);

            tvServiceName.Text = item.Name;

            tvServiceShortDesc.Text = item.ShortDescription;
            tvServiceShortDesc.Clickable = false;

            // Cleared here; the description branches below fill this view only when the item is
            // expanded.
            tvServiceDesc.Text = "";
            tvServicePrice.Text = StringFormatHelper.GetCurrency(item.Price);
            tvServiceTimeLength.Text = StringFormatHelper.GetTimeLength(item.LengthMins);

            //favorite button
            ivFavorite.Clickable = true;
            ivFavorite.Enabled = true;
            var favorite_highlight = Color.ParseColor("#FF4182");
            // Mutate gives each heart its own drawable state, so the pink color filter is not
            // shared with other uses of the same resource.
            var outlineHeart = ContextCompat.GetDrawable(mContext, Resource.Drawable.favorite_border_24px).Mutate();
            outlineHeart.SetColorFilter(new PorterDuffColorFilter(favorite_highlight, PorterDuff.Mode.SrcIn));
            var filledHeart = ContextCompat.GetDrawable(mContext, Resource.Drawable.favorite_24px).Mutate();
            filledHeart.SetColorFilter(new PorterDuffColorFilter(favorite_highlight, PorterDuff.Mode.SrcIn));

            ivFavorite.SetImageDrawable(outlineHeart);
            // A fresh listener is attached on every bind and replaces the old one, so a recycled
            // row acts on its current item. The icon flips at once, and saving the new flag is
            // left to MarkFavorite.
            var favOnClick = new LocalOnClickListener
            {
                HandleOnClick = () =>
                {
                    item.IsFavorite = !(item.IsFavorite);

                    MarkFavorite(item);
                    if (item.IsFavorite)
                    {
                        ivFavorite.SetImageDrawable(filledHeart);
                    }
                    else
                    {
                        ivFavorite.SetImageDrawable(outlineHeart);
                    }
                }
            };
            ivFavorite.SetOnClickListener(favOnClick);

            // Shows the stored favorite state and overrides the outline set above.
            if (item.IsFavorite)
            {
                ivFavorite.SetImageDrawable(filledHeart);
            }
            else
            {
                ivFavorite.SetImageDrawable(outlineHeart);
            }


            if (item.PhotoData != null)
            {
                ivServicePhoto.Visibility = ViewStates.Visible;
                ivServicePhoto.ClipToOutline = true;
                // Each bind decodes the photo bytes on a new thread so the UI thread is not
                // blocked. The bitmap is applied back on the UI thread, and bytes that do not
                // decode to a bitmap leave the image view unchanged.
                new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    var bitmap = BitmapFactory.DecodeByteArray(item.PhotoData, 0, item.PhotoData.Length);
                    ((Activity)mContext).RunOnUiThread(new Action(() =>
                    {
                        if (bitmap != null)
                            ivServicePhoto.SetImageBitmap(bitmap);
                    }));
                })).Start();
            }
            else
            {
                // Without photo data the image view is removed from the layout entirely.
                ivServicePhoto.Visibility = ViewStates.Gone;
            }

            btnReadMoreServiceDesc.Visibility = ViewStates.Gone;
            // The read-more button appears only for a non-blank Description. The expanded flag
            // lives on the item, so a row scrolled away and back opens in the same state.
            if (!string.IsNullOrWhiteSpace(item.Description))
            {
                btnReadMoreServiceDesc.Visibility = ViewStates.Visible;
                if (item.IsDescriptionExpanded)
                {
                    tvServiceShortDesc.Text = item.ShortDescription;
                    tvServiceDesc.Text = item.Description;

                    btnReadMoreServiceDesc.Text = BookItCore.AppLocalization.Labels.common_readLess;
                    var arrowUp = ContextCompat.GetDrawable(mContext, Resource.Drawable.arrow_drop_up_black_24dp);
                    arrowUp.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                    arrowUp.SetBounds(0, 0, (int)arrowUp.IntrinsicWidth, (int)arrowUp.IntrinsicHeight);
                    btnReadMoreServiceDesc.SetCompoundDrawables(arrowUp, null, null, null);
                }
                else
                {
                    tvServiceShortDesc.Text = item.ShortDescription;
                    tvServiceDesc.Text = "";

                    btnReadMoreServiceDesc.Text = BookItCore.AppLocalization.Labels.common_readMore;
                    var arrowDown = ContextCompat.GetDrawable(mContext, Resource.Drawable.arrow_drop_down_black_24dp);
                    arrowDown.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                    arrowDown.SetBounds(0, 0, (int)arrowDown.IntrinsicWidth, (int)arrowDown.IntrinsicHeight);
                    btnReadMoreServiceDesc.SetCompoundDrawables(arrowDown, null, null, null);
                }
            }
            else
            {
                btnReadMoreServiceDesc.Visibility = ViewStates.Gone;
                tvServiceShortDesc.Text = item.ShortDescription;
                // With no full description, this view stays visible but holds the empty text set
                // earlier.
                tvServiceDesc.Visibility = ViewStates.Visible;
            }

            btnReadMoreServiceDesc.TextSize = 10;
            // Toggles the item's expanded flag and updates only this row's views, mirroring the
            // bind branches above instead of calling NotifyDataSetChanged. It is attached even
            // without a description, but the button is then hidden.
            var readOnClick = new LocalOnClickListener
            {
                HandleOnClick = () =>
                {
                    item.IsDescriptionExpanded = !(item.IsDescriptionExpanded);
                    btnReadMoreServiceDesc.Visibility = ViewStates.Visible;
                    if (item.IsDescriptionExpanded)
                    {
                        tvServiceShortDesc.Text = item.ShortDescription;
                        tvServiceDesc.Text = item.Description;
                        btnReadMoreServiceDesc.Text = BookItCore.AppLocalization.Labels.common_readLess;
                        var arrowUp = ContextCompat.GetDrawable(mContext, Resource.Drawable.arrow_drop_up_black_24dp);
                        arrowUp.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                        arrowUp.SetBounds(0, 0, (int)arrowUp.IntrinsicWidth, (int)arrowUp.IntrinsicHeight);
                        btnReadMoreServiceDesc.SetCompoundDrawables(arrowUp, null, null, null);
                    }
                    else
                    {
                        tvServiceShortDesc.Text = item.ShortDescription;
                        tvServiceDesc.Text = "";
                        btnReadMoreServiceDesc.Text = BookItCore.AppLocalization.Labels.common_readMore;
                        var arrowDown = ContextCompat.GetDrawable(mContext, Resource.Drawable.arrow_drop_down_black_24dp);
                        arrowDown.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                        arrowDown.SetBounds(0, 0, (int)arrowDown.IntrinsicWidth, (int)arrowDown.IntrinsicHeight);
                        btnReadMoreServiceDesc.SetCompoundDrawables(arrowDown, null, null, null);
                    }
                }
            };
            btnReadMoreServiceDesc.SetOnClickListener(readOnClick);

            return convertView;

        }

        /// <summary>
        /// Mark favorite/unfavorite
        /// </summary>
        /// <param name="pItem"></param>
        public void MarkFavorite(APPService pItem)
        {
            // Returns at once because the async delegate runs on a pool thread. The delegate saves
            // whatever IsFavorite holds, which the click handler has already flipped, through
            // DataHelper.FavoriteService.
            ThreadPool.QueueUserWorkItem(new WaitCallback(async delegate
            {
                await DataHelper.FavoriteService(BookItApp.Auth, pItem.ServiceId, pItem.IsFavorite);

                ((Activity)mContext).RunOnUiThread(new Action(() =>
                {
                    // IsFavorite is read again after the save, so the toast reports the flag as it
                    // stands at that moment, filled into the localized message with the service
                    // name.
                    if (pItem.IsFavorite)
                    {
                        var message = string.Format(BookItCore.AppLocalization.Messages.svc_addedToFavorites, pItem.Name);
                        ((Activity)mContext).ToastMessage(message, ToastMessageStatus.Success, ToastLength.Short);
                    }
                    else
                    {
                        var message = string.Format(BookItCore.AppLocalization.Messages.svc_removeFromFavorites, pItem.Name);
                        ((Activity)mContext).ToastMessage(message, ToastMessageStatus.Success, ToastLength.Short);
                    }
                }));

            }));
        }
    }
}
