/*
 * Wraps the Java YearPickerView, a ListView that also serves as its own item-click listener and as
 * a date-change listener, together with its nested YearAdapter, an ArrayAdapter built from a list
 * of strings. The view is created with a Context and an IDatePickerController, and it can be
 * passed to that controller's RegisterOnDateChangedListener because it implements
 * DatePickerDialog.IOnDateChangedListener. Every member follows one pattern: a static method ID
 * cached on first use, a virtual or nonvirtual JNI call chosen by comparing GetType() with
 * ThresholdType, and a cached delegate plus an n_ callback through which Java reaches managed
 * overrides. The YearAdapter constructor also passes in the outer view and converts the managed
 * list to a Java list.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']"
	[global::Android.Runtime.Register("com/calrario/materialdatetimepicker/date/YearPickerView", DoNotGenerateAcw=true)]
	public class YearPickerView : global::Android.Widget.ListView, global::Android.Widget.AdapterView.IOnItemClickListener, DatePickerDialog.IOnDateChangedListener
	{
		/// <summary>
		/// Cached Java class reference for YearPickerView, zero until class_ref is first read; new
		/// hides ListView's field of the same name.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// FindClass resolves the class once and stores it in java_class_handle, and later reads
		/// return that value.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/YearPickerView", ref java_class_handle);
			}
		}

		/// <summary>
		/// These two properties drive the dispatch choice in every method below: an instance whose
		/// GetType() equals ThresholdType is this exact binding and uses virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (YearPickerView); }
		}

		/// <summary>
		/// Adopts an existing Java object handle without running any Java constructor, for cases
		/// where Java hands out a YearPickerView that has no managed peer yet.
		/// </summary>
		protected YearPickerView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor ID for (Context, DatePickerController), looked up once for the exact type
		/// and then reused.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']/constructor[@name='YearPickerView' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.calrario.materialdatetimepicker.date.DatePickerController']]"
		[Register (".ctor", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", "")]
		public unsafe YearPickerView (global::Android.Content.Context p0, IDatePickerController p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java peer already exists; continuing would attach a
			// second Java object to this managed one.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V";
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			// The controller goes to Java as an object reference; because IDatePickerController
			// extends IJavaObject, JValue takes its Java handle.
			__args [1] = new JValue (p1);
			// For a managed subclass, the instance comes from the subclass's own Java class, found
			// through GetType(), so that Java-side virtual calls reach the managed overrides.
			if (GetType () != typeof (YearPickerView)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), __id, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, __id, __args);
				return;
			}

			if (id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V");
			// StartCreateInstance allocates the object, and SetHandle records it before
			// FinishCreateInstance runs the Java constructor, so callbacks during construction
			// find this peer.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args);
		}

		/// <summary>
		/// Delegate for the getFirstPositionOffset callback, built once on first request.
		/// </summary>
		static Delegate cb_getFirstPositionOffset;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on FirstPositionOffset's getter names this method;
		/// Func&lt;IntPtr, IntPtr, int&gt; matches a JNI method with no arguments that returns int.
		/// </summary>
		static Delegate GetGetFirstPositionOffsetHandler ()
		{
			if (cb_getFirstPositionOffset == null)
				cb_getFirstPositionOffset = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFirstPositionOffset);
			return cb_getFirstPositionOffset;
		}

		/// <summary>
		/// Java calls this for a managed subclass: it finds the peer and returns the managed
		/// property value, so an override of FirstPositionOffset is what Java sees.
		/// </summary>
		static int n_GetFirstPositionOffset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FirstPositionOffset;
		}
#pragma warning restore 0169

		static IntPtr id_getFirstPositionOffset;
		/// <summary>
		/// Read-only, and only the method ID is cached: each read makes a fresh call into Java.
		/// </summary>
		public virtual unsafe int FirstPositionOffset {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']/method[@name='getFirstPositionOffset' and count(parameter)=0]"
			[Register ("getFirstPositionOffset", "()I", "GetGetFirstPositionOffsetHandler")]
			get {
				if (id_getFirstPositionOffset == IntPtr.Zero)
					id_getFirstPositionOffset = JNIEnv.GetMethodID (class_ref, "getFirstPositionOffset", "()I");
				// CallIntMethod returns the Java int directly. For subclasses, the nonvirtual
				// variant runs this class's Java getter, so a managed override that reads base
				// does not loop back through n_GetFirstPositionOffset.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getFirstPositionOffset);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFirstPositionOffset", "()I"));
			}
		}


		/// <summary>
		/// Cached delegate for onDateChanged, the listener method that this view implements for
		/// DatePickerDialog.IOnDateChangedListener.
		/// </summary>
		static Delegate cb_onDateChanged;
#pragma warning disable 0169
		static Delegate GetOnDateChangedHandler ()
		{
			if (cb_onDateChanged == null)
				cb_onDateChanged = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnDateChanged);
			return cb_onDateChanged;
		}

		/// <summary>
		/// The callback carries no arguments besides the peer, so OnDateChanged is forwarded with
		/// nothing to convert.
		/// </summary>
		static void n_OnDateChanged (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDateChanged ();
		}
#pragma warning restore 0169

		static IntPtr id_onDateChanged;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']/method[@name='onDateChanged' and count(parameter)=0]"
		[Register ("onDateChanged", "()V", "GetOnDateChangedHandler")]
		public virtual void OnDateChanged ()
		{
			// With no parameters, no JValue array is built, and the overloads of the call methods
			// without arguments are used.
			if (id_onDateChanged == IntPtr.Zero)
				id_onDateChanged = JNIEnv.GetMethodID (class_ref, "onDateChanged", "()V");
			// The exact-type test keeps a managed override that calls base from re-entering itself
			// through n_OnDateChanged.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_onDateChanged);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onDateChanged", "()V"));
		}

		/// <summary>
		/// The delegate type lists the JNI environment, this, two object references, then the int
		/// position and long id, in the order of the Java signature.
		/// </summary>
		static Delegate cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
#pragma warning disable 0169
		static Delegate GetOnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler ()
		{
			if (cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == null)
				cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, long>) n_OnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ);
			return cb_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
		}

		/// <summary>
		/// Both object references are wrapped as managed peers with DoNotTransfer, so the Java
		/// caller keeps ownership, while the int and long pass through unchanged.
		/// </summary>
		static void n_OnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, long p3)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Widget.AdapterView p0 = global::Java.Lang.Object.GetObject<global::Android.Widget.AdapterView> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.View p1 = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnItemClick (p0, p1, p2, p3);
		}
#pragma warning restore 0169

		/// <summary>
		/// The JNI signature carries no generic information, which is why the managed parameter is
		/// the non-generic AdapterView.
		/// </summary>
		static IntPtr id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']/method[@name='onItemClick' and count(parameter)=4 and parameter[1][@type='android.widget.AdapterView&lt;?&gt;'] and parameter[2][@type='android.view.View'] and parameter[3][@type='int'] and parameter[4][@type='long']]"
		[Register ("onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V", "GetOnItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJHandler")]
		public virtual unsafe void OnItemClick (global::Android.Widget.AdapterView p0, global::Android.Views.View p1, int p2, long p3)
		{
			if (id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ == IntPtr.Zero)
				id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ = JNIEnv.GetMethodID (class_ref, "onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V");
			// Four stack slots in signature order: AdapterView, View, int, then the long (J); each
			// argument fills one JValue regardless of its size.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			// Because this class is its own item-click listener, the nonvirtual branch matters
			// when a subclass overrides OnItemClick and calls base; otherwise the call would loop
			// through n_OnItemClick… forever.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_onItemClick_Landroid_widget_AdapterView_Landroid_view_View_IJ, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onItemClick", "(Landroid/widget/AdapterView;Landroid/view/View;IJ)V"), __args);
		}

		/// <summary>
		/// Delegate for postSetSelectionCentered, cached on first request like the others.
		/// </summary>
		static Delegate cb_postSetSelectionCentered_I;
#pragma warning disable 0169
		static Delegate GetPostSetSelectionCentered_IHandler ()
		{
			if (cb_postSetSelectionCentered_I == null)
				cb_postSetSelectionCentered_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_PostSetSelectionCentered_I);
			return cb_postSetSelectionCentered_I;
		}

		/// <summary>
		/// The single int from Java is forwarded unchanged to the virtual PostSetSelectionCentered.
		/// </summary>
		static void n_PostSetSelectionCentered_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PostSetSelectionCentered (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for postSetSelectionCentered(I)V, zero until the method first runs.
		/// </summary>
		static IntPtr id_postSetSelectionCentered_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']/method[@name='postSetSelectionCentered' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("postSetSelectionCentered", "(I)V", "GetPostSetSelectionCentered_IHandler")]
		public virtual unsafe void PostSetSelectionCentered (int p0)
		{
			if (id_postSetSelectionCentered_I == IntPtr.Zero)
				id_postSetSelectionCentered_I = JNIEnv.GetMethodID (class_ref, "postSetSelectionCentered", "(I)V");
			// One slot is enough for the single int argument named by (I)V.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_postSetSelectionCentered_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "postSetSelectionCentered", "(I)V"), __args);
		}

		/// <summary>
		/// Delegate for postSetSelectionFromTop, whose two ints arrive in the order of the (II)V
		/// signature.
		/// </summary>
		static Delegate cb_postSetSelectionFromTop_II;
#pragma warning disable 0169
		static Delegate GetPostSetSelectionFromTop_IIHandler ()
		{
			if (cb_postSetSelectionFromTop_II == null)
				cb_postSetSelectionFromTop_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_PostSetSelectionFromTop_II);
			return cb_postSetSelectionFromTop_II;
		}

		/// <summary>
		/// Forwards both ints in the order Java passed them; the overrides see the same argument
		/// order as the Java method.
		/// </summary>
		static void n_PostSetSelectionFromTop_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PostSetSelectionFromTop (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_postSetSelectionFromTop_II;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView']/method[@name='postSetSelectionFromTop' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("postSetSelectionFromTop", "(II)V", "GetPostSetSelectionFromTop_IIHandler")]
		public virtual unsafe void PostSetSelectionFromTop (int p0, int p1)
		{
			// Looked up against class_ref, so the ID names this class's method even when the
			// instance is a subclass.
			if (id_postSetSelectionFromTop_II == IntPtr.Zero)
				id_postSetSelectionFromTop_II = JNIEnv.GetMethodID (class_ref, "postSetSelectionFromTop", "(II)V");
			// Slot order matches the signature: p0 first, then p1.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_postSetSelectionFromTop_II, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "postSetSelectionFromTop", "(II)V"), __args);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView.YearAdapter']"
		[global::Android.Runtime.Register("com/calrario/materialdatetimepicker/date/YearPickerView$YearAdapter", DoNotGenerateAcw=true)]
		public class YearAdapter : global::Android.Widget.ArrayAdapter
		{
			/// <summary>
			/// A separate static handle from the outer class's handle, because the nested Java
			/// class has its own class object.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal new static IntPtr class_ref {
				get {
					// The JVM name uses $ to separate the outer class from the nested one.
					return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/YearPickerView$YearAdapter", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold values name YearAdapter itself, so the dispatch test for this type is
			/// independent of YearPickerView's.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (YearAdapter); }
			}

			/// <summary>
			/// Adopts an existing Java adapter handle without calling any constructor.
			/// </summary>
			protected YearAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// The ID is for a four-argument Java constructor whose first argument is the enclosing
			/// YearPickerView, because a Java inner class receives its outer instance first.
			/// </summary>
			static IntPtr id_ctor_Lcom_calrario_materialdatetimepicker_date_YearPickerView_Landroid_content_Context_ILjava_util_List_;
			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/class[@name='YearPickerView.YearAdapter']/constructor[@name='YearPickerView.YearAdapter' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='java.util.List&lt;java.lang.String&gt;']]"
			[Register (".ctor", "(Lcom/calrario/materialdatetimepicker/date/YearPickerView;Landroid/content/Context;ILjava/util/List;)V", "")]
			public unsafe YearAdapter (global::Com.Calrario.Materialdatetimepicker.Date.YearPickerView __self, global::Android.Content.Context p0, int p1, global::System.Collections.Generic.IList<string> p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns before the list is converted, so an already attached peer does not
				// create a Java list.
				if (Handle != IntPtr.Zero)
					return;

				// Converts the managed list to a java.util.List and returns a local reference;
				// deleting that reference later does not affect any reference that the Java
				// adapter keeps to the list.
				IntPtr native_p2 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p2);
				try {
					const string __id = "(Lcom/calrario/materialdatetimepicker/date/YearPickerView;Landroid/content/Context;ILjava/util/List;)V";
					JValue* __args = stackalloc JValue [4];
					// __self supplies the outer view and is the first JNI argument, even though
					// the managed caller sees it as an ordinary parameter.
					__args [0] = new JValue (__self);
					__args [1] = new JValue (p0);
					__args [2] = new JValue (p1);
					// The list travels as the converted handle, not as p2 itself, because JNI can
					// only pass Java references.
					__args [3] = new JValue (native_p2);
					// For a subclass, the first parameter type comes from the JNI name of its
					// declaring type. For a subclass nested in YearPickerView, this gives
					// "(Lcom/calrario/materialdatetimepicker/date/YearPickerView;Landroid/content/Context;ILjava/util/List;)V".
					if (GetType () != typeof (YearAdapter)) {
						// Unlike the other constructors in this document, the subclass path builds
						// its signature string at run time, once for StartCreateInstance and again
						// for FinishCreateInstance, so that both receive the same text.
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";Landroid/content/Context;ILjava/util/List;)V", __args),
								JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";Landroid/content/Context;ILjava/util/List;)V", __args);
						return;
					}

					// The exact type uses the constant __id, the same string as in the Register
					// attribute, and caches the resulting ID.
					if (id_ctor_Lcom_calrario_materialdatetimepicker_date_YearPickerView_Landroid_content_Context_ILjava_util_List_ == IntPtr.Zero)
						id_ctor_Lcom_calrario_materialdatetimepicker_date_YearPickerView_Landroid_content_Context_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "<init>", __id);
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calrario_materialdatetimepicker_date_YearPickerView_Landroid_content_Context_ILjava_util_List_, __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calrario_materialdatetimepicker_date_YearPickerView_Landroid_content_Context_ILjava_util_List_, __args);
				} finally {
					// Runs on every path after the conversion, including the early return for
					// subclasses and any exception, so the local list reference is released
					// exactly once.
					JNIEnv.DeleteLocalRef (native_p2);
				}
			}
		}
	}
}
