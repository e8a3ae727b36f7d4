/*
 * Exposes a Java multi-select spinner widget to C#. Each constructor, property and method forwards
 * through JNI to the Java object behind this peer, and Java calls to overridable methods are
 * routed back into managed overrides. Managed-to-Java calls find fields and methods by name plus
 * JNI signature in the shared static _members table, pass arguments in stack buffers, and turn
 * returned references into managed wrappers. Java-to-managed calls enter through the static n_
 * methods, whose delegates are built on first request by the Get...Handler methods named in each
 * Register attribute. The nested listener types carry the selection callback in both directions,
 * and MultiSpinnerEventArgs hands the boolean selection array to C# event handlers.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace IO.Apptik.Widget.Multiselectspinner {

	// Metadata.xml XPath class reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']"
	[global::Android.Runtime.Register ("io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner", DoNotGenerateAcw=true)]
	public abstract class BaseMultiSelectSpinner : global::Android.Widget.Spinner, global::Android.Content.IDialogInterfaceOnCancelListener, global::Android.Content.IDialogInterfaceOnMultiChoiceClickListener {
		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='performClick' and count(parameter)=0]"
		[Register ("performClick", "()Z", "GetPerformClickHandler")]
		public abstract bool PerformClick ();
		// Metadata.xml XPath field reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/field[@name='items']"
		[Register ("items")]
		protected System.Collections.IList Items {
			get {
				// Reads the Java instance field by its name and type descriptor, "items" of type
				// java.util.List. GetObjectValue yields a local reference, and TransferLocalRef
				// hands that reference to the JavaList wrapper so it is released exactly once. The
				// Java list itself is not touched.
				return global::Android.Runtime.JavaList.FromJniHandle (_members.InstanceFields.GetObjectValue ("items.Ljava/util/List;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Writing the field goes in three steps: build a JNI handle for the managed list,
			// store it in the Java field, then release the temporary handle.
			set {
				// Makes a local JNI reference that stands for the managed list, so Java can store
				// it in a field of type java.util.List.
				IntPtr native_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
				try {
					// The id string joins the field name and its descriptor with a dot. A
					// descriptor that does not match the Java field's declared type would make the
					// lookup fail at run time.
					_members.InstanceFields.SetValue ("items.Ljava/util/List;", this, new JniObjectReference (native_value));
				} finally {
					// Runs in finally so the local reference is freed even when SetValue throws.
					// Once stored, the Java field holds its own reference, so dropping this local
					// one does not drop the list.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/field[@name='listAdapter']"
		[Register ("listAdapter")]
		protected global::Android.Widget.IListAdapter ListAdapter {
			get {
				// GetObject reuses the managed peer already bound to the returned Java adapter, or
				// creates an interface wrapper for it. Ownership of the local reference passes to
				// that lookup.
				return global::Java.Lang.Object.GetObject<global::Android.Widget.IListAdapter> (_members.InstanceFields.GetObjectValue ("listAdapter.Landroid/widget/ListAdapter;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// Converts the managed adapter to a local handle. The handle lives only until the
				// finally block below deletes it, after the Java field has been assigned.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("listAdapter.Landroid/widget/ListAdapter;", this, new JniObjectReference (native_value));
				} finally {
					// Releases the temporary local reference whether or not the field assignment
					// succeeded. This keeps the local reference table from filling up on repeated
					// sets.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/field[@name='selectAll']"
		[Register ("selectAll")]
		protected bool SelectAll {
			get {
				// The descriptor Z marks a Java boolean field. A primitive value crosses JNI
				// directly, so unlike the object fields there is no reference to create or
				// release.
				return _members.InstanceFields.GetBooleanValue ("selectAll.Z", this);
			}
			set {
				// Writes the primitive straight into the Java field, bypassing any Java setter.
				// Any logic the Java class runs in a setter does not run here.
				_members.InstanceFields.SetValue ("selectAll.Z", this, value);
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/field[@name='title']"
		[Register ("title")]
		protected string Title {
			get {
				// Converts the Java string held in the "title" field into a managed string.
				// TransferLocalRef makes the conversion free the local reference it was given.
				return JNIEnv.GetString (_members.InstanceFields.GetObjectValue ("title.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				// NewString builds a Java string from the managed value. The field stores a
				// reference to it, and the local handle is deleted in the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue ("title.Ljava/lang/String;", this, new JniObjectReference (native_value));
				} finally {
					// Frees the local string reference after the field write, including when
					// SetValue throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		/// <summary>
		/// Hides the Spinner class_ref so code inside this class sees the Java class registered for
		/// this type. The handle comes from the _members peer type rather than a separate lookup.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				// The handle belongs to the peer type held by the static _members; callers should
				// not delete it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Base-class JNI helpers look up members through this property. Returning this class's
			// table keeps field and method lookups bound to this Java class instead of Spinner's.
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Reports the Java class that this wrapper layer corresponds to. Base-class helpers
			// compare against it when deciding how to dispatch a call.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			// The managed counterpart of ThresholdClass, taken from the same _members table so the
			// two always describe the same class.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when a Java instance already exists and only needs a managed peer. The transfer
		/// argument says whether this wrapper takes over the passed reference or leaves it with the
		/// caller.
		/// </summary>
		protected BaseMultiSelectSpinner (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/constructor[@name='BaseMultiSelectSpinner' and count(parameter)=5 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;III)V", "")]
		public unsafe BaseMultiSelectSpinner (global::Android.Content.Context? p0, global::Android.Util.IAttributeSet? p1, int p2, int p3, int p4) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when the Java side created the object first and the runtime is
			// now attaching this managed peer. Returning here avoids creating a second Java
			// instance.
			if (Handle != IntPtr.Zero)
				return;

			// The constructor signature
			// "(Landroid/content/Context;Landroid/util/AttributeSet;III)V" reads as a Context, an
			// AttributeSet and three ints, returning void. Arguments must be packed in exactly
			// that order.
			try {
				// Puts the five JNI arguments in a stack buffer that lives only for this call.
				// Nothing on the heap is allocated for them.
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				__args [4] = new JniArgumentValue (p4);
				// Passing GetType() rather than this class lets a managed subclass get an instance
				// of its own registered Java class. The Java object is allocated here, but its
				// constructor has not run yet.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;III)V", GetType (), __args);
				// Binds the new Java object to this peer before its constructor runs. Any virtual
				// call the Java constructor makes back into managed code can then find this
				// object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor selected by the same signature on the object allocated
				// above. Start and Finish must use matching signatures.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;III)V", this, __args);
			} finally {
				// Keeps the managed Context and AttributeSet wrappers alive until the JNI calls
				// finish. Otherwise the collector could release the Java references they hold in
				// the middle of the call.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/constructor[@name='BaseMultiSelectSpinner' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;II)V", "")]
		public unsafe BaseMultiSelectSpinner (global::Android.Content.Context? p0, global::Android.Util.IAttributeSet? p1, int p2, int p3) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early exit as the five-argument constructor: a handle set before this body runs
			// means the Java object already exists.
			if (Handle != IntPtr.Zero)
				return;

			// Signature "(Landroid/content/Context;Landroid/util/AttributeSet;II)V": Context,
			// AttributeSet and two ints, void.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				// Allocates the Java object for the runtime type. Its constructor runs only after
				// SetHandle below.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;II)V", GetType (), __args);
				// Binding comes before construction for the same reason as in the five-argument
				// constructor.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;II)V", this, __args);
			} finally {
				// Only the two reference arguments need KeepAlive; the ints are passed by value.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/constructor[@name='BaseMultiSelectSpinner' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet'] and parameter[3][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe BaseMultiSelectSpinner (global::Android.Content.Context? p0, global::Android.Util.IAttributeSet? p1, int p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when the runtime has already attached an existing Java instance.
			if (Handle != IntPtr.Zero)
				return;

			// Signature with a single trailing int: Context, AttributeSet, int.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				// The three-argument constructor follows the same allocate, bind, construct order
				// as the others.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;I)V", this, __args);
			} finally {
				// Keeps the reference-typed arguments reachable until the Java constructor has
				// returned.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/constructor[@name='BaseMultiSelectSpinner' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe BaseMultiSelectSpinner (global::Android.Content.Context? p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// As in the other constructors, a non-zero handle means the Java object already
			// exists.
			if (Handle != IntPtr.Zero)
				return;

			// The simplest signature, "(Landroid/content/Context;)V", takes only the Context.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// Allocates with a one-element argument buffer holding the Context reference.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			} finally {
				// Only the Context needs to be kept alive; there is no second reference argument
				// here.
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/constructor[@name='BaseMultiSelectSpinner' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;I)V", "")]
		public unsafe BaseMultiSelectSpinner (global::Android.Content.Context? p0, int p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early exit guard as the other public constructors.
			if (Handle != IntPtr.Zero)
				return;

			// Signature "(Landroid/content/Context;I)V": a Context followed by an int, with no
			// AttributeSet.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;I)V", GetType (), __args);
				// Allocates, binds and constructs in the same fixed order as the other
				// constructors.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;I)V", this, __args);
			} finally {
				// The int argument needs no KeepAlive; only the Context wrapper does.
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/constructor[@name='BaseMultiSelectSpinner' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.util.AttributeSet']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe BaseMultiSelectSpinner (global::Android.Content.Context? p0, global::Android.Util.IAttributeSet? p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java instance is already attached to this peer.
			if (Handle != IntPtr.Zero)
				return;

			// Signature "(Landroid/content/Context;Landroid/util/AttributeSet;)V": the pair of
			// arguments used when a view is built from layout attributes.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", GetType (), __args);
				// The handle is bound before FinishCreateInstance so constructor-time callbacks
				// resolve to this object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/util/AttributeSet;)V", this, __args);
			} finally {
				// Keeps both reference arguments alive until the Java constructor completes.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Caches the Java-callable delegate for getAllCheckedText. It stays null until the runtime
		/// first asks for it through the handler method named in the Register attribute.
		/// </summary>
		static global::System.Delegate? cb_getAllCheckedText;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on AllCheckedText. It is asked for the callback when
		/// Java needs a managed override of getAllCheckedText, and it returns the same delegate on
		/// every later call.
		/// </summary>
		static global::System.Delegate GetGetAllCheckedTextHandler ()
		{
			// CreateDelegate wraps n_GetAllCheckedText so Java can call it. The cast fixes its
			// shape: _JniMarshal_PP_L takes the JNI environment and the receiver and returns an
			// object handle.
			if (cb_getAllCheckedText is null)
				cb_getAllCheckedText = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAllCheckedText);
			return cb_getAllCheckedText;
		}

		/// <summary>
		/// Entry point from Java: jnienv is the calling thread's JNI environment and native__this
		/// is the Java receiver.
		/// </summary>
		static IntPtr n_GetAllCheckedText (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed peer for the Java receiver. DoNotTransfer leaves the reference
			// with the JNI frame that owns it, and the null-forgiving operator assumes a peer
			// always exists.
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads the managed property, which may be a subclass override, and returns a new Java
			// string for Java to receive as the result.
			return JNIEnv.NewString (__this.AllCheckedText);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getAllCheckedText' and count(parameter)=0]"
		public virtual unsafe string? AllCheckedText {
			[Register ("getAllCheckedText", "()Ljava/lang/String;", "GetGetAllCheckedTextHandler")]
			get {
				// The method id joins the Java name with its signature; "()Ljava/lang/String;"
				// means no arguments and a String result.
				const string __id = "getAllCheckedText.()Ljava/lang/String;";
				// Calls getAllCheckedText on the Java object. For a managed subclass that
				// overrides this property and calls base, the virtual-invoke helper is what routes
				// the call to the Java body rather than back into the override.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Converts the returned Java string to a managed one and frees the local reference
				// in the same step.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for getAllUncheckedText, filled on first request.
		/// </summary>
		static global::System.Delegate? cb_getAllUncheckedText;
#pragma warning disable 0169
		static global::System.Delegate GetGetAllUncheckedTextHandler ()
		{
			// Builds the wrapper only once; later requests reuse the cached delegate.
			if (cb_getAllUncheckedText is null)
				cb_getAllUncheckedText = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAllUncheckedText);
			return cb_getAllUncheckedText;
		}

		static IntPtr n_GetAllUncheckedText (IntPtr jnienv, IntPtr native__this)
		{
			// Resolves the managed peer of the Java receiver without taking ownership of its
			// reference.
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Lets Java read a managed override of AllUncheckedText, returning the string as a new
			// local reference.
			return JNIEnv.NewString (__this.AllUncheckedText);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getAllUncheckedText' and count(parameter)=0]"
		public virtual unsafe string? AllUncheckedText {
			[Register ("getAllUncheckedText", "()Ljava/lang/String;", "GetGetAllUncheckedTextHandler")]
			get {
				// Signature "()Ljava/lang/String;": no arguments, String result.
				const string __id = "getAllUncheckedText.()Ljava/lang/String;";
				// Virtual Java call; the returned local reference is converted and freed on the
				// next line.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cache for the getter callback of the theme property. The setter has its own cache below
		/// because Java sees two separate methods.
		/// </summary>
		static global::System.Delegate? cb_getChoiceDialogTheme;
#pragma warning disable 0169
		static global::System.Delegate GetGetChoiceDialogThemeHandler ()
		{
			// _JniMarshal_PP_I is the shape with no arguments beyond environment and receiver and
			// an int result.
			if (cb_getChoiceDialogTheme is null)
				cb_getChoiceDialogTheme = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetChoiceDialogTheme);
			return cb_getChoiceDialogTheme;
		}

		static int n_GetChoiceDialogTheme (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards to the managed getter, so a subclass override of ChoiceDialogTheme answers
			// Java's getChoiceDialogTheme.
			return __this.ChoiceDialogTheme;
		}
#pragma warning restore 0169

		/// <summary>
		/// Separate cache for setChoiceDialogTheme; a property's get and set each map to their own
		/// Java method.
		/// </summary>
		static global::System.Delegate? cb_setChoiceDialogTheme_I;
#pragma warning disable 0169
		static global::System.Delegate GetSetChoiceDialogTheme_IHandler ()
		{
			// _JniMarshal_PPI_V: environment, receiver and one int, returning nothing. This
			// matches n_SetChoiceDialogTheme_I below.
			if (cb_setChoiceDialogTheme_I is null)
				cb_setChoiceDialogTheme_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetChoiceDialogTheme_I);
			return cb_setChoiceDialogTheme_I;
		}

		static void n_SetChoiceDialogTheme_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Assigns through the managed property, so a subclass override of the setter runs when
			// Java calls setChoiceDialogTheme.
			__this.ChoiceDialogTheme = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getChoiceDialogTheme' and count(parameter)=0]"
		public virtual unsafe int ChoiceDialogTheme {
			[Register ("getChoiceDialogTheme", "()I", "GetGetChoiceDialogThemeHandler")]
			get {
				const string __id = "getChoiceDialogTheme.()I";
				// "()I" means no arguments and an int result; primitive results need no reference
				// cleanup.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}

			[Register ("setChoiceDialogTheme", "(I)V", "GetSetChoiceDialogTheme_IHandler")]
			set {
				const string __id = "setChoiceDialogTheme.(I)V";
				// The single int argument goes into a one-element stack buffer; signature "(I)V"
				// means one int, no result.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				// Calls the Java setter; it returns nothing, so there is no result to convert.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Cache for the isSelectAll callback.
		/// </summary>
		static global::System.Delegate? cb_isSelectAll;
#pragma warning disable 0169
		static global::System.Delegate GetIsSelectAllHandler ()
		{
			// _JniMarshal_PP_Z has a boolean result and no extra arguments.
			if (cb_isSelectAll is null)
				cb_isSelectAll = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsSelectAll);
			return cb_isSelectAll;
		}

		static bool n_IsSelectAll (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the managed IsSelectAll, which a subclass may override.
			return __this.IsSelectAll;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='isSelectAll' and count(parameter)=0]"
		public virtual unsafe bool IsSelectAll {
			[Register ("isSelectAll", "()Z", "GetIsSelectAllHandler")]
			get {
				const string __id = "isSelectAll.()Z";
				// Calls the Java isSelectAll method, which is distinct from the protected
				// SelectAll field accessor above. The two are not tied together anywhere in this
				// code.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cache for the isSelectNone callback.
		/// </summary>
		static global::System.Delegate? cb_isSelectNone;
#pragma warning disable 0169
		static global::System.Delegate GetIsSelectNoneHandler ()
		{
			if (cb_isSelectNone is null)
				cb_isSelectNone = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsSelectNone);
			return cb_isSelectNone;
		}

		static bool n_IsSelectNone (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards Java's isSelectNone to the managed property.
			return __this.IsSelectNone;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='isSelectNone' and count(parameter)=0]"
		public virtual unsafe bool IsSelectNone {
			[Register ("isSelectNone", "()Z", "GetIsSelectNoneHandler")]
			get {
				const string __id = "isSelectNone.()Z";
				// "()Z": no arguments, boolean result.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cache for the getListener callback.
		/// </summary>
		static global::System.Delegate? cb_getListener;
#pragma warning disable 0169
		static global::System.Delegate GetGetListenerHandler ()
		{
			if (cb_getListener is null)
				cb_getListener = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetListener);
			return cb_getListener;
		}

		static IntPtr n_GetListener (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the managed listener into a local JNI handle that Java receives as the
			// return value.
			return JNIEnv.ToLocalJniHandle (__this.Listener);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getListener' and count(parameter)=0]"
		public virtual unsafe global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener Listener {
			[Register ("getListener", "()Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener;", "GetGetListenerHandler")]
			get {
				const string __id = "getListener.()Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener;";
				// The signature names the nested Java interface with a dollar sign,
				// BaseMultiSelectSpinner$MultiSpinnerListener, which is how JNI spells a nested
				// type.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Returns the existing managed peer for the Java listener, or wraps it through the
				// interface's invoker type. The local reference is handed over.
				return global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cache for the getMaxSelectedItems callback.
		/// </summary>
		static global::System.Delegate? cb_getMaxSelectedItems;
#pragma warning disable 0169
		static global::System.Delegate GetGetMaxSelectedItemsHandler ()
		{
			if (cb_getMaxSelectedItems is null)
				cb_getMaxSelectedItems = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMaxSelectedItems);
			return cb_getMaxSelectedItems;
		}

		static int n_GetMaxSelectedItems (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards Java's getMaxSelectedItems to the managed property.
			return __this.MaxSelectedItems;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getMaxSelectedItems' and count(parameter)=0]"
		public virtual unsafe int MaxSelectedItems {
			[Register ("getMaxSelectedItems", "()I", "GetGetMaxSelectedItemsHandler")]
			get {
				const string __id = "getMaxSelectedItems.()I";
				// Reads the int straight from the virtual call; there is no setter property here,
				// only SetMaxSelectedItems further down.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cache for the getMinSelectedItems callback.
		/// </summary>
		static global::System.Delegate? cb_getMinSelectedItems;
#pragma warning disable 0169
		static global::System.Delegate GetGetMinSelectedItemsHandler ()
		{
			if (cb_getMinSelectedItems is null)
				cb_getMinSelectedItems = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetMinSelectedItems);
			return cb_getMinSelectedItems;
		}

		static int n_GetMinSelectedItems (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards Java's getMinSelectedItems to the managed property.
			return __this.MinSelectedItems;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getMinSelectedItems' and count(parameter)=0]"
		public virtual unsafe int MinSelectedItems {
			[Register ("getMinSelectedItems", "()I", "GetGetMinSelectedItemsHandler")]
			get {
				const string __id = "getMinSelectedItems.()I";
				// Returns whatever int the Java method yields; no range is checked on this side.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cache for the getSpinnerItemLayout callback.
		/// </summary>
		static global::System.Delegate? cb_getSpinnerItemLayout;
#pragma warning disable 0169
		static global::System.Delegate GetGetSpinnerItemLayoutHandler ()
		{
			if (cb_getSpinnerItemLayout is null)
				cb_getSpinnerItemLayout = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetSpinnerItemLayout);
			return cb_getSpinnerItemLayout;
		}

		static int n_GetSpinnerItemLayout (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the managed SpinnerItemLayout so a subclass override can supply the value to
			// Java.
			return __this.SpinnerItemLayout;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getSpinnerItemLayout' and count(parameter)=0]"
		public virtual unsafe int SpinnerItemLayout {
			[Register ("getSpinnerItemLayout", "()I", "GetGetSpinnerItemLayoutHandler")]
			get {
				const string __id = "getSpinnerItemLayout.()I";
				// Reads the int result of the Java getter. The matching write goes through
				// SetSpinnerItemLayout, not a property setter.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Cache for the getSpinnerText callback.
		/// </summary>
		static global::System.Delegate? cb_getSpinnerText;
#pragma warning disable 0169
		static global::System.Delegate GetGetSpinnerTextHandler ()
		{
			if (cb_getSpinnerText is null)
				cb_getSpinnerText = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSpinnerText);
			return cb_getSpinnerText;
		}

		static IntPtr n_GetSpinnerText (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Builds a Java string from the managed SpinnerText for Java to receive.
			return JNIEnv.NewString (__this.SpinnerText);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getSpinnerText' and count(parameter)=0]"
		public virtual unsafe string? SpinnerText {
			[Register ("getSpinnerText", "()Ljava/lang/String;", "GetGetSpinnerTextHandler")]
			get {
				const string __id = "getSpinnerText.()Ljava/lang/String;";
				// Calls getSpinnerText; the string is converted on the next line.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef makes GetString release the returned reference after copying
				// the text.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cache for the getter of the title divider color.
		/// </summary>
		static global::System.Delegate? cb_getTitleDividerColor;
#pragma warning disable 0169
		static global::System.Delegate GetGetTitleDividerColorHandler ()
		{
			if (cb_getTitleDividerColor is null)
				cb_getTitleDividerColor = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetTitleDividerColor);
			return cb_getTitleDividerColor;
		}

		static int n_GetTitleDividerColor (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards Java's getTitleDividerColor to the managed property.
			return __this.TitleDividerColor;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the setter of the title divider color, kept apart from the getter's cache.
		/// </summary>
		static global::System.Delegate? cb_setTitleDividerColor_I;
#pragma warning disable 0169
		static global::System.Delegate GetSetTitleDividerColor_IHandler ()
		{
			if (cb_setTitleDividerColor_I is null)
				cb_setTitleDividerColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetTitleDividerColor_I);
			return cb_setTitleDividerColor_I;
		}

		static void n_SetTitleDividerColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Lets a managed override of the setter handle Java's setTitleDividerColor.
			__this.TitleDividerColor = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getTitleDividerColor' and count(parameter)=0]"
		public virtual unsafe int TitleDividerColor {
			[Register ("getTitleDividerColor", "()I", "GetGetTitleDividerColorHandler")]
			get {
				const string __id = "getTitleDividerColor.()I";
				// "()I": no arguments, int result.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}

			[Register ("setTitleDividerColor", "(I)V", "GetSetTitleDividerColor_IHandler")]
			set {
				const string __id = "setTitleDividerColor.(I)V";
				// One int argument in a stack buffer for the "(I)V" setter.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Cache for the getTitleDividerDrawable callback.
		/// </summary>
		static global::System.Delegate? cb_getTitleDividerDrawable;
#pragma warning disable 0169
		static global::System.Delegate GetGetTitleDividerDrawableHandler ()
		{
			if (cb_getTitleDividerDrawable is null)
				cb_getTitleDividerDrawable = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetTitleDividerDrawable);
			return cb_getTitleDividerDrawable;
		}

		static IntPtr n_GetTitleDividerDrawable (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Turns the managed Drawable into a local JNI handle for Java.
			return JNIEnv.ToLocalJniHandle (__this.TitleDividerDrawable);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the Drawable setter. Its name spells out the parameter type because every JNI
		/// type is part of the callback name.
		/// </summary>
		static global::System.Delegate? cb_setTitleDividerDrawable_Landroid_graphics_drawable_Drawable_;
#pragma warning disable 0169
		static global::System.Delegate GetSetTitleDividerDrawable_Landroid_graphics_drawable_Drawable_Handler ()
		{
			// _JniMarshal_PPL_V: environment, receiver and one object handle, returning nothing.
			if (cb_setTitleDividerDrawable_Landroid_graphics_drawable_Drawable_ is null)
				cb_setTitleDividerDrawable_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetTitleDividerDrawable_Landroid_graphics_drawable_Drawable_);
			return cb_setTitleDividerDrawable_Landroid_graphics_drawable_Drawable_;
		}

		static void n_SetTitleDividerDrawable_Landroid_graphics_drawable_Drawable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the incoming Drawable reference without taking ownership, because it belongs
			// to Java's call frame.
			global::Android.Graphics.Drawables.Drawable? p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Assigns through the managed property, so an override of the setter sees Java's call.
			__this.TitleDividerDrawable = p0;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getTitleDividerDrawable' and count(parameter)=0]"
		public virtual unsafe global::Android.Graphics.Drawables.Drawable? TitleDividerDrawable {
			[Register ("getTitleDividerDrawable", "()Landroid/graphics/drawable/Drawable;", "GetGetTitleDividerDrawableHandler")]
			get {
				const string __id = "getTitleDividerDrawable.()Landroid/graphics/drawable/Drawable;";
				// "()Landroid/graphics/drawable/Drawable;": no arguments, Drawable result.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps or reuses the managed peer of the returned Drawable and takes over the
				// local reference.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Drawables.Drawable> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			[Register ("setTitleDividerDrawable", "(Landroid/graphics/drawable/Drawable;)V", "GetSetTitleDividerDrawable_Landroid_graphics_drawable_Drawable_Handler")]
			set {
				// Signature "(Landroid/graphics/drawable/Drawable;)V": one Drawable, no result.
				const string __id = "setTitleDividerDrawable.(Landroid/graphics/drawable/Drawable;)V";
				// The try/finally exists only so KeepAlive runs after the call, including when the
				// call throws.
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the Drawable wrapper reachable until Java has received its reference.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Cache for the getSelected callback.
		/// </summary>
		static global::System.Delegate? cb_getSelected;
#pragma warning disable 0169
		static global::System.Delegate GetGetSelectedHandler ()
		{
			if (cb_getSelected is null)
				cb_getSelected = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSelected);
			return cb_getSelected;
		}

		static IntPtr n_GetSelected (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// JNIEnv.NewArray builds a Java boolean array from the managed result and returns it
			// as a local reference.
			return JNIEnv.NewArray (__this.GetSelected ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='getSelected' and count(parameter)=0]"
		[Register ("getSelected", "()[Z", "GetGetSelectedHandler")]
		public virtual unsafe bool[] GetSelected ()
		{
			// "()[Z": no arguments, a Java boolean array result; [Z is the JNI descriptor for
			// boolean[].
			const string __id = "getSelected.()[Z";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Converts the returned Java boolean array into a managed bool array and releases the
			// local reference. The cast matches the element type passed to GetArray.
			return (bool[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (bool));
		}

		/// <summary>
		/// Cache for the onCancel callback from the cancel-listener interface this class
		/// implements.
		/// </summary>
		static global::System.Delegate? cb_onCancel_Landroid_content_DialogInterface_;
#pragma warning disable 0169
		static global::System.Delegate GetOnCancel_Landroid_content_DialogInterface_Handler ()
		{
			if (cb_onCancel_Landroid_content_DialogInterface_ is null)
				cb_onCancel_Landroid_content_DialogInterface_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnCancel_Landroid_content_DialogInterface_);
			return cb_onCancel_Landroid_content_DialogInterface_;
		}

		/// <summary>
		/// Runs when Java invokes onCancel on this object, for example when the dialog this spinner
		/// listens to is cancelled.
		/// </summary>
		static void n_OnCancel_Landroid_content_DialogInterface_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the dialog argument without owning its reference.
			global::Android.Content.IDialogInterface? p0 = global::Java.Lang.Object.GetObject<global::Android.Content.IDialogInterface> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed OnCancel, so subclasses can override the reaction to a
			// cancelled dialog.
			__this.OnCancel (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='onCancel' and count(parameter)=1 and parameter[1][@type='android.content.DialogInterface']]"
		[Register ("onCancel", "(Landroid/content/DialogInterface;)V", "GetOnCancel_Landroid_content_DialogInterface_Handler")]
		public virtual unsafe void OnCancel (global::Android.Content.IDialogInterface? p0)
		{
			// Signature "(Landroid/content/DialogInterface;)V": one DialogInterface, no result.
			const string __id = "onCancel.(Landroid/content/DialogInterface;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// Calls the Java onCancel with the managed dialog passed as its reference.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the dialog wrapper alive for the duration of the call.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cache for the three-argument onClick of the multi-choice click listener.
		/// </summary>
		static global::System.Delegate? cb_onClick_Landroid_content_DialogInterface_IZ;
#pragma warning disable 0169
		static global::System.Delegate GetOnClick_Landroid_content_DialogInterface_IZHandler ()
		{
			if (cb_onClick_Landroid_content_DialogInterface_IZ is null)
				cb_onClick_Landroid_content_DialogInterface_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIZ_V) n_OnClick_Landroid_content_DialogInterface_IZ);
			return cb_onClick_Landroid_content_DialogInterface_IZ;
		}

		/// <summary>
		/// The Android multi-choice callback passes the dialog, the position of the clicked item
		/// and its new checked state, in that order.
		/// </summary>
		static void n_OnClick_Landroid_content_DialogInterface_IZ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, bool p2)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Content.IDialogInterface? p0 = global::Java.Lang.Object.GetObject<global::Android.Content.IDialogInterface> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Passes all three values to the managed OnClick so a subclass override sees every
			// check change.
			__this.OnClick (p0, p1, p2);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='onClick' and count(parameter)=3 and parameter[1][@type='android.content.DialogInterface'] and parameter[2][@type='int'] and parameter[3][@type='boolean']]"
		[Register ("onClick", "(Landroid/content/DialogInterface;IZ)V", "GetOnClick_Landroid_content_DialogInterface_IZHandler")]
		public virtual unsafe void OnClick (global::Android.Content.IDialogInterface? p0, int p1, bool p2)
		{
			// Signature "(Landroid/content/DialogInterface;IZ)V": dialog, int position and boolean
			// checked flag, in that order.
			const string __id = "onClick.(Landroid/content/DialogInterface;IZ)V";
			try {
				// Three arguments go into a stack buffer; only the first is a reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				// Calls the Java onClick; its body decides what a check change does.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Only the dialog needs KeepAlive; the int and boolean are copied into the buffer.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cache for performClick. In this wrapper the method is abstract, so Java reaches a
		/// managed implementation through it.
		/// </summary>
		static global::System.Delegate? cb_performClick;
#pragma warning disable 0169
		static global::System.Delegate GetPerformClickHandler ()
		{
			// _JniMarshal_PP_Z returns a boolean, matching performClick's "()Z".
			if (cb_performClick is null)
				cb_performClick = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_PerformClick);
			return cb_performClick;
		}

		static bool n_PerformClick (IntPtr jnienv, IntPtr native__this)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Calls the abstract PerformClick, so only a concrete subclass's implementation can
			// answer. Its result goes back to Java.
			return __this.PerformClick ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cache for the refreshSpinnerText callback.
		/// </summary>
		static global::System.Delegate? cb_refreshSpinnerText_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetRefreshSpinnerText_Ljava_lang_String_Handler ()
		{
			if (cb_refreshSpinnerText_Ljava_lang_String_ is null)
				cb_refreshSpinnerText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RefreshSpinnerText_Ljava_lang_String_);
			return cb_refreshSpinnerText_Ljava_lang_String_;
		}

		static void n_RefreshSpinnerText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the incoming Java string to managed text without freeing it, since the
			// reference belongs to Java's frame.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Lets a managed override of RefreshSpinnerText receive Java's call.
			__this.RefreshSpinnerText (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='refreshSpinnerText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("refreshSpinnerText", "(Ljava/lang/String;)V", "GetRefreshSpinnerText_Ljava_lang_String_Handler")]
		public virtual unsafe void RefreshSpinnerText (string? p0)
		{
			// Signature "(Ljava/lang/String;)V": one String, no result.
			const string __id = "refreshSpinnerText.(Ljava/lang/String;)V";
			// Makes a Java copy of the text. The local reference is released in finally once the
			// call returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Invokes the Java method with the new string reference.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Deleted even when the call throws, so repeated refreshes do not accumulate local
				// references.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cache for selectItem, which takes an int and a boolean and returns an object.
		/// </summary>
		static global::System.Delegate? cb_selectItem_IZ;
#pragma warning disable 0169
		static global::System.Delegate GetSelectItem_IZHandler ()
		{
			if (cb_selectItem_IZ is null)
				cb_selectItem_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIZ_L) n_SelectItem_IZ);
			return cb_selectItem_IZ;
		}

		static IntPtr n_SelectItem_IZ (IntPtr jnienv, IntPtr native__this, int p0, bool p1)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Converts the managed result back into a local JNI handle as Java's return value.
			return JNIEnv.ToLocalJniHandle (__this.SelectItem (p0, p1));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='selectItem' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		[Register ("selectItem", "(IZ)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSelectItem_IZHandler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object SelectItem (int p0, bool p1)
		{
			// The Java return type is written as the erased bound BaseMultiSelectSpinner, while
			// the JavaTypeParameters attribute records the type parameter T. The managed method
			// therefore returns Java.Lang.Object.
			const string __id = "selectItem.(IZ)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (p0);
			__args [1] = new JniArgumentValue (p1);
			// Packs the index and boolean, then makes the virtual Java call.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Wraps or reuses the managed peer for the returned object and takes the local
			// reference. Callers cast the result to the type they need.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cache for setAllCheckedText; _JniMarshal_PPL_L takes one object and returns one.
		/// </summary>
		static global::System.Delegate? cb_setAllCheckedText_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetSetAllCheckedText_Ljava_lang_String_Handler ()
		{
			if (cb_setAllCheckedText_Ljava_lang_String_ is null)
				cb_setAllCheckedText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetAllCheckedText_Ljava_lang_String_);
			return cb_setAllCheckedText_Ljava_lang_String_;
		}

		static IntPtr n_SetAllCheckedText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads the Java string argument without freeing it.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed result goes back to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.SetAllCheckedText (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setAllCheckedText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setAllCheckedText", "(Ljava/lang/String;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetAllCheckedText_Ljava_lang_String_Handler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object? SetAllCheckedText (string? p0)
		{
			// String in, BaseMultiSelectSpinner-typed object out, with T recorded separately by
			// the JavaTypeParameters attribute.
			const string __id = "setAllCheckedText.(Ljava/lang/String;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			// The Java string copy exists only for the duration of this call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Converts the returned reference before finally runs. Only the argument string is
				// deleted there, not the result.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Always frees the argument string, whether the call returned or threw.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cache for setAllUncheckedText, the same shape as setAllCheckedText.
		/// </summary>
		static global::System.Delegate? cb_setAllUncheckedText_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetSetAllUncheckedText_Ljava_lang_String_Handler ()
		{
			if (cb_setAllUncheckedText_Ljava_lang_String_ is null)
				cb_setAllUncheckedText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetAllUncheckedText_Ljava_lang_String_);
			return cb_setAllUncheckedText_Ljava_lang_String_;
		}

		static IntPtr n_SetAllUncheckedText_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps Java's string argument; the reference stays with Java.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Returns the managed result to Java as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.SetAllUncheckedText (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setAllUncheckedText' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setAllUncheckedText", "(Ljava/lang/String;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetAllUncheckedText_Ljava_lang_String_Handler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object? SetAllUncheckedText (string? p0)
		{
			// Same signature pattern as setAllCheckedText, for the unchecked text.
			const string __id = "setAllUncheckedText.(Ljava/lang/String;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			// Creates the temporary Java string that is passed as the argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Takes over the returned reference and yields its managed peer.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the argument string in every case.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cache for setListener. The long name encodes the nested Java interface type of its
		/// parameter.
		/// </summary>
		static global::System.Delegate? cb_setListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_;
#pragma warning disable 0169
		static global::System.Delegate GetSetListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_Handler ()
		{
			if (cb_setListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_ is null)
				cb_setListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_);
			return cb_setListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_;
		}

		static IntPtr n_SetListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the Java listener argument; when it is not a managed object, the interface's
			// invoker type is used.
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener? p0 = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Calls the managed SetListener and returns its result to Java as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.SetListener (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner.MultiSpinnerListener']]"
		[Register ("setListener", "(Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetListener_Lio_apptik_widget_multiselectspinner_BaseMultiSelectSpinner_MultiSpinnerListener_Handler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object? SetListener (global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener? p0)
		{
			// Takes a MultiSpinnerListener and returns the generic BaseMultiSelectSpinner type,
			// hence the Java.Lang.Object result.
			const string __id = "setListener.(Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Passes the listener's Java reference; for a managed implementation this is its
				// Java peer.
				__args [0] = new JniArgumentValue (p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Converts the returned reference into a managed object.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the listener wrapper alive until Java has taken its reference.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cache for setMaxSelectedItems; _JniMarshal_PPI_L takes an int and returns an object.
		/// </summary>
		static global::System.Delegate? cb_setMaxSelectedItems_I;
#pragma warning disable 0169
		static global::System.Delegate GetSetMaxSelectedItems_IHandler ()
		{
			if (cb_setMaxSelectedItems_I is null)
				cb_setMaxSelectedItems_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_SetMaxSelectedItems_I);
			return cb_setMaxSelectedItems_I;
		}

		static IntPtr n_SetMaxSelectedItems_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards the int to the managed method and returns the result handle to Java.
			return JNIEnv.ToLocalJniHandle (__this.SetMaxSelectedItems (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setMaxSelectedItems' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setMaxSelectedItems", "(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetMaxSelectedItems_IHandler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object SetMaxSelectedItems (int p0)
		{
			// Signature "(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;": an int
			// in, the spinner type out.
			const string __id = "setMaxSelectedItems.(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The limit is passed through unchanged; no range check is made on this side.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Wraps the returned object, taking the local reference.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cache for setMinSelectedItems.
		/// </summary>
		static global::System.Delegate? cb_setMinSelectedItems_I;
#pragma warning disable 0169
		static global::System.Delegate GetSetMinSelectedItems_IHandler ()
		{
			if (cb_setMinSelectedItems_I is null)
				cb_setMinSelectedItems_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_SetMinSelectedItems_I);
			return cb_setMinSelectedItems_I;
		}

		static IntPtr n_SetMinSelectedItems_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Forwards the int to the managed method and returns the result to Java.
			return JNIEnv.ToLocalJniHandle (__this.SetMinSelectedItems (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setMinSelectedItems' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setMinSelectedItems", "(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetMinSelectedItems_IHandler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object SetMinSelectedItems (int p0)
		{
			// Same signature shape as setMaxSelectedItems.
			const string __id = "setMinSelectedItems.(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The minimum is passed unchanged; the values are not checked against MaxSelectedItems
			// here.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Takes the returned local reference and wraps it.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cache for setSelectAll; _JniMarshal_PPZ_L takes a boolean and returns an object.
		/// </summary>
		static global::System.Delegate? cb_setSelectAll_Z;
#pragma warning disable 0169
		static global::System.Delegate GetSetSelectAll_ZHandler ()
		{
			if (cb_setSelectAll_Z is null)
				cb_setSelectAll_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_SetSelectAll_Z);
			return cb_setSelectAll_Z;
		}

		static IntPtr n_SetSelectAll_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Calls the managed SetSelectAll and returns its result handle.
			return JNIEnv.ToLocalJniHandle (__this.SetSelectAll (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setSelectAll' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setSelectAll", "(Z)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetSelectAll_ZHandler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object SetSelectAll (bool p0)
		{
			// "(Z)" marks the single boolean parameter.
			const string __id = "setSelectAll.(Z)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The boolean is packed directly; no reference is involved.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Wraps the returned object and takes ownership of its local reference.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cache for setSpinnerItemLayout.
		/// </summary>
		static global::System.Delegate? cb_setSpinnerItemLayout_I;
#pragma warning disable 0169
		static global::System.Delegate GetSetSpinnerItemLayout_IHandler ()
		{
			if (cb_setSpinnerItemLayout_I is null)
				cb_setSpinnerItemLayout_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_SetSpinnerItemLayout_I);
			return cb_setSpinnerItemLayout_I;
		}

		static IntPtr n_SetSpinnerItemLayout_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Calls the managed SetSpinnerItemLayout and returns the result handle.
			return JNIEnv.ToLocalJniHandle (__this.SetSpinnerItemLayout (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setSpinnerItemLayout' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setSpinnerItemLayout", "(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetSpinnerItemLayout_IHandler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object SetSpinnerItemLayout (int p0)
		{
			// Takes the layout value as a plain int; the getter SpinnerItemLayout reads it back
			// through getSpinnerItemLayout.
			const string __id = "setSpinnerItemLayout.(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The value is stored in a one-element argument buffer.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Converts the returned reference into a managed object.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cache for the int overload of setTitle. The suffix _I keeps it apart from the String
		/// overload below.
		/// </summary>
		static global::System.Delegate? cb_setTitle_I;
#pragma warning disable 0169
		static global::System.Delegate GetSetTitle_IHandler ()
		{
			if (cb_setTitle_I is null)
				cb_setTitle_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_SetTitle_I);
			return cb_setTitle_I;
		}

		static IntPtr n_SetTitle_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns the result of the managed int-taking SetTitle to Java.
			return JNIEnv.ToLocalJniHandle (__this.SetTitle (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setTitle' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setTitle", "(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetTitle_IHandler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object SetTitle (int p0)
		{
			// Java picks this overload by the "(I)" signature, so the int and String overloads
			// never collide even though they share a name.
			const string __id = "setTitle.(I)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Packs the int argument for the call.
			__args [0] = new JniArgumentValue (p0);
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
			// Wraps the returned object, taking the local reference.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		/// <summary>
		/// Cache for the String overload of setTitle.
		/// </summary>
		static global::System.Delegate? cb_setTitle_Ljava_lang_String_;
#pragma warning disable 0169
		static global::System.Delegate GetSetTitle_Ljava_lang_String_Handler ()
		{
			if (cb_setTitle_Ljava_lang_String_ is null)
				cb_setTitle_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SetTitle_Ljava_lang_String_);
			return cb_setTitle_Ljava_lang_String_;
		}

		static IntPtr n_SetTitle_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reads the Java title string without freeing its reference.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Overload resolution on the managed string picks the String-taking SetTitle.
			return JNIEnv.ToLocalJniHandle (__this.SetTitle (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/class[@name='BaseMultiSelectSpinner']/method[@name='setTitle' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setTitle", "(Ljava/lang/String;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;", "GetSetTitle_Ljava_lang_String_Handler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner"})]
		public virtual unsafe global::Java.Lang.Object? SetTitle (string? p0)
		{
			// "(Ljava/lang/String;)" selects the String overload of the Java setTitle.
			const string __id = "setTitle.(Ljava/lang/String;)Lio/apptik/widget/multiselectspinner/BaseMultiSelectSpinner;";
			// Creates the temporary Java string for the argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Converts the result before finally deletes the argument reference.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the argument string even when the call throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Shared by every instance and by all the JNI calls in this class. It resolves members
		/// against the Java class named in the constructor call and hides the Spinner table with
		/// new.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		new static readonly JniPeerMembers _members = new XAPeerMembers ("io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner", typeof (BaseMultiSelectSpinner));
		// Metadata.xml XPath interface reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/interface[@name='BaseMultiSelectSpinner.MultiSpinnerListener']"
		[Register ("io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener", DoNotGenerateAcw=true)]
		internal class IMultiSpinnerListenerInvoker : global::Java.Lang.Object, IMultiSpinnerListener {
			/// <summary>
			/// Global reference to the concrete Java class of the wrapped listener, set in the
			/// constructor and freed in Dispose.
			/// </summary>
			IntPtr class_ref;

	/// <summary>
	/// Lookup table keyed by the Java interface name, used here to reach the interface class
	/// handle.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
	new static readonly JniPeerMembers _members = new XAPeerMembers ("io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener", typeof (IMultiSpinnerListenerInvoker));

			/// <summary>
			/// Handle of the Java interface class itself, which Validate checks incoming objects
			/// against.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				// Makes base-class helpers resolve members against the listener interface.
				get { return _members; }
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				// Returns the instance's concrete class, not the interface, so lookups see the
				// actual implementation.
				get { return class_ref; }
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Trimming doesn't affect types generated by generator.")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				// The managed type of this invoker, taken from _members.
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Returns the existing managed peer or wraps the handle as an IMultiSpinnerListener.
			/// Transfer says whether the caller's reference is handed over.
			/// </summary>
			public static IMultiSpinnerListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IMultiSpinnerListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the constructor's base call, before the base constructor takes over the
			/// handle.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				// Rejects any object that is not an instance of the listener interface. The thrown
				// message names the object's actual Java class and the expected interface.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "io.apptik.widget.multiselectspinner.BaseMultiSelectSpinner.MultiSpinnerListener"));
				// Returns the handle unchanged so it can be passed straight to the base
				// constructor.
				return handle;
			}

			/// <summary>
			/// Frees the class reference before the base class releases the object itself.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				// The check avoids deleting a handle that was never created or has already been
				// freed.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				// Zeroing the field makes a second Dispose call skip the delete.
				this.class_ref = IntPtr.Zero;
				// Lets the base class release the wrapped Java object reference.
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs first; a non-listener handle throws before any wrapper exists.
			/// </summary>
			public IMultiSpinnerListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference to the object's runtime class.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				// Promotes it to a global reference because local references end with the current
				// native frame, while OnItemsSelected looks up the method on this class later.
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				// The local reference is no longer needed once the global one exists.
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cache for the callback Java uses when it calls onItemsSelected on a managed
			/// listener.
			/// </summary>
			static Delegate? cb_onItemsSelected_arrayZ;
#pragma warning disable 0169
			static Delegate GetOnItemsSelected_arrayZHandler ()
			{
				// Built once; the Register attribute on the interface method points the runtime to
				// this handler.
				if (cb_onItemsSelected_arrayZ is null)
					cb_onItemsSelected_arrayZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnItemsSelected_arrayZ);
				return cb_onItemsSelected_arrayZ;
			}

			/// <summary>
			/// Entry from Java: native_p0 is the Java boolean array being passed to the listener.
			/// </summary>
			static void n_OnItemsSelected_arrayZ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				// Looks up the managed listener behind the Java receiver.
				global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener? __this = global::Java.Lang.Object.GetObject<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				// Converts the Java boolean array to a managed array without releasing Java's
				// reference.
				bool[]? p0 = (bool[]?) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (bool));
				// Calls the managed implementation, which may change entries in the array.
				__this.OnItemsSelected (p0);
				// Writes the managed array back into the Java array, so changes the handler made
				// reach the Java caller. Nothing is written back for a null array.
				if (p0 is not null)
					JNIEnv.CopyArray (p0, native_p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance cache for the onItemsSelected method ID, filled on the first call.
			/// </summary>
			IntPtr id_onItemsSelected_arrayZ;
			/// <summary>
			/// Called from C# to invoke a Java-implemented listener.
			/// </summary>
			public unsafe void OnItemsSelected (bool[]? p0)
			{
				// Looks the method up on the concrete class held in class_ref. "([Z)V" means one
				// boolean array and no result.
				if (id_onItemsSelected_arrayZ == IntPtr.Zero)
					id_onItemsSelected_arrayZ = JNIEnv.GetMethodID (class_ref, "onItemsSelected", "([Z)V");
				// Creates a Java boolean array holding the managed values.
				IntPtr native_p0 = JNIEnv.NewArray (p0);
				JValue* __args = stackalloc JValue [1];
				// The array reference is passed as the single JValue argument.
				__args [0] = new JValue (native_p0);
				// Calls the Java listener's onItemsSelected with virtual dispatch.
				JNIEnv.CallVoidMethod  (Handle, id_onItemsSelected_arrayZ, __args);
				// Deleting the local reference and copying back happen only for a non-null array.
				if (p0 is not null) {
					// Copies the Java array back into p0 so changes made by the Java listener show
					// up in the caller's array.
					JNIEnv.CopyArray (native_p0, p0);
					// Frees the temporary Java array after its values have been copied back.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

		}
		/// <summary>
		/// Carries the selection array to C# event handlers.
		/// </summary>
		public class MultiSpinnerEventArgs : global::System.EventArgs {
			/// <summary>
			/// Holds whatever array was passed in, possibly null; the constructor does not copy it.
			/// </summary>
			bool[]? p0;
			public MultiSpinnerEventArgs (bool[]? p0)
			{
				// Stores the caller's reference itself, so handlers see the same array instance.
				this.p0 = p0;
			}

			/// <summary>
			/// Read-only access to the stored selection array; each entry is a boolean flag.
			/// </summary>
			public bool[]? P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// A Java object of the registered mono/... class that lets a C# event handler act as a
		/// Java MultiSpinnerListener.
		/// </summary>
		[global::Android.Runtime.Register ("mono/io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner_MultiSpinnerListenerImplementor")]
		internal sealed class IMultiSpinnerListenerImplementor : global::Java.Lang.Object, IMultiSpinnerListener {
			/// <summary>
			/// The object reported as the event sender when OnItemsSelected raises Handler.
			/// </summary>
			object sender;

			/// <summary>
			/// The base call allocates the Java object with its no-argument constructor signature
			/// "()V" and takes over the local reference.
			/// </summary>
			public IMultiSpinnerListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner_MultiSpinnerListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				// Runs the Java constructor only after the managed peer owns the handle.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Android.Runtime.IJavaObject) this).Handle, "()V");
				// Assigned only after the Java constructor has run, so sender is still null during
				// construction.
				this.sender = sender;
			}

			/// <summary>
			/// The C# handler that receives each selection callback; null means no subscriber.
			/// </summary>
			public global::System.EventHandler<global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.MultiSpinnerEventArgs>? Handler;
#pragma warning disable 0169
			/// <summary>
			/// Java calls this when it notifies the listener; it turns the callback into a C#
			/// event.
			/// </summary>
			public void OnItemsSelected (bool[]? p0)
			{
				// Reads the handler once into a local, so a handler removed between the null check
				// and the call does not cause a null invocation.
				var __h = Handler;
				// With no handler set, the callback does nothing.
				if (__h != null)
					__h (sender, new global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.MultiSpinnerEventArgs (p0));
			}
#pragma warning restore 0169

			/// <summary>
			/// Reports true when no handler is attached to this implementor.
			/// </summary>
			internal static bool __IsEmpty (global::IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner.IMultiSpinnerListenerImplementor value)
			{
				// Tests only Handler; sender plays no part in this check.
				return value.Handler is null;
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/interface[@name='BaseMultiSelectSpinner.MultiSpinnerListener']"
		[Register ("io/apptik/widget/multiselectspinner/BaseMultiSelectSpinner$MultiSpinnerListener", "", "IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner/IMultiSpinnerListenerInvoker")]
		public interface IMultiSpinnerListener : IJavaObject, IJavaPeerable
		{

			// Metadata.xml XPath method reference: path="/api/package[@name='io.apptik.widget.multiselectspinner']/interface[@name='BaseMultiSelectSpinner.MultiSpinnerListener']/method[@name='onItemsSelected' and count(parameter)=1 and parameter[1][@type='boolean[]']]"
			[Register ("onItemsSelected", "([Z)V", "GetOnItemsSelected_arrayZHandler:IO.Apptik.Widget.Multiselectspinner.BaseMultiSelectSpinner/IMultiSpinnerListenerInvoker, MultiSelectSpinnerBindingAndroid")]
			void OnItemsSelected (bool[]? p0);

		}

	}
}
