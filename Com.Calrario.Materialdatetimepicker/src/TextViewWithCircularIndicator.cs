/*
 * Wraps the Java class TextViewWithCircularIndicator, a TextView subclass, so that managed code
 * can create it, ask it to draw its indicator, paint it and set its accent color through JNI. Each
 * public method caches its JNI method ID in a static field on first use. It then either calls the
 * Java method virtually or, when the object's runtime type is a managed subclass, calls this
 * class's Java implementation nonvirtually. To support overriding from managed code, each method
 * also has a Get…Handler that builds a delegate once and an n_ callback that Java invokes; the
 * callback finds the managed peer and dispatches to the virtual C# method.
 */
using System;
using Android.Runtime;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='TextViewWithCircularIndicator']"
	[global::Android.Runtime.Register("com/calrario/materialdatetimepicker/date/TextViewWithCircularIndicator", DoNotGenerateAcw=true)]
	public class TextViewWithCircularIndicator : global::Android.Widget.TextView
	{
		/// <summary>
		/// Cached Java class reference, IntPtr.Zero until class_ref is first read and shared by
		/// every instance; new hides TextView's field of the same name.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// FindClass looks the class up once and stores the result in java_class_handle, and later
		/// reads return that cached value.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/TextViewWithCircularIndicator", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark this binding's place in the hierarchy; the methods
		/// below compare GetType() with ThresholdType to choose between virtual and nonvirtual Java
		/// calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TextViewWithCircularIndicator); }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object: the handle is adopted as given and
		/// no Java constructor runs, while transfer tells the base class whether to take ownership
		/// of the reference.
		/// </summary>
		protected TextViewWithCircularIndicator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Method ID of the Java (Context, AttributeSet) constructor, resolved on the first
		/// construction of this exact type and then reused.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='TextViewWithCircularIndicator']/constructor[@name='TextViewWithCircularIndicator' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe TextViewWithCircularIndicator (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor was given IntPtr.Zero, so a non-zero handle here means a Java
			// peer is already attached; creating another would give one managed object two Java
			// objects.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;)V";
			// Both arguments live on the stack and stay valid only for the JNI calls inside this
			// constructor, which is all that those calls need.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// A managed subclass has its own Java class, so the instance is created from GetType()
			// with the signature string. Using class_ref here would build a plain
			// TextViewWithCircularIndicator, and Java calls would never reach the subclass
			// overrides.
			if (GetType () != typeof (TextViewWithCircularIndicator)) {
				// TransferLocalRef lets this object take over the local reference returned by
				// StartCreateInstance.
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), __id, __args),
						JniHandleOwnership.TransferLocalRef);
				// Creation is split in two so that the handle is recorded before the Java
				// constructor body runs; callbacks made from that constructor can then find this
				// managed object.
				JNIEnv.FinishCreateInstance (Handle, __id, __args);
				return;
			}

			// Only the exact type reaches this point, and it looks up its constructor ID once.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_, __args);
		}

		/// <summary>
		/// Delegate for the drawIndicator callback, created on first request and then kept in this
		/// static field.
		/// </summary>
		static Delegate cb_drawIndicator_Z;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on DrawIndicator names this method. The runtime calls it when it
		/// links Java's drawIndicator to a managed subclass, and the null check makes every later
		/// request return the same delegate.
		/// </summary>
		static Delegate GetDrawIndicator_ZHandler ()
		{
			if (cb_drawIndicator_Z == null)
				cb_drawIndicator_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_DrawIndicator_Z);
			return cb_drawIndicator_Z;
		}

		/// <summary>
		/// Java enters here for a managed subclass. native__this is mapped to its managed peer
		/// without taking ownership of the JNI reference, then the virtual DrawIndicator runs, so a
		/// managed override receives the call.
		/// </summary>
		static void n_DrawIndicator_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.TextViewWithCircularIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.TextViewWithCircularIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DrawIndicator (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for drawIndicator(Z)V, zero until DrawIndicator first runs.
		/// </summary>
		static IntPtr id_drawIndicator_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='TextViewWithCircularIndicator']/method[@name='drawIndicator' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("drawIndicator", "(Z)V", "GetDrawIndicator_ZHandler")]
		public virtual unsafe void DrawIndicator (bool p0)
		{
			if (id_drawIndicator_Z == IntPtr.Zero)
				id_drawIndicator_Z = JNIEnv.GetMethodID (class_ref, "drawIndicator", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			// The bool is packed as a JNI boolean, matching the Z in the signature.
			__args [0] = new JValue (p0);
			// For the exact type a virtual call is enough. For a subclass, a virtual call would
			// reach the subclass's Java class and come back through n_DrawIndicator_Z into the
			// override, which loops forever if the override calls base; the nonvirtual call runs
			// this class's Java code instead. The method ID in that branch is looked up on every
			// call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_drawIndicator_Z, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawIndicator", "(Z)V"), __args);
		}

		/// <summary>
		/// Uses the same one-time delegate caching as drawIndicator, here for onDraw with a Canvas
		/// argument.
		/// </summary>
		static Delegate cb_onDraw_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetOnDraw_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_onDraw_Landroid_graphics_Canvas_ == null)
				cb_onDraw_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnDraw_Landroid_graphics_Canvas_);
			return cb_onDraw_Landroid_graphics_Canvas_;
		}

		static void n_OnDraw_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Besides the peer, the Canvas reference is wrapped as a managed Canvas, again with
			// DoNotTransfer so the reference stays owned by the Java caller.
			global::Com.Calrario.Materialdatetimepicker.Date.TextViewWithCircularIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.TextViewWithCircularIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnDraw (p0);
		}
