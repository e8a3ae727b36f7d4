/*
 * Binds a list of photo posts to list rows, each row showing a title, date, optional blurb, promo
 * code and link, plus a swipeable pager of the post's images. GetView fills a recycled or newly
 * inflated row, hides the content of locked, unpurchased posts behind a tappable overlay that
 * offers a purchase, and hands the post's resources to LoadResources. LoadResources decodes each
 * resource's bytes into bitmaps once per post id and caches them in mResourceBitmaps, so scrolling
 * back to a row reuses the decoded images. While a row's pager is being dragged, the shared
 * pull-to-refresh control is disabled so horizontal swipes are not taken as refresh gestures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelleLio.AndroidNS.fragments;
using TelleLio.AndroidNS.Helpers;
using TelleLio.AndroidNS.Listeners;
using TelleLio.AndroidNS.Subclasses;
using BookItCore.AppLocalization;
using BookItCore.Preferences;
using Java.Lang;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.Adapters
{
	/// <summary>
	/// List adapter over the posts in mItems; the list is used as passed in, so the caller's
	/// changes to it show up on the next redraw.
	/// </summary>
	public class PhotosAdapter : BaseAdapter<BIPhoto>
	{
		public List<BIPhoto> mItems;
		public int mCurrentPage;
		public bool mEndOfPosts;
		public bool mIsLoadingMore;
		/// <summary>
		/// Decoded images per post id; filled once per post and never evicted until Dispose.
		/// </summary>
		public Dictionary<long, List<Bitmap>> mResourceBitmaps;
		Activity mContext;
		/// <summary>
		/// Set by every GetView call, so it always refers to the row bound last; LoadResources
		/// relies on it and on pager being set first.
		/// </summary>
		View mView;
		ViewPager pager;
		PhotosFragment mFragment;
		SwipeRefreshLayout mRefreshControl;

		public PhotosAdapter(Activity c, PhotosFragment pFragment, List<BIPhoto> phots, SwipeRefreshLayout pRefreshControl)
		{
			mItems = phots;
			mContext = c;
			mResourceBitmaps = new Dictionary<long, List<Bitmap>>();
			mFragment = pFragment;
			mRefreshControl = pRefreshControl;
		}

		public override BIPhoto this[int position]
		{
			get { return mItems[position]; }
		}

		public override int Count
		{
			get
			{
				return mItems.Count;
			}
		}

		/// <summary>
		/// The id is the position, so ids change whenever items are inserted or removed.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var photo = mItems[position];
			View view = convertView; // re-use an existing view, if one is available

			// Pager listeners are attached only when a row is first inflated, so recycled rows do
			// not gain extra handlers.
			if (view == null)
			{
				// otherwise create a new one
				view = mContext.LayoutInflater.Inflate(Resource.Layout.list_server_photo, null);
				view.FindViewById<ViewPager>(Resource.Id.pager).ScrollChange += (s, e) =>
				{
					mRefreshControl.Enabled = false;
				};

				// Refresh is turned back on only when the pager settles to idle and turned off as
				// soon as dragging starts.
				view.FindViewById<ViewPager>(Resource.Id.pager).PageScrollStateChanged += (s, e) =>
				{
					if (e.State == ViewPager.ScrollStateIdle)
						mRefreshControl.Enabled = true;

					if (e.State == ViewPager.ScrollStateDragging)
						mRefreshControl.Enabled = false;
				};
			}

			// set view properties to reflect data for the given row
			view.FindViewById<ViewGroup>(Resource.Id.list_server_photo).SetCustomFont(mContext);

			mView = view;

			pager = mView.FindViewById<ViewPager>(Resource.Id.pager);

			DateTime lastSeen = mContext.GetLastSeenForGallery(PostTypeEnum.Photo);

			// A post counts as locked only if it is locked and not yet bought; for example, a
			// locked post that was purchased shows its normal content.
			var isLocked = (photo.IsLocked && !photo.IsPurchased);
			var isNew = false;

			// The post is marked new when it was posted after the photo gallery was last seen.
			if(lastSeen < photo.PostDate)
			{
				isNew = true;
			}

			var newlbl = view.FindViewById<ThemeTextView>(Resource.Id.newLbl);
			newlbl.Type = LabelType.SubtitleText;
			newlbl.TextSize = 12;
			newlbl.Visibility = (isNew ? ViewStates.Visible : ViewStates.Gone);

			view.FindViewById<View>(Resource.Id.lockBlurLayout).Visibility = (photo.IsLocked && !photo.IsPurchased ? ViewStates.Visible : ViewStates.Gone);
			view.FindViewById<ImageView>(Resource.Id.lockIcon).Visibility = (photo.IsLocked && !photo.IsPurchased ? ViewStates.Visible : ViewStates.Gone);

			if (isLocked)
			{
				view.FindViewById<View>(Resource.Id.lockBlurLayout).Enabled = true;
				view.FindViewById<View>(Resource.Id.lockBlurLayout).Clickable = true;
				var localclick = new LocalOnClickListener();

				// Tapping the overlay shows a dialog with the one-time price; the purchase screen
				// opens only when a fragment was supplied, so it can receive the result.
				localclick.HandleOnClick = new Action(() =>
				{
					var alert = new Android.App.AlertDialog.Builder(mContext).Create();
					alert.SetTitle(Messages.post_availableForPurchase);
					alert.SetMessage(string.Format(Messages.post_purchase_oneTimePrice, StringFormatHelper.GetCurrency(photo.LockPrice.Value)));
					alert.SetButton(Labels.common_purchase, (c, ev) =>
					{
						if (mFragment != null)
						{
							PurchaseMediaActivity.OpenActivityForResult(mContext, mFragment, PurchaseMediaActivity.RESULT_PURCHASED, photo, photo.PhotoTitle, photo.LockDescription);
						}
					});
					alert.SetButton2(Labels.common_cancelBtn, (c, ev) => { });
					alert.Show();
				});

				view.FindViewById<View>(Resource.Id.lockBlurLayout).SetOnClickListener(localclick);
			}

			var titleLbl = view.FindViewById<ThemeTextView>(Resource.Id.titleLbl);
			titleLbl.Text = photo.PhotoTitle;
			titleLbl.Type = LabelType.SubtitleText;

			var dateLbl = view.FindViewById<TextView>(Resource.Id.dateLbl);
			// Month/day/year with two-digit month and day.
			dateLbl.Text = photo.PostDate.ToString("MM/dd/yyyy");

			var codeLbl = view.FindViewById<TextView>(Resource.Id.codeLbl);
			codeLbl.Text = photo.Code;

			var linkLbl = view.FindViewById<Button>(Resource.Id.linkLbl);
			linkLbl.Text = photo.Link;
			// Removing before adding keeps a recycled row from running TapURl more than once per
			// tap.
			linkLbl.Click -= TapURl;
			linkLbl.Click += TapURl;
			linkLbl.SetAllCaps(false);
			linkLbl.SetTextColor(BookItApp.Theme.ActionColor);

			// Code and link start hidden and are shown below only for unlocked posts with a
			// non-blank value.
			codeLbl.Visibility = ViewStates.Gone;
			linkLbl.Visibility = ViewStates.Gone;

			if (isLocked)
			{
				var subTitleLbl = view.FindViewById<TextView>(Resource.Id.subTitle);
				subTitleLbl.Text = photo.LockDescription;
				subTitleLbl.Visibility = ViewStates.Visible;
				codeLbl.Visibility = ViewStates.Gone;
				linkLbl.Visibility = ViewStates.Gone;
			}
			else
			{
				var subTitleLbl = view.FindViewById<TextView>(Resource.Id.subTitle);
				subTitleLbl.Visibility = ViewStates.Gone;
				if (!string.IsNullOrWhiteSpace(photo.PhotoBlurb))
				{
					subTitleLbl.Visibility = ViewStates.Visible;
					subTitleLbl.Text = photo.PhotoBlurb;
				}
				// Clearing first keeps the previous row's formatted code from showing when this
				// post has none.
				codeLbl.TextFormatted = null;
				if (!string.IsNullOrWhiteSpace(photo.Code))
				{
					codeLbl.Visibility = ViewStates.Visible;
					var codeBuilder = new SpannableStringBuilder();

					// The upper-cased promo-code label and the code are built as separate spans so
					// each can take its own font while both are black.
					var prefix = new SpannableString(Labels.push_promoCode.ToUpper() + ": ");
					prefix.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Black), 0, prefix.Length(), 0);
					prefix.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, prefix.Length(), 0);
					codeBuilder.Append(prefix);


					var code = new SpannableString(photo.Code);
					code.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Black), 0, code.Length(), 0);
					code.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.TextFont), 0, code.Length(), 0);
					codeBuilder.Append(code);

					codeLbl.TextFormatted = codeBuilder;
				}

				linkLbl.TextFormatted = null;
				if (!string.IsNullOrWhiteSpace(photo.Link))
				{
					linkLbl.Visibility = ViewStates.Visible;
					var linkBuilder = new SpannableStringBuilder();

					var url = new SpannableString(photo.Link);
					url.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Black), 0, url.Length(), 0);
					url.SetSpan(new UnderlineSpan(), 0, url.Length(), 0);
					url.SetSpan(new CustomTypefaceSpan(BookItApp.Theme.SubtitleFont), 0, url.Length(), 0);
					linkBuilder.Append(url);

					linkLbl.TextFormatted = linkBuilder;
				}
			}

			// With resources whose first item has no bytes, the pager is made invisible so it
			// keeps its space; with no resources at all it is removed from the layout and its
			// adapter dropped.
			if(photo.Resources.Count > 0)
			{
				if (photo.Resources.First().FileData == null)
				{
					mView.FindViewById<ViewPager>(Resource.Id.pager).Visibility = ViewStates.Invisible;
					mView.FindViewById<TabLayout>(Resource.Id.indicator).Visibility = ViewStates.Gone;
				}
				else
				{
					mView.FindViewById<ViewPager>(Resource.Id.pager).Visibility = ViewStates.Visible;
					LoadResources(photo.Resources, photo.PostId);
				}
			}
			else
			{
				pager.Adapter = null;
				pager.Visibility = ViewStates.Gone;
				mView.FindViewById<TabLayout>(Resource.Id.indicator).Visibility = ViewStates.Gone;
			}

			return view;
		}

		void TapURl(object sender, EventArgs e)
		{
			// The link is read from the button text, which is the Link.
			string scheme = ((TextView) sender).Text;

			if(!scheme.StartsWith("http://") &&
			   !scheme.StartsWith("https://"))
			{
				scheme = "http://" + scheme;
			}

			var uri = new Intent(Intent.ActionView);
			uri.SetData(Android.Net.Uri.Parse(scheme));
			mContext.StartActivity(uri);
		}

		void LoadResources(List<BIPostResource> pResources, long pPostId)
		{
			if (mView == null)
			{
				return;
			}

			var indicator = mView.FindViewById<TabLayout>(Resource.Id.indicator);
			indicator.SetDotControlDrawable(mContext);
			// Row width is the screen width and height is the first resource's Height, applied to
			// the pager container for all images of the post.
			if (pResources.Count > 0)
			{
				var pxheight = TypedValue.ApplyDimension(ComplexUnitType.Dip, pResources.First().Height, mContext.Resources.DisplayMetrics);
				var layoutPms = new LinearLayout.LayoutParams(mContext.Resources.DisplayMetrics.WidthPixels, pResources.First().Height);

				var stackView = mView.FindViewById<RelativeLayout>(Resource.Id.pagerContent);

				stackView.LayoutParameters = layoutPms;

				// A post already seen reuses its cached bitmaps instead of decoding its bytes
				// again.
				if (mResourceBitmaps.ContainsKey(pPostId))
				{
					pager.Adapter = new MediaPagerAdapter(mContext, mResourceBitmaps[pPostId], "", pResources.First().Height, mContext.Resources.DisplayMetrics.WidthPixels);
				}
				else
				{
					var temp = new List<Bitmap>();

					foreach (var res in pResources)
					{
						// Resources without bytes are skipped, so the pager can hold fewer pages
						// than there are resources.
						if (res.FileData != null)
						{
							try
							{
								var options = new Android.Graphics.BitmapFactory.Options();
								options.OutHeight = pResources.First().Height;
								options.OutWidth = mContext.Resources.DisplayMetrics.WidthPixels;
								// The sample size is derived from the requested size in options
								// and the resource's own width and height, so large images are
								// decoded at reduced resolution.
								options.InSampleSize = StaticHelper.CalculateInSampleSize(options, res.Width, res.Height);

								var b = Android.Graphics.BitmapFactory.DecodeByteArray(res.FileData, 0, res.FileData.Length, options);

								// When called on the UI thread, as GetView normally is,
								// RunOnUiThread runs the action at once, so the bitmap is in temp
								// before the pager adapter is built below.
								mContext.RunOnUiThread(() =>
								{
									if (b != null)
									{
										temp.Add(b);
									}
								});

							}
							catch (System.Exception e)
							{
								// A resource that fails to decode is only logged; the remaining
								// resources are still processed.
								System.Console.WriteLine(e);
							}
						}
					}

					// The list is cached even when empty or partly filled, so a post is decoded at
					// most once per adapter.
					mResourceBitmaps.Add(pPostId, temp);
					pager.Adapter = new MediaPagerAdapter(mContext, temp, "", pResources.First().Height, mContext.Resources.DisplayMetrics.WidthPixels);
				}
				indicator.SetupWithViewPager(pager, true);
			}

			// The dot indicator is shown only when there are two or more resources; with one or
			// none there is nothing to page between.
			if (pResources.Count < 2)
			{
				indicator.Visibility = ViewStates.Gone;
			}
			else
			{
				indicator.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// References are dropped after base disposal, so the adapter must not be used afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			mContext = null;
			mItems = null;
			mResourceBitmaps = null;
		}
	}
}
