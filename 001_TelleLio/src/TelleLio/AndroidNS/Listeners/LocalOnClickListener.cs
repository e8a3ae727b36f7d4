/*
 * Routes the view's clicks to the settable HandleOnClick action.
 */
using System;
using Android.Views;

namespace TelleLio.AndroidNS.Listeners
{


	//handler for click events
	public class LocalOnClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
	{
		public void OnClick(View v)
		{
			HandleOnClick();
		}

		public Action HandleOnClick { get; set; }
	}
}