#pragma warning restore 0169

		static IntPtr id_onDraw_Landroid_graphics_Canvas_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='TextViewWithCircularIndicator']/method[@name='onDraw' and count(parameter)=1 and parameter[1][@type='android.graphics.Canvas']]"
		[Register ("onDraw", "(Landroid/graphics/Canvas;)V", "GetOnDraw_Landroid_graphics_Canvas_Handler")]
		public virtual unsafe void OnDraw (global::Android.Graphics.Canvas p0)
		{
			// The ID is resolved against class_ref, so it names this class's onDraw with signature
			// (Landroid/graphics/Canvas;)V.
			if (id_onDraw_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_onDraw_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "onDraw", "(Landroid/graphics/Canvas;)V");
			JValue* __args = stackalloc JValue [1];
			// JValue carries the canvas by its Java handle, so the Java method receives the same
			// Canvas object.
			__args [0] = new JValue (p0);
			// Uses the same exact-type test as DrawIndicator, so an OnDraw override that calls
			// base runs the Java onDraw once instead of recursing.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onDraw_Landroid_graphics_Canvas_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onDraw", "(Landroid/graphics/Canvas;)V"), __args);
		}

		static Delegate cb_setAccentColor_IZ;
#pragma warning disable 0169
		static Delegate GetSetAccentColor_IZHandler ()
		{
			if (cb_setAccentColor_IZ == null)
				cb_setAccentColor_IZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool>) n_SetAccentColor_IZ);
			return cb_setAccentColor_IZ;
		}

		/// <summary>
		/// The int and boolean from Java arrive as int and bool and are forwarded to SetAccentColor
		/// in the same order.
		/// </summary>
		static void n_SetAccentColor_IZ (IntPtr jnienv, IntPtr native__this, int p0, bool p1)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.TextViewWithCircularIndicator __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.TextViewWithCircularIndicator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetAccentColor (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for setAccentColor(IZ)V, zero until SetAccentColor first runs.
		/// </summary>
		static IntPtr id_setAccentColor_IZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='TextViewWithCircularIndicator']/method[@name='setAccentColor' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		[Register ("setAccentColor", "(IZ)V", "GetSetAccentColor_IZHandler")]
		public virtual unsafe void SetAccentColor (int p0, bool p1)
		{
			if (id_setAccentColor_IZ == IntPtr.Zero)
				id_setAccentColor_IZ = JNIEnv.GetMethodID (class_ref, "setAccentColor", "(IZ)V");
			// Two slots are used, the int first and the boolean second, to match the (IZ)V order;
			// swapping them would send the wrong types to Java.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setAccentColor_IZ, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAccentColor", "(IZ)V"), __args);
		}

	}
}
