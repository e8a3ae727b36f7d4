/*
 * Supplies list rows for company services, marking each one as a favorite of the signed-in user
 * and optionally narrowing the list by location and category. SetData or GetByLocationAndCategory
 * loads the services asynchronously, replaces mItems as a whole and asks the list to redraw on the
 * UI thread. GetView then builds each row from one APPService. The favorite and read-more toggles
 * change that APPService object itself, so the state stays with the service when a row view is
 * recycled. MarkFavorite saves a favorite change in the background and shows a toast afterwards.
 * mContext is cast to Activity in several places, so it has to be an Activity.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;
using TelleLio.AndroidAdmin.Listeners;
using Newtonsoft.Json;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static BookItCore.AppLibrary;
using BookItCore.AppLocalization;

namespace TelleLio.AndroidAdmin.Adapters
{
    public class ServiceAdapter : BaseAdapter<APPService>
    {
        /// <summary>
        /// Backing list for the indexer, Count, GetItemId and GetView; the loaders assign a new
        /// list instead of editing this one.
        /// </summary>
        List<APPService> mItems = new List<APPService>();
        Context mContext;
        long mSelectedLocationId;

        private const int mMaxShowDescLength = 128;
        /// <summary>
        /// Services whose ids appear here are drawn at 0.4 alpha and disabled; null or an empty
        /// list leaves every row enabled.
        /// </summary>
        private List<long> mDisableServiceIds;

        public ServiceAdapter(Context pContext, List<APPService> pItems, long pLocationId = 0, List<long> pDisableServiceIds = null)
        {
            mContext = pContext;
            // Replaces the app-wide BookItApp.Auth. SetData and GetByLocationAndCategory read
            // UserId and CompanyId from it, so this assignment has to come before SetData below.
            BookItApp.Auth = new SharedCore.AuthServices.LocalAuth(mContext.PackageName);

            if (pItems == null)
            {
                mItems = new List<APPService>();
            }
            else
            {
                // SetData replaces mItems only after its awaits; until then the list is empty.
                SetData(pItems, pLocationId);
            }

            mDisableServiceIds = pDisableServiceIds;
        }

        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions. It sets IsFavorite
        /// directly on the APPService objects that were passed in, not on copies.
        /// </summary>
        public async void SetData(List<APPService> pItems, long pLocationId = 0)
        {
            List<APPService> filteredByLocation = pItems;
            // Keeps a service if any of its locations has this id; for example, pLocationId 3
            // keeps a service at {1, 3} and drops one at {2}. An id of 0 or below keeps every
            // service.
            if (pLocationId > 0)
            {
                filteredByLocation = pItems.Where(x => x.Locations.Any(l => l.LocationId == pLocationId)).ToList();
            }

            try
            {
                APPUserService userSvc = await APPUserService.NewService();
                var user = await userSvc.GetWithChildren(BookItApp.Auth.UserId, true);

                // The Select lambda writes IsFavorite onto each service, and ToList makes it run
                // exactly once per service.
                mItems = filteredByLocation.Select(c => { c.IsFavorite = user.FavoriteServices.Any(x => x.ServiceId == c.ServiceId); return c; }).ToList();
            }
            catch (Exception)
            {
                // If loading the user fails, the filtered list is still shown, and each IsFavorite
                // keeps whatever value it had before.
                mItems = filteredByLocation.ToList();
            }
            ((Activity)mContext).RunOnUiThread(() => NotifyDataSetChanged());
        }

        /// <summary>
        /// Loads every service of the current company, then filters by category and location. It
        /// has no try/catch, so load errors reach the awaiting caller. mItems is assigned inside
        /// the UI-thread callback, so the list changes only on that thread.
        /// </summary>
        public async Task GetByLocationAndCategory(long pLocationId, long pCategoryId)
        {
            APPServiceService svc = await APPServiceService.NewService();

            APPUserService userSvc = await APPUserService.NewService();
            var user = await userSvc.GetWithChildren(BookItApp.Auth.UserId, true);

            var items = await svc.GetAllWithChildren(x => x.CompanyId == BookItApp.Auth.CompanyId, true);

            var filteredByCat = new List<APPService>();
            if (pCategoryId == 0)
            {
                // Category 0 means the favorites view: only services in the user's
                // FavoriteServices are kept, and each is flagged as a favorite.
                filteredByCat = items.Where(x => user.FavoriteServices.Any(s => x.ServiceId == s.ServiceId)).Select(c => { c.IsFavorite = true; return c; }).ToList(); ;
            } else
            {
                // For any other category, only services with that ServiceCategoryId are kept, and
                // IsFavorite is worked out per service from the user's favorites.
                filteredByCat = items.Where(x => x.ServiceCategoryId == pCategoryId).Select(c => { c.IsFavorite = user.FavoriteServices.Any(x => x.ServiceId == c.ServiceId); return c; }).ToList(); ;
            }
            

            var filteredByLocation = filteredByCat;
            // Same location rule as SetData, applied after the category filter.
            if (pLocationId > 0)
            {
                filteredByLocation = filteredByCat.Where(x => x.Locations.Any(l => l.LocationId == pLocationId)).ToList();
            }

            ((Activity)mContext).RunOnUiThread(() => { mItems = filteredByLocation; NotifyDataSetChanged(); });
        }

        public override APPService this[int position]
        {
            get { return mItems[position]; }
        }

        public override int Count
        {
            get { return mItems.Count; }
        }

        /// <summary>
        /// Returns the service's own id, not the row position. This is the same value GetView
        /// checks against mDisableServiceIds.
        /// </summary>
        public override long GetItemId(int position)
        {
            return mItems[position].ServiceId;
        }

        public APPService GetService(int position)
        {
            return mItems[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled convertView can still hold another service's texts, alpha, listeners and
            // images. That is why the code below sets or resets each of them on every call.
            if (convertView == null)
            {
                LayoutInflater inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.element_service, null);
            }
            ThemeHelper.SetCustomFont(convertView.FindViewById<ViewGroup>(Resource.Id.rlServiceElement), mContext);

            APPService item = mItems[position];
            // Alpha and Enabled are reset here because a recycled view may have been dimmed for a
            // disabled service.
            convertView.Alpha = 1;
            convertView.Enabled = true;
            if (mDisableServiceIds != null && mDisableServiceIds.Count > 0)
            {
                if (mDisableServiceIds.Contains(item.ServiceId))
                {
                    convertView.Alpha = 0.4f;
                    convertView.Enabled = false; ;
                }
            }

            var tvServiceName = convertView.FindViewById<ThemeTextView>(Resource.Id.tvServiceName);
            tvServiceName.Type = LabelType.SubtitleText;
            tvServiceName.SetTextColor(Color.Black);
            TextView tvServiceShortDesc = convertView.FindViewById<TextView>(Resource.Id.tvServiceShortDesc);
            TextView tvServiceDesc = convertView.FindViewById<TextView>(Resource.Id.tvServiceDescription);
            TextView tvServiceLength = convertView.FindViewById<TextView>(Resource.Id.tvServiceLength);
            TextView tvServicePrice = convertView.FindViewById<TextView>(Resource.Id.tvServicePrice);
            ImageView ivServicePhoto = convertView.FindViewById<ImageView>(Resource.Id.ivServicePhoto);
            ImageView ivFavorite = convertView.FindViewById<ImageView>(Resource.Id.ivFavorite);
            Button btnReadMoreServiceDesc = convertView.FindViewById<Button>(Resource.Id.btnReadMoreServiceDesc);

            tvServiceName.Text = item.Name;
            tvServiceShortDesc.Text = item.ShortDescription;
            tvServiceShortDesc.Clickable = false;
            tvServiceDesc.Text = "";
            tvServicePrice.Text = item.Price.GetCurrency();
            tvServiceLength.Text = item.LengthMins.GetTimeLength();

            ivFavorite.Clickable = true;
            ivFavorite.Enabled = true;
            // Mutate gives each heart drawable its own state, so the pink color filter does not
            // spread to other places that use the same drawable resource.
            Color overlayColor = Color.ParseColor("#FF4182");
            var outlineHeart = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_action_favorite_border_dark_red).Mutate();
            outlineHeart.SetColorFilter(new PorterDuffColorFilter(overlayColor, PorterDuff.Mode.SrcIn));
            var filledHeart = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_action_favorite_solid_red).Mutate();
            filledHeart.SetColorFilter(new PorterDuffColorFilter(overlayColor, PorterDuff.Mode.SrcIn));
            ivFavorite.SetImageDrawable(outlineHeart);


            var filterListener = new LocalOnClickListener();
            // Runs for this row's current item. It flips the flag on the model first so that
            // MarkFavorite saves the new value, then swaps the icon right away without waiting for
            // the save to finish.
            filterListener.HandleOnClick = () =>
            {
                item.IsFavorite = !item.IsFavorite;
                MarkFavorite(item);

                if (item.IsFavorite)
                {
                    ivFavorite.SetImageDrawable(filledHeart);
                }
                else
                {
                    ivFavorite.SetImageDrawable(outlineHeart);
                }
            };
            // A new listener is attached on every bind and replaces the old one, so a recycled row
            // cannot toggle the service it showed before.
            ivFavorite.SetOnClickListener(filterListener);

            // The starting icon comes from the model, so a favorite state set by the loaders or by
            // an earlier tap shows again after scrolling.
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
                // Decodes the photo bytes on a new thread and sets the bitmap on the UI thread. If
                // the bytes cannot be decoded, DecodeByteArray returns null and the image view is
                // left as it is.
                new Thread(new ThreadStart(delegate
                {
                    var bitmap = BitmapFactory.DecodeByteArray(item.PhotoData, 0, item.PhotoData.Length);
                    ((Activity)mContext).RunOnUiThread(() =>
                    {
                        if (bitmap != null)
                        {
                            ivServicePhoto.SetImageBitmap(bitmap);
                        }
                    });
                })).Start();
            }
            else
            {
                ivServicePhoto.Visibility = ViewStates.Gone;
            }

            // The read-more button appears only when Description has text other than whitespace.
            // The expanded state comes from item.IsDescriptionExpanded, so it stays the same
            // across recycling.
            btnReadMoreServiceDesc.Visibility = ViewStates.Gone;
            if (!string.IsNullOrWhiteSpace(item.Description))
            {
                btnReadMoreServiceDesc.Visibility = ViewStates.Visible;
                if (item.IsDescriptionExpanded)
                {
                    tvServiceShortDesc.Text = item.ShortDescription;
                    tvServiceDesc.Text = item.Description;
                    btnReadMoreServiceDesc.Text = Labels.common_readLess;

                    var upArrow = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_arrow_drop_up_black);
                    upArrow.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                    // SetCompoundDrawables draws the icon at the drawable's current bounds.
                    // Without SetBounds the arrow would have zero size.
                    upArrow.SetBounds(0, 0, upArrow.IntrinsicWidth, upArrow.IntrinsicHeight);
                    btnReadMoreServiceDesc.SetCompoundDrawables(upArrow, null, null, null);
                }
                else
                {
                    tvServiceShortDesc.Text = item.ShortDescription;
                    tvServiceDesc.Text = "";
                    btnReadMoreServiceDesc.Text = Labels.common_readMore;

                    var downArrow = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_arrow_drop_down_black);
                    downArrow.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                    downArrow.SetBounds(0, 0, downArrow.IntrinsicWidth, downArrow.IntrinsicHeight);
                    btnReadMoreServiceDesc.SetCompoundDrawables(downArrow, null, null, null);
                }
            }
            else
            {
                btnReadMoreServiceDesc.Visibility = ViewStates.Gone;
                tvServiceShortDesc.Text = item.ShortDescription;
                // With no long description, only the short description is shown, and the read-more
                // button stays hidden.
                tvServiceDesc.Visibility = ViewStates.Visible;
            }
            // TextView.SetTextSize with a single float uses scaled pixels, so the button text
            // follows the user's font-size setting.
            btnReadMoreServiceDesc.TextSize = 10;

            var moreDescFilterListener = new LocalOnClickListener();
            // Flips the expanded flag on the model and redraws the texts and arrow in this row
            // only, without calling NotifyDataSetChanged. It matches the expanded and collapsed
            // branches above.
            moreDescFilterListener.HandleOnClick = () =>
            {
                item.IsDescriptionExpanded = !item.IsDescriptionExpanded;
                btnReadMoreServiceDesc.Visibility = ViewStates.Visible;

                if (item.IsDescriptionExpanded)
                {
                    tvServiceShortDesc.Text = item.ShortDescription;
                    tvServiceDesc.Text = item.Description;
                    btnReadMoreServiceDesc.Text = Labels.common_readLess;

                    var upArrow = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_arrow_drop_up_black);
                    upArrow.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                    upArrow.SetBounds(0, 0, upArrow.IntrinsicWidth, upArrow.IntrinsicHeight);
                    btnReadMoreServiceDesc.SetCompoundDrawables(upArrow, null, null, null);
                }
                else
                {
                    tvServiceShortDesc.Text = item.ShortDescription;
                    tvServiceDesc.Text = "";
                    btnReadMoreServiceDesc.Text = Labels.common_readMore;

                    var downArrow = ContextCompat.GetDrawable(mContext, Resource.Drawable.ic_arrow_drop_down_black);
                    downArrow.SetColorFilter(new PorterDuffColorFilter(Color.DarkGray, PorterDuff.Mode.SrcIn));
                    downArrow.SetBounds(0, 0, downArrow.IntrinsicWidth, downArrow.IntrinsicHeight);
                    btnReadMoreServiceDesc.SetCompoundDrawables(downArrow, null, null, null);
                }
            };
            btnReadMoreServiceDesc.SetOnClickListener(moreDescFilterListener);

            return convertView;
        }

        /// <summary>
        /// Saves the favorite state on a thread-pool thread, then shows a toast on the UI thread.
        /// The caller has already flipped pItem.IsFavorite. The toast text depends on IsFavorite at
        /// the moment the UI callback runs, not at the moment the work was queued.
        /// </summary>
        public void MarkFavorite(APPService pItem)
        {
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                await DataHelper.FavoriteService(BookItApp.Auth, pItem.ServiceId, pItem.IsFavorite);
                ((Activity)mContext).RunOnUiThread(() =>
                {
                    if (pItem.IsFavorite)
                    {
                        // The message format string receives the service name as its argument.
                        var toastMsg = string.Format(Messages.svc_addedToFavorites, pItem.Name);
                        ((Activity)mContext).ToastMessage(toastMsg, ToastMessageStatus.Success, ToastLength.Short);
                    }
                    else
                    {
                        var toastMsg = string.Format(Messages.svc_removeFromFavorites, pItem.Name);
                        ((Activity)mContext).ToastMessage(toastMsg, ToastMessageStatus.Success, ToastLength.Short);
                    }
                });
            });
        }
    }
}
