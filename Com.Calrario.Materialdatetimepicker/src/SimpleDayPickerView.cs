/*
 * Exposes the Java SimpleDayPickerView to C# as a DayPickerView subclass. Two constructors create
 * the Java object, each picking the Java constructor by its signature. CreateMonthAdapter can be
 * called from C#, and Java can call a C# override through the registered callback. The class
 * reference and method IDs are looked up on first use and cached in static fields that every
 * instance shares. A C# call dispatches virtually when the object is exactly SimpleDayPickerView
 * and nonvirtually otherwise, so a C# subclass that overrides CreateMonthAdapter and calls base
 * still reaches the Java implementation.
 */
using System;

using Android.Runtime;
using Android.Views;

using Java.Interop;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleDayPickerView']"
	[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/SimpleDayPickerView", DoNotGenerateAcw=true)]
	public partial class SimpleDayPickerView : global::Com.Calrario.Materialdatetimepicker.Date.DayPickerView {

		/// <summary>
		/// Cached JNI class reference, filled in by FindClass on first access; new hides the base
		/// class's field so this type keeps its own class.
		/// </summary>
		internal new static IntPtr java_class_handle;

		/// <summary>
		/// Resolves the Java class by name only while java_class_handle is unset, then keeps
		/// returning the cached reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/SimpleDayPickerView", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name the Java class and the C# type whose IDs suit a
		/// plain virtual call; CreateMonthAdapter compares GetType() with ThresholdType to choose
		/// between virtual and nonvirtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SimpleDayPickerView); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, given its JNI handle; transfer tells whether
		/// the wrapper takes over that reference.
		/// </summary>
		protected SimpleDayPickerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java (Context, DatePickerController) constructor, cached after the
		/// first construction of an object of exactly this type.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleDayPickerView']/constructor[@name='SimpleDayPickerView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.calrario.materialdatetimepicker.date.DatePickerController']]"
		[Register (".ctor", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", "")]
		public unsafe SimpleDayPickerView (global::Android.Content.Context p0, global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the base constructor already attached a Java object, return without creating a
			// second one.
			if (Handle != IntPtr.Zero)
				return;

			// The arguments are packed into a stack buffer that lives for the duration of the JNI
			// calls below; p0 and p1 travel as Java object references.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// For a C# subclass, the Java object is created from the Java type found through
			// GetType(), so the Java side matches the subclass rather than plain
			// SimpleDayPickerView.
			if (GetType () != typeof (SimpleDayPickerView)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// Creation happens in two steps: StartCreateInstance allocates, SetHandle binds
				// this wrapper, and only then does FinishCreateInstance run the Java constructor,
				// so the wrapper is already attached if that constructor calls back into C#.
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args);
				return;
			}

			// Exact type: the constructor ID on class_ref is looked up once and reused by later
			// constructions.
			if (id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args);
		}

		/// <summary>
		/// Method ID of the Java constructor that takes a Context and an AttributeSet, cached after
		/// first use.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleDayPickerView']/constructor[@name='SimpleDayPickerView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe SimpleDayPickerView (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same steps as the other constructor; only the second argument's type and the
			// constructor signature differ.
			if (Handle != IntPtr.Zero)
				return;

			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () != typeof (SimpleDayPickerView)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;)V", __args);
				return;
			}

			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
		}

		/// <summary>
		/// Delegate for Java-to-C# calls of createMonthAdapter, built once by the handler below and
		/// kept in this static field so it stays reachable.
		/// </summary>
		static Delegate cb_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on CreateMonthAdapter names this method; it returns the shared
		/// callback and builds it on the first request.
		/// </summary>
		static Delegate GetCreateMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_Handler ()
		{
			if (cb_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == null)
				cb_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_CreateMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_);
			return cb_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		}

		/// <summary>
		/// Runs when Java calls createMonthAdapter. It finds the C# objects for native__this and
		/// both arguments without taking ownership of Java's references, calls CreateMonthAdapter
		/// (a subclass override if there is one), and returns a new local reference to the result.
		/// </summary>
		static IntPtr n_CreateMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.SimpleDayPickerView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.SimpleDayPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p1 = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController> (native_p1, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CreateMonthAdapter (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for createMonthAdapter on class_ref, used only in the virtual branch below.
		/// </summary>
		static IntPtr id_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleDayPickerView']/method[@name='createMonthAdapter' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.calrario.materialdatetimepicker.date.DatePickerController']]"
		[Register ("createMonthAdapter", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)Lcom/calrario/materialdatetimepicker/date/MonthAdapter;", "GetCreateMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_Handler")]
		public override unsafe Com.Calrario.Materialdatetimepicker.Date.MonthAdapter CreateMonthAdapter (global::Android.Content.Context p0, global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p1)
		{
			if (id_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "createMonthAdapter", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)Lcom/calrario/materialdatetimepicker/date/MonthAdapter;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			Com.Calrario.Materialdatetimepicker.Date.MonthAdapter __ret;
			// Example: for a C# subclass whose override calls base.CreateMonthAdapter, GetType()
			// differs from ThresholdType, so the nonvirtual call runs the Java SimpleDayPickerView
			// implementation; a virtual call would dispatch back into the override and recurse.
			// That branch looks up its method ID on every call instead of caching it.
			if (GetType () == ThresholdType)
				__ret = global::Java.Lang.Object.GetObject<Com.Calrario.Materialdatetimepicker.Date.MonthAdapter> (JNIEnv.CallObjectMethod  (Handle, id_createMonthAdapter_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__ret = global::Java.Lang.Object.GetObject<Com.Calrario.Materialdatetimepicker.Date.MonthAdapter> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createMonthAdapter", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)Lcom/calrario/materialdatetimepicker/date/MonthAdapter;"), __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

	}
}
