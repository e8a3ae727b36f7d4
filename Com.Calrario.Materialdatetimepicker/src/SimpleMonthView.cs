/*
 * Exposes the Java SimpleMonthView to C# as an AbstractMonthView subclass with a three-argument
 * constructor and a DrawMonthDay method that takes a Canvas and nine ints. The constructor creates
 * the Java object, from the subclass's Java type when a C# subclass is built. DrawMonthDay runs in
 * both directions: Java calls reach C# through n_DrawMonthDay_Landroid_graphics_Canvas_IIIIIIIII,
 * and C# calls reach Java either virtually or, for subclasses, nonvirtually on ThresholdClass. All
 * class references and method IDs are looked up on first use and then kept in static fields.
 */
using System;

using Android.Runtime;
using Android.Views;

using Java.Interop;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleMonthView']"
	[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/SimpleMonthView", DoNotGenerateAcw=true)]
	public partial class SimpleMonthView : global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView {

		/// <summary>
		/// Cached class reference for SimpleMonthView, hiding the base class's field; it is set by
		/// the first FindClass.
		/// </summary>
		internal new static IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/SimpleMonthView", ref java_class_handle);
			}
		}

		/// <summary>
		/// Class used for nonvirtual calls when the object is a C# subclass; ThresholdType below is
		/// the type compared against GetType().
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SimpleMonthView); }
		}

		/// <summary>
		/// Wraps an existing Java object by handle; transfer says who owns the reference.
		/// </summary>
		protected SimpleMonthView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java (Context, AttributeSet, DatePickerController) constructor, cached
		/// on first direct construction.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleMonthView']/constructor[@name='SimpleMonthView' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='com.calrario.materialdatetimepicker.date.DatePickerController']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", "")]
		public unsafe SimpleMonthView (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1, global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p2)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Return early if a Java object is already bound, so no second instance is made.
			if (Handle != IntPtr.Zero)
				return;

			// Three slots holding the Context, AttributeSet and DatePickerController references,
			// in the order of the constructor signature.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			// A C# subclass is created from its own Java type so the Java object matches the
			// subclass.
			if (GetType () != typeof (SimpleMonthView)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// The Java constructor runs only after SetHandle has bound this wrapper, so calls
				// into C# made during construction find it.
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args);
				return;
			}

			// Exact type: the constructor ID on class_ref is cached after the first lookup.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args);
		}

		/// <summary>
		/// Delegate for Java calls to drawMonthDay, created once and kept reachable in this static
		/// field.
		/// </summary>
		static Delegate cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on DrawMonthDay names this handler; it builds the callback on the
		/// first request and then returns the same delegate.
		/// </summary>
		static Delegate GetDrawMonthDay_Landroid_graphics_Canvas_IIIIIIIIIHandler ()
		{
			if (cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII == null)
				cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int, int, int, int, int, int, int>) n_DrawMonthDay_Landroid_graphics_Canvas_IIIIIIIII);
			return cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII;
		}

		/// <summary>
		/// Java passes the nine ints by value and the Canvas as a reference it keeps, hence
		/// DoNotTransfer; the call forwards to DrawMonthDay, possibly a C# override, and returns
		/// nothing because drawMonthDay is void.
		/// </summary>
		static void n_DrawMonthDay_Landroid_graphics_Canvas_IIIIIIIII (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.SimpleMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.SimpleMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DrawMonthDay (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for drawMonthDay on class_ref, used only in the virtual branch.
		/// </summary>
		static IntPtr id_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='SimpleMonthView']/method[@name='drawMonthDay' and count(parameter)=10 and parameter[1][@type='android.graphics.Canvas'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='int'] and parameter[8][@type='int'] and parameter[9][@type='int'] and parameter[10][@type='int']]"
		[Register ("drawMonthDay", "(Landroid/graphics/Canvas;IIIIIIIII)V", "GetDrawMonthDay_Landroid_graphics_Canvas_IIIIIIIIIHandler")]
		public override unsafe void DrawMonthDay (global::Android.Graphics.Canvas p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9)
		{
			if (id_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII == IntPtr.Zero)
				id_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII = JNIEnv.GetMethodID (class_ref, "drawMonthDay", "(Landroid/graphics/Canvas;IIIIIIIII)V");
			// Ten slots: the Canvas reference in slot 0 and p1 to p9 in slots 1 to 9, in the order
			// the Java signature (Canvas;IIIIIIIII) expects.
			JValue* __args = stackalloc JValue [10];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (p4);
			__args [5] = new JValue (p5);
			__args [6] = new JValue (p6);
			__args [7] = new JValue (p7);
			__args [8] = new JValue (p8);
			__args [9] = new JValue (p9);
			// Virtual when the object is exactly SimpleMonthView. For a subclass, the nonvirtual
			// call on ThresholdClass runs the Java drawMonthDay itself, so an override that calls
			// base does not dispatch back into C# and recurse.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawMonthDay", "(Landroid/graphics/Canvas;IIIIIIIII)V"), __args);
		}

	}
}
