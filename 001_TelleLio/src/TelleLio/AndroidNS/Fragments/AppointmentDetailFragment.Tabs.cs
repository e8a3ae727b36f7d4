/*
 * Gives names to the two tab positions of the fragment's segmented control, as a private enum
 * nested in the fragment class.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Net;
using TelleLio.AndroidNS.adapters;
using Com.Xamarin.Widgets.SegmentedControl;
using TelleLio.AndroidNS.domain;
using TelleLio.AndroidNS.helpers;
using TelleLio.AndroidNS.Subclasses;
using BookItCore;
using WebServiceCore.Services;
using SharedCore;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.AndroidNS.Delegates;
using SimpleImageCrop;
using SharedCore.WebServices;
using Object = Java.Lang.Object;
using Android.Graphics.Drawables;
using Xamarin.Auth;
using TelleLio.AndroidNS.Common.Helpers;
using BookItCore.Logger;

namespace TelleLio.AndroidNS.fragments
{
	#region Details
	public partial class AppointmentDetailFragment : AWFragment, IRedeemableAppointmentDelegate, IPayPalResultDelegate, WebServiceUploadCallbacks, IAppointmentReselectDateTimeDelegate
	{
		#region Subclasses
		/// <summary>
		/// Backed by int, so a value casts straight to a zero-based segment position and back:
		/// (int)Chat is 1.
		/// </summary>
		private enum DetailsSegmentControlIndex : int
		{
			/// <summary>
			/// These numbers must follow the order of the segments, so reordering the segments
			/// means renumbering here.
			/// </summary>
			Details = 0,
			Chat = 1,
		}
		#endregion
	}
	#endregion
}
