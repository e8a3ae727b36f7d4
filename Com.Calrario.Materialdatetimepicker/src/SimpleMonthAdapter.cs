/*
 * Exposes the Java SimpleMonthAdapter to C# as a MonthAdapter subclass whose CreateMonthView can
 * be called from C#, or overridden in C# and called from Java. The constructor creates the Java
 * object, using the subclass's Java type when a C# subclass is constructed. Java calls come in
 * through n_CreateMonthView_Landroid_content_Context_. C# calls choose virtual or nonvirtual
 * dispatch by comparing GetType() with ThresholdType. The class reference and method IDs are
 * cached in static fields after their first lookup and shared by all instances.
 */
using System;

using Android.Runtime;
using Android.Views;

using Java.Interop;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleMonthAdapter']"
	[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/SimpleMonthAdapter", DoNotGenerateAcw=true)]
	public partial class SimpleMonthAdapter : global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter {

		/// <summary>
		/// Cached class reference for this type, hiding the base class's field; FindClass fills it
		/// in on first access.
		/// </summary>
		internal new static IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/SimpleMonthAdapter", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class whose implementation a nonvirtual call runs when the object is a C#
		/// subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SimpleMonthAdapter); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer decides whether the wrapper owns the
		/// handle.
		/// </summary>
		protected SimpleMonthAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleMonthAdapter']/constructor[@name='SimpleMonthAdapter' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.calrario.materialdatetimepicker.date.DatePickerController']]"
		[Register (".ctor", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", "")]
		public unsafe SimpleMonthAdapter (global::Android.Content.Context p0, global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skip creation when a Java object is already attached to this wrapper.
			if (Handle != IntPtr.Zero)
				return;

			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// A C# subclass gets a Java object of its own Java type instead of plain
			// SimpleMonthAdapter.
			if (GetType () != typeof (SimpleMonthAdapter)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// FinishCreateInstance runs the Java constructor after SetHandle has bound this
				// wrapper, so callbacks made during construction can find it.
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args);
				return;
			}

			// Exact type: the constructor ID is looked up once, then reused.
			if (id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args);
		}

		/// <summary>
		/// Callback delegate for Java calls to createMonthView, built once and held in this static
		/// field.
		/// </summary>
		static Delegate cb_createMonthView_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetCreateMonthView_Landroid_content_Context_Handler ()
		{
			if (cb_createMonthView_Landroid_content_Context_ == null)
				cb_createMonthView_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_CreateMonthView_Landroid_content_Context_);
			return cb_createMonthView_Landroid_content_Context_;
		}

		/// <summary>
		/// Entry point from Java: wraps native__this and the Context without taking ownership, runs
		/// CreateMonthView (an override if one exists) and returns a new local reference to the
		/// view.
		/// </summary>
		static IntPtr n_CreateMonthView_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.SimpleMonthAdapter __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.SimpleMonthAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CreateMonthView (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for createMonthView on class_ref, used only for the virtual call.
		/// </summary>
		static IntPtr id_createMonthView_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleMonthAdapter']/method[@name='createMonthView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("createMonthView", "(Landroid/content/Context;)Lcom/calrario/materialdatetimepicker/date/MonthView;", "GetCreateMonthView_Landroid_content_Context_Handler")]
		public override unsafe Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView CreateMonthView (global::Android.Content.Context p0)
		{
			if (id_createMonthView_Landroid_content_Context_ == IntPtr.Zero)
				id_createMonthView_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "createMonthView", "(Landroid/content/Context;)Lcom/calrario/materialdatetimepicker/date/MonthView;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __ret;
			// Virtual when the object is exactly SimpleMonthAdapter. Otherwise a nonvirtual call
			// on ThresholdClass runs the Java implementation directly, so a C# override that calls
			// base does not loop back into itself; that method ID is looked up each time.
			if (GetType () == ThresholdType)
				__ret = global::Java.Lang.Object.GetObject<Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (JNIEnv.CallObjectMethod  (Handle, id_createMonthView_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Java.Lang.Object.GetObject<Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createMonthView", "(Landroid/content/Context;)Lcom/calrario/materialdatetimepicker/date/MonthView;"), __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

	}
}
