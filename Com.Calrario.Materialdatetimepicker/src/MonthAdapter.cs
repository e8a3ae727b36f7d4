/*
 * Lets C# call createMonthView on a Java MonthAdapter object whose exact managed type is not
 * known, and wraps the Java view that comes back.
 */
using System;

using Android.Runtime;
using Android.Views;

using Java.Interop;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='MonthAdapter']"
	[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/MonthAdapter", DoNotGenerateAcw=true)]
	internal class MonthAdapterInvoker : MonthAdapter {

		/// <summary>
		/// Java method ID for createMonthView. It stays zero until the first call looks it up
		/// against class_ref, and every later call reuses it.
		/// </summary>
		static IntPtr id_createMonthView_Landroid_content_Context_;

		public MonthAdapterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}


		protected override global::System.Type ThresholdType {
			get { return typeof (MonthAdapterInvoker); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='MonthAdapter']/method[@name='createMonthView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("createMonthView", "(Landroid/content/Context;)Lcom/calrario/materialdatetimepicker/date/MonthView;", "GetCreateMonthView_Landroid_content_Context_Handler")]
		public override unsafe Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView CreateMonthView (global::Android.Content.Context p0)
		{
			// There is only a virtual call here, so the implementation in the Java object's own
			// class runs.
			if (id_createMonthView_Landroid_content_Context_ == IntPtr.Zero)
				id_createMonthView_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "createMonthView", "(Landroid/content/Context;)Lcom/calrario/materialdatetimepicker/date/MonthView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// TransferLocalRef makes the returned wrapper own the local reference the Java call
			// produced.
			return global::Java.Lang.Object.GetObject<Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (JNIEnv.CallObjectMethod  (Handle, id_createMonthView_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
		}

	}
}
