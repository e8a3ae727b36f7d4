/*
 * Shows or hides a placeholder message for an empty ListView. The placeholder lives in the list's
 * parent, or in the grandparent when the list sits in a SwipeRefreshLayout, which hosts a single
 * child. It is inflated on first use and found again afterwards by its llListEmptyMsg id, so
 * repeated calls reuse one view. Any failure, such as a missing parent, is reported to crash
 * tracking instead of thrown.
 */
using System;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;

namespace TelleLio.AndroidAdmin
{
	public static class ListViewExtensions
	{
		public static void ShowEmptyMessage(this ListView pView, string pMessage, bool pCenter = false)
		{
    		try
			{
				ViewGroup parent = pView.Parent as ViewGroup;
				if (pView.Parent is SwipeRefreshLayout)
				{
					parent = pView.Parent.Parent as ViewGroup;
				}

				if (parent.FindViewById<LinearLayout>(Resource.Id.llListEmptyMsg) == null)
				{
					LayoutInflater inflater = LayoutInflater.From(pView.Context);
					View emptyListView = inflater.Inflate(Resource.Layout.layout_listview_empty, null, false);
					ThemeTextView textview = emptyListView.FindViewById<ThemeTextView>(Resource.Id.tvListEmptyMsg);
					textview.SetTextColor(ContextCompat.GetColorStateList(pView.Context, Resource.Color.TextView_Feint));
					parent.AddView(emptyListView);

					textview.Text = pMessage;
					// Registering it as EmptyView lets the ListView show the placeholder itself
					// whenever its adapter has no items.
					pView.EmptyView = emptyListView;
				}
				else 
				{
					LinearLayout layout = parent.FindViewById<LinearLayout>(Resource.Id.llListEmptyMsg);
					ThemeTextView textview = parent.FindViewById<ThemeTextView>(Resource.Id.tvListEmptyMsg);
					layout.Visibility = ViewStates.Visible;
					textview.Visibility = ViewStates.Visible;
					textview.SetTextColor(ContextCompat.GetColorStateList(pView.Context, Resource.Color.TextView_Feint));
					textview.Text = pMessage;
					pView.EmptyView = layout;
				}
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

		public static void HideEmptyMessage(this ListView pView)
		{
    		try
			{
				// Clearing EmptyView first stops the ListView from toggling the placeholder back
				// on. Gone then also frees the placeholder's layout space.
				pView.EmptyView = null;
				ViewGroup parent = pView.Parent as ViewGroup;
				if (pView.Parent is SwipeRefreshLayout)
				{
					parent = pView.Parent.Parent as ViewGroup;
				}

				if (parent.FindViewById<LinearLayout>(Resource.Id.llListEmptyMsg) != null)
				{
					LinearLayout layout = parent.FindViewById<LinearLayout>(Resource.Id.llListEmptyMsg);
					layout.Visibility = ViewStates.Gone;
				}
			}
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}
	}
}
