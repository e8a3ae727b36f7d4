/*
 * Adds a C# event, DayClick, on top of the Java day-click listener. Adding a handler creates an
 * IOnDayClickListenerImplementor and installs it with SetOnDayClickListener, and later handlers
 * join that implementor while it is still alive; removing the last handler clears the Java
 * listener with null. When Java reports a click, the implementor raises the event with the view as
 * sender and the two callback arguments in DayClickEventArgs.
 */
using System;
using Android.Runtime;
using Android.Views;
using Com.Calrario.Materialdatetimepicker.Date;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	public partial class AbstractMonthView
	{
		public event EventHandler<AbstractMonthView.DayClickEventArgs> DayClick
		{
			add {
				global::Java.Interop.EventHelper.AddEventHandler<AbstractMonthView.IOnDayClickListener, AbstractMonthView.IOnDayClickListenerImplementor> (
						ref weak_implementor_SetOnDayClickListener,
						__CreateIOnDayClickListenerImplementor,
						SetOnDayClickListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<AbstractMonthView.IOnDayClickListener, AbstractMonthView.IOnDayClickListenerImplementor> (
						ref weak_implementor_SetOnDayClickListener,
						AbstractMonthView.IOnDayClickListenerImplementor.__IsEmpty,
						__v => SetOnDayClickListener (null),
						__h => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Holds the implementor weakly. EventHelper reuses it while it is alive and creates a new
		/// one through __CreateIOnDayClickListenerImplementor when it is not.
		/// </summary>
		WeakReference weak_implementor_SetOnDayClickListener;
		IOnDayClickListenerImplementor __CreateIOnDayClickListenerImplementor() {
			return new IOnDayClickListenerImplementor(this);
		}

		public class DayClickEventArgs : EventArgs
		{
			AbstractMonthView p0;
			Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p1;

			public DayClickEventArgs (AbstractMonthView p0, Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			public AbstractMonthView P0 {
				get { return p0; }
			}

			public Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay P1 {
				get { return p1; }
			}
		}

		[global::Android.Runtime.Register("mono/com/calrario/materialdatetimepicker/date/MonthView_OnDayClickListenerImplementor")]
		internal sealed partial class IOnDayClickListenerImplementor : global::Java.Lang.Object, global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.IOnDayClickListener
		{
			object sender;

			public EventHandler<AbstractMonthView.DayClickEventArgs> Handler;

			public IOnDayClickListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/calrario/materialdatetimepicker/date/MonthView_OnDayClickListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			public void OnDayClick (global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView p0, global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p1)
			{
				// Copying Handler into a local first means a handler removed between the null
				// check and the call cannot leave a null delegate to invoke.
				var __h = Handler;
				if (__h != null)
					__h (sender, new DayClickEventArgs (p0, p1));
			}
			/// <summary>
			/// Checked on removal: once this returns true, the remove path calls
			/// SetOnDayClickListener(null).
			/// </summary>
			internal static bool __IsEmpty (IOnDayClickListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
	}
}
