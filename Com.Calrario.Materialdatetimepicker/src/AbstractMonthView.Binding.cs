/*
 * Mirrors a Java month-grid calendar view for C# through JNI. The constants are fixed C# copies of
 * values; the other fields, properties and methods forward to the Java class
 * com/calrario/materialdatetimepicker/date/MonthView, which is found once through class_ref. Field
 * accessors look up a JNI field ID on first use, cache it in a static IntPtr, and then read or
 * write the Java field on every access. Methods run in both directions: a C# call invokes the Java
 * method, choosing a virtual or non-virtual call by comparing GetType() with ThresholdType, while
 * each GetXHandler and n_X pair lets Java reach a C# override named in a Register attribute. Two
 * nested wrappers follow the same scheme: an invoker for the day-click listener interface, and a
 * subclass of the support library's ExploreByTouchHelper.
 */
using System;
using Android.Runtime;

namespace Com.Calrario.Materialdatetimepicker.Date {

	[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/MonthView", DoNotGenerateAcw=true)]
	public abstract partial class AbstractMonthView : global::Android.Views.View
	{
		/// <summary>
		/// These constants are C# literals, not JNI lookups. Reading DefaultFocusMonth or any of
		/// its neighbours never touches the Java class, and each keeps the value written here
		/// whatever the Java field named in its Register attribute holds.
		/// </summary>
		[Register ("DEFAULT_FOCUS_MONTH")]
		protected const int DefaultFocusMonth = -1;

		/// <summary>
		/// Protected, so only subclasses of AbstractMonthView see these defaults. The Register
		/// attribute records the Java field name each one mirrors, but it plays no part in reading
		/// the value.
		/// </summary>
		[Register ("DEFAULT_NUM_DAYS")]
		protected const int DefaultNumDays = 7;

		[Register ("DEFAULT_NUM_ROWS")]
		protected const int DefaultNumRows = 6;

		[Register ("DEFAULT_SELECTED_DAY")]
		protected const int DefaultSelectedDay = -1;

		[Register ("DEFAULT_SHOW_WK_NUM")]
		protected const int DefaultShowWkNum = 0;

		[Register ("DEFAULT_WEEK_START")]
		protected const int DefaultWeekStart = 1;

		[Register ("MAX_NUM_ROWS")]
		protected const int MaxNumRows = 6;

		/// <summary>
		/// The ViewParams strings are public, unlike the protected defaults above, so code outside
		/// the view hierarchy can use them. They are strings, the same key type as the dictionary
		/// that SetMonthParams accepts.
		/// </summary>
		[Register ("VIEW_PARAMS_FOCUS_MONTH")]
		public const string ViewParamsFocusMonth = "focus_month";

		[Register ("VIEW_PARAMS_HEIGHT")]
		public const string ViewParamsHeight = "height";

		[Register ("VIEW_PARAMS_MONTH")]
		public const string ViewParamsMonth = "month";

		[Register ("VIEW_PARAMS_NUM_DAYS")]
		public const string ViewParamsNumDays = "num_days";

		[Register ("VIEW_PARAMS_SELECTED_DAY")]
		public const string ViewParamsSelectedDay = "selected_day";

		[Register ("VIEW_PARAMS_SHOW_WK_NUM")]
		public const string ViewParamsShowWkNum = "show_wk_num";

		[Register ("VIEW_PARAMS_WEEK_START")]
		public const string ViewParamsWeekStart = "week_start";

		[Register ("VIEW_PARAMS_YEAR")]
		public const string ViewParamsYear = "year";

		/// <summary>
		/// Cached JNI field ID for the static int DAY_SELECTED_CIRCLE_SIZE. IntPtr.Zero means it
		/// has not been looked up yet; both accessors fill it on first use, and every later access
		/// skips the lookup.
		/// </summary>
		static IntPtr DAY_SELECTED_CIRCLE_SIZE_jfieldId;

		/// <summary>
		/// Unlike the literal constants above, this property goes to the live Java static field on
		/// every access. A value written here is therefore what Java code reads for every MonthView
		/// instance, not just for one view.
		/// </summary>
		[Register ("DAY_SELECTED_CIRCLE_SIZE")]
		protected static int DaySelectedCircleSize {
			get {
				// The "I" signature must match the Java field's int type exactly. A wrong field
				// name or type makes GetStaticFieldID fail instead of returning an ID.
				if (DAY_SELECTED_CIRCLE_SIZE_jfieldId == IntPtr.Zero)
					DAY_SELECTED_CIRCLE_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DAY_SELECTED_CIRCLE_SIZE", "I");
				// Static fields are reached through class_ref, the class itself, so this read
				// needs no view instance or Handle.
				return JNIEnv.GetStaticIntField (class_ref, DAY_SELECTED_CIRCLE_SIZE_jfieldId);
			}
			set {
				// The setter repeats the same lazy lookup because either accessor may be the first
				// one called.
				if (DAY_SELECTED_CIRCLE_SIZE_jfieldId == IntPtr.Zero)
					DAY_SELECTED_CIRCLE_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DAY_SELECTED_CIRCLE_SIZE", "I");
				// The int is stored as given, with no range check on the C# side.
				JNIEnv.SetStaticField (class_ref, DAY_SELECTED_CIRCLE_SIZE_jfieldId, value);
			}
		}

		/// <summary>
		/// A JNI field ID identifies exactly one field, so DAY_SEPARATOR_WIDTH has its own cache
		/// slot; no slot is shared between properties.
		/// </summary>
		static IntPtr DAY_SEPARATOR_WIDTH_jfieldId;

		/// <summary>
		/// Static int mirror of DAY_SEPARATOR_WIDTH, read and written through class_ref in the same
		/// way as DaySelectedCircleSize.
		/// </summary>
		[Register ("DAY_SEPARATOR_WIDTH")]
		protected static int DaySeparatorWidth {
			get {
				if (DAY_SEPARATOR_WIDTH_jfieldId == IntPtr.Zero)
					DAY_SEPARATOR_WIDTH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DAY_SEPARATOR_WIDTH", "I");
				// Each get crosses into Java, and no managed copy of the value is kept, so a
				// change made by Java code shows up on the next read.
				return JNIEnv.GetStaticIntField (class_ref, DAY_SEPARATOR_WIDTH_jfieldId);
			}
			set {
				if (DAY_SEPARATOR_WIDTH_jfieldId == IntPtr.Zero)
					DAY_SEPARATOR_WIDTH_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DAY_SEPARATOR_WIDTH", "I");
				JNIEnv.SetStaticField (class_ref, DAY_SEPARATOR_WIDTH_jfieldId, value);
			}
		}

		/// <summary>
		/// DefaultHeight is a live static field, not a const like DefaultNumRows. Its value comes
		/// from Java at run time, and a set here changes it for Java code as well.
		/// </summary>
		static IntPtr DEFAULT_HEIGHT_jfieldId;

		[Register ("DEFAULT_HEIGHT")]
		protected static int DefaultHeight {
			get {
				if (DEFAULT_HEIGHT_jfieldId == IntPtr.Zero)
					DEFAULT_HEIGHT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DEFAULT_HEIGHT", "I");
				return JNIEnv.GetStaticIntField (class_ref, DEFAULT_HEIGHT_jfieldId);
			}
			set {
				if (DEFAULT_HEIGHT_jfieldId == IntPtr.Zero)
					DEFAULT_HEIGHT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DEFAULT_HEIGHT", "I");
				// Writing a static field changes it for the Java class as a whole, so every view
				// reads the new value.
				JNIEnv.SetStaticField (class_ref, DEFAULT_HEIGHT_jfieldId, value);
			}
		}

		/// <summary>
		/// MINI_DAY_NUMBER_TEXT_SIZE follows the same static-int pattern. The value is exactly what
		/// Java stored; this property neither scales nor converts it.
		/// </summary>
		static IntPtr MINI_DAY_NUMBER_TEXT_SIZE_jfieldId;

		[Register ("MINI_DAY_NUMBER_TEXT_SIZE")]
		protected static int MiniDayNumberTextSize {
			get {
				if (MINI_DAY_NUMBER_TEXT_SIZE_jfieldId == IntPtr.Zero)
					MINI_DAY_NUMBER_TEXT_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MINI_DAY_NUMBER_TEXT_SIZE", "I");
				return JNIEnv.GetStaticIntField (class_ref, MINI_DAY_NUMBER_TEXT_SIZE_jfieldId);
			}
			set {
				if (MINI_DAY_NUMBER_TEXT_SIZE_jfieldId == IntPtr.Zero)
					MINI_DAY_NUMBER_TEXT_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MINI_DAY_NUMBER_TEXT_SIZE", "I");
				JNIEnv.SetStaticField (class_ref, MINI_DAY_NUMBER_TEXT_SIZE_jfieldId, value);
			}
		}

		/// <summary>
		/// Static int MIN_HEIGHT, accessed through class_ref. In a JNI field signature, the letter
		/// "I" is the code for the Java primitive int.
		/// </summary>
		static IntPtr MIN_HEIGHT_jfieldId;

		[Register ("MIN_HEIGHT")]
		protected static int MinHeight {
			get {
				if (MIN_HEIGHT_jfieldId == IntPtr.Zero)
					MIN_HEIGHT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MIN_HEIGHT", "I");
				return JNIEnv.GetStaticIntField (class_ref, MIN_HEIGHT_jfieldId);
			}
			set {
				if (MIN_HEIGHT_jfieldId == IntPtr.Zero)
					MIN_HEIGHT_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MIN_HEIGHT", "I");
				JNIEnv.SetStaticField (class_ref, MIN_HEIGHT_jfieldId, value);
			}
		}

		/// <summary>
		/// Another static int. A JNI field ID stays valid while its class stays loaded, which is
		/// why one lookup per process is enough for every later get or set.
		/// </summary>
		static IntPtr MONTH_DAY_LABEL_TEXT_SIZE_jfieldId;

		[Register ("MONTH_DAY_LABEL_TEXT_SIZE")]
		protected static int MonthDayLabelTextSize {
			get {
				if (MONTH_DAY_LABEL_TEXT_SIZE_jfieldId == IntPtr.Zero)
					MONTH_DAY_LABEL_TEXT_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MONTH_DAY_LABEL_TEXT_SIZE", "I");
				return JNIEnv.GetStaticIntField (class_ref, MONTH_DAY_LABEL_TEXT_SIZE_jfieldId);
			}
			set {
				if (MONTH_DAY_LABEL_TEXT_SIZE_jfieldId == IntPtr.Zero)
					MONTH_DAY_LABEL_TEXT_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MONTH_DAY_LABEL_TEXT_SIZE", "I");
				JNIEnv.SetStaticField (class_ref, MONTH_DAY_LABEL_TEXT_SIZE_jfieldId, value);
			}
		}

		/// <summary>
		/// Last of the static int mirrors. The getter and setter share one ID slot, so whichever
		/// runs first pays for the lookup.
		/// </summary>
		static IntPtr MONTH_LABEL_TEXT_SIZE_jfieldId;

		[Register ("MONTH_LABEL_TEXT_SIZE")]
		protected static int MonthLabelTextSize {
			get {
				if (MONTH_LABEL_TEXT_SIZE_jfieldId == IntPtr.Zero)
					MONTH_LABEL_TEXT_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MONTH_LABEL_TEXT_SIZE", "I");
				return JNIEnv.GetStaticIntField (class_ref, MONTH_LABEL_TEXT_SIZE_jfieldId);
			}
			set {
				if (MONTH_LABEL_TEXT_SIZE_jfieldId == IntPtr.Zero)
					MONTH_LABEL_TEXT_SIZE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MONTH_LABEL_TEXT_SIZE", "I");
				JNIEnv.SetStaticField (class_ref, MONTH_LABEL_TEXT_SIZE_jfieldId, value);
			}
		}

		/// <summary>
		/// Field ID for the instance field mController. It is stored statically because a JNI field
		/// ID belongs to the class and works for every instance, while the value itself is read
		/// from each view's own Handle.
		/// </summary>
		static IntPtr mController_jfieldId;

		/// <summary>
		/// Writing this property sets the Java field directly. It does not call
		/// SetDatePickerController, so anything that method does besides assigning the field is
		/// skipped.
		/// </summary>
		[Register ("mController")]
		protected Com.Calrario.Materialdatetimepicker.Date.IDatePickerController MController {
			get {
				// Object-field signatures use the L...; form with slashes. Here the type is the
				// DatePickerController interface, so the field can hold any object that implements
				// it.
				if (mController_jfieldId == IntPtr.Zero)
					mController_jfieldId = JNIEnv.GetFieldID (class_ref, "mController", "Lcom/calrario/materialdatetimepicker/date/DatePickerController;");
				// GetObjectField returns a new local reference to the stored object, or a zero
				// handle when the Java field is null.
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mController_jfieldId);
				// TransferLocalRef hands that local reference to GetObject, so the getter needs no
				// DeleteLocalRef of its own. The returned wrapper may be an existing managed peer
				// for the same Java object.
				return global::Java.Lang.Object.GetObject<Com.Calrario.Materialdatetimepicker.Date.IDatePickerController> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mController_jfieldId == IntPtr.Zero)
					mController_jfieldId = JNIEnv.GetFieldID (class_ref, "mController", "Lcom/calrario/materialdatetimepicker/date/DatePickerController;");
				// ToLocalJniHandle gives a temporary local reference to the value's Java object,
				// valid only for this call.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				// The finally deletes the temporary local reference even if SetField throws. Once
				// stored, the Java field holds its own reference, so deleting the local one does
				// not clear the field.
				try {
					JNIEnv.SetField (Handle, mController_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Same object-field pattern for a java.util.Calendar. The getter wraps the very Calendar
		/// object the view holds, so calling setters on the result changes the view's calendar, not
		/// a copy.
		/// </summary>
		static IntPtr mDayLabelCalendar_jfieldId;

		[Register ("mDayLabelCalendar")]
		protected global::Java.Util.Calendar MDayLabelCalendar {
			get {
				if (mDayLabelCalendar_jfieldId == IntPtr.Zero)
					mDayLabelCalendar_jfieldId = JNIEnv.GetFieldID (class_ref, "mDayLabelCalendar", "Ljava/util/Calendar;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mDayLabelCalendar_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Calendar> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mDayLabelCalendar_jfieldId == IntPtr.Zero)
					mDayLabelCalendar_jfieldId = JNIEnv.GetFieldID (class_ref, "mDayLabelCalendar", "Ljava/util/Calendar;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					// Setting the field replaces the reference the view holds; the previous
					// Calendar object itself is left unchanged.
					JNIEnv.SetField (Handle, mDayLabelCalendar_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Instance int field. Unlike the static fields above, reads and writes go to this
		/// particular view's Java object through Handle, so each view keeps its own value.
		/// </summary>
		static IntPtr mDayTextColor_jfieldId;

		[Register ("mDayTextColor")]
		protected int MDayTextColor {
			get {
				if (mDayTextColor_jfieldId == IntPtr.Zero)
					mDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mDayTextColor", "I");
				// GetIntField returns the raw Java int, and the getter passes it through
				// unchanged.
				return JNIEnv.GetIntField (Handle, mDayTextColor_jfieldId);
			}
			set {
				if (mDayTextColor_jfieldId == IntPtr.Zero)
					mDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mDayTextColor", "I");
				JNIEnv.SetField (Handle, mDayTextColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mirror of mDisabledDayTextColor, with its own cached field ID shared by its
		/// getter and setter.
		/// </summary>
		static IntPtr mDisabledDayTextColor_jfieldId;

		[Register ("mDisabledDayTextColor")]
		protected int MDisabledDayTextColor {
			get {
				if (mDisabledDayTextColor_jfieldId == IntPtr.Zero)
					mDisabledDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mDisabledDayTextColor", "I");
				return JNIEnv.GetIntField (Handle, mDisabledDayTextColor_jfieldId);
			}
			set {
				if (mDisabledDayTextColor_jfieldId == IntPtr.Zero)
					mDisabledDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mDisabledDayTextColor", "I");
				JNIEnv.SetField (Handle, mDisabledDayTextColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mEdgePadding. The setter only stores the value; nothing in it asks the view
		/// to measure or draw again.
		/// </summary>
		static IntPtr mEdgePadding_jfieldId;

		[Register ("mEdgePadding")]
		protected int MEdgePadding {
			get {
				if (mEdgePadding_jfieldId == IntPtr.Zero)
					mEdgePadding_jfieldId = JNIEnv.GetFieldID (class_ref, "mEdgePadding", "I");
				return JNIEnv.GetIntField (Handle, mEdgePadding_jfieldId);
			}
			set {
				if (mEdgePadding_jfieldId == IntPtr.Zero)
					mEdgePadding_jfieldId = JNIEnv.GetFieldID (class_ref, "mEdgePadding", "I");
				JNIEnv.SetField (Handle, mEdgePadding_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mFirstJulianDay, passed through as a plain int with no conversion in either
		/// direction.
		/// </summary>
		static IntPtr mFirstJulianDay_jfieldId;

		[Register ("mFirstJulianDay")]
		protected int MFirstJulianDay {
			get {
				if (mFirstJulianDay_jfieldId == IntPtr.Zero)
					mFirstJulianDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mFirstJulianDay", "I");
				return JNIEnv.GetIntField (Handle, mFirstJulianDay_jfieldId);
			}
			set {
				if (mFirstJulianDay_jfieldId == IntPtr.Zero)
					mFirstJulianDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mFirstJulianDay", "I");
				JNIEnv.SetField (Handle, mFirstJulianDay_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mFirstMonth. As with the other int fields, the field ID lookup happens once
		/// per process, not once per view.
		/// </summary>
		static IntPtr mFirstMonth_jfieldId;

		[Register ("mFirstMonth")]
		protected int MFirstMonth {
			get {
				if (mFirstMonth_jfieldId == IntPtr.Zero)
					mFirstMonth_jfieldId = JNIEnv.GetFieldID (class_ref, "mFirstMonth", "I");
				return JNIEnv.GetIntField (Handle, mFirstMonth_jfieldId);
			}
			set {
				if (mFirstMonth_jfieldId == IntPtr.Zero)
					mFirstMonth_jfieldId = JNIEnv.GetFieldID (class_ref, "mFirstMonth", "I");
				JNIEnv.SetField (Handle, mFirstMonth_jfieldId, value);
			}
		}

		/// <summary>
		/// Boolean instance field. Its JNI signature letter is "Z", and GetBooleanField and
		/// SetField convert between the Java boolean and the C# bool.
		/// </summary>
		static IntPtr mHasToday_jfieldId;

		[Register ("mHasToday")]
		protected bool MHasToday {
			get {
				if (mHasToday_jfieldId == IntPtr.Zero)
					mHasToday_jfieldId = JNIEnv.GetFieldID (class_ref, "mHasToday", "Z");
				return JNIEnv.GetBooleanField (Handle, mHasToday_jfieldId);
			}
			set {
				if (mHasToday_jfieldId == IntPtr.Zero)
					mHasToday_jfieldId = JNIEnv.GetFieldID (class_ref, "mHasToday", "Z");
				JNIEnv.SetField (Handle, mHasToday_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mHighlightedDayTextColor with its own ID slot. A set writes only the Java
		/// field and requests no redraw.
		/// </summary>
		static IntPtr mHighlightedDayTextColor_jfieldId;

		[Register ("mHighlightedDayTextColor")]
		protected int MHighlightedDayTextColor {
			get {
				if (mHighlightedDayTextColor_jfieldId == IntPtr.Zero)
					mHighlightedDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mHighlightedDayTextColor", "I");
				return JNIEnv.GetIntField (Handle, mHighlightedDayTextColor_jfieldId);
			}
			set {
				if (mHighlightedDayTextColor_jfieldId == IntPtr.Zero)
					mHighlightedDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mHighlightedDayTextColor", "I");
				JNIEnv.SetField (Handle, mHighlightedDayTextColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mLastMonth, read from this view's Handle, with a field ID cached separately
		/// from mFirstMonth's.
		/// </summary>
		static IntPtr mLastMonth_jfieldId;

		[Register ("mLastMonth")]
		protected int MLastMonth {
			get {
				if (mLastMonth_jfieldId == IntPtr.Zero)
					mLastMonth_jfieldId = JNIEnv.GetFieldID (class_ref, "mLastMonth", "I");
				return JNIEnv.GetIntField (Handle, mLastMonth_jfieldId);
			}
			set {
				if (mLastMonth_jfieldId == IntPtr.Zero)
					mLastMonth_jfieldId = JNIEnv.GetFieldID (class_ref, "mLastMonth", "I");
				JNIEnv.SetField (Handle, mLastMonth_jfieldId, value);
			}
		}

		/// <summary>
		/// Direct access to the Java field mMonth. This differs from the Month property further
		/// down, which calls the Java getMonth method; writing here bypasses that method entirely.
		/// </summary>
		static IntPtr mMonth_jfieldId;

		[Register ("mMonth")]
		protected int MMonth {
			get {
				if (mMonth_jfieldId == IntPtr.Zero)
					mMonth_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonth", "I");
				return JNIEnv.GetIntField (Handle, mMonth_jfieldId);
			}
			set {
				if (mMonth_jfieldId == IntPtr.Zero)
					mMonth_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonth", "I");
				JNIEnv.SetField (Handle, mMonth_jfieldId, value);
			}
		}

		/// <summary>
		/// Paint-typed instance field. The getter wraps the view's own Paint object, so changes
		/// made through it, such as colour or text size, affect that Paint directly.
		/// </summary>
		static IntPtr mMonthDayLabelPaint_jfieldId;

		[Register ("mMonthDayLabelPaint")]
		protected global::Android.Graphics.Paint MMonthDayLabelPaint {
			get {
				if (mMonthDayLabelPaint_jfieldId == IntPtr.Zero)
					mMonthDayLabelPaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthDayLabelPaint", "Landroid/graphics/Paint;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mMonthDayLabelPaint_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Paint> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mMonthDayLabelPaint_jfieldId == IntPtr.Zero)
					mMonthDayLabelPaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthDayLabelPaint", "Landroid/graphics/Paint;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mMonthDayLabelPaint_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Per-view int mMonthDayTextColor, read and written on Handle with a lazily cached field
		/// ID.
		/// </summary>
		static IntPtr mMonthDayTextColor_jfieldId;

		[Register ("mMonthDayTextColor")]
		protected int MMonthDayTextColor {
			get {
				if (mMonthDayTextColor_jfieldId == IntPtr.Zero)
					mMonthDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthDayTextColor", "I");
				return JNIEnv.GetIntField (Handle, mMonthDayTextColor_jfieldId);
			}
			set {
				if (mMonthDayTextColor_jfieldId == IntPtr.Zero)
					mMonthDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthDayTextColor", "I");
				JNIEnv.SetField (Handle, mMonthDayTextColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Another Paint field read through GetObjectField. A null Java field gives a zero handle,
		/// which GetObject turns into a null C# result.
		/// </summary>
		static IntPtr mMonthNumPaint_jfieldId;

		[Register ("mMonthNumPaint")]
		protected global::Android.Graphics.Paint MMonthNumPaint {
			get {
				if (mMonthNumPaint_jfieldId == IntPtr.Zero)
					mMonthNumPaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthNumPaint", "Landroid/graphics/Paint;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mMonthNumPaint_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Paint> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mMonthNumPaint_jfieldId == IntPtr.Zero)
					mMonthNumPaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthNumPaint", "Landroid/graphics/Paint;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mMonthNumPaint_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Per-view int mMonthTitleColor. The int value crosses JNI by value, so no references need
		/// managing here, unlike the Paint fields.
		/// </summary>
		static IntPtr mMonthTitleColor_jfieldId;

		[Register ("mMonthTitleColor")]
		protected int MMonthTitleColor {
			get {
				if (mMonthTitleColor_jfieldId == IntPtr.Zero)
					mMonthTitleColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthTitleColor", "I");
				return JNIEnv.GetIntField (Handle, mMonthTitleColor_jfieldId);
			}
			set {
				if (mMonthTitleColor_jfieldId == IntPtr.Zero)
					mMonthTitleColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthTitleColor", "I");
				JNIEnv.SetField (Handle, mMonthTitleColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Title Paint field. In the setter, a local reference is created, stored into the Java
		/// field, and then deleted in the finally.
		/// </summary>
		static IntPtr mMonthTitlePaint_jfieldId;

		[Register ("mMonthTitlePaint")]
		protected global::Android.Graphics.Paint MMonthTitlePaint {
			get {
				if (mMonthTitlePaint_jfieldId == IntPtr.Zero)
					mMonthTitlePaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthTitlePaint", "Landroid/graphics/Paint;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mMonthTitlePaint_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Paint> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mMonthTitlePaint_jfieldId == IntPtr.Zero)
					mMonthTitlePaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mMonthTitlePaint", "Landroid/graphics/Paint;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mMonthTitlePaint_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Per-view int mNumCells; a set only changes the stored field.
		/// </summary>
		static IntPtr mNumCells_jfieldId;

		[Register ("mNumCells")]
		protected int MNumCells {
			get {
				if (mNumCells_jfieldId == IntPtr.Zero)
					mNumCells_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumCells", "I");
				return JNIEnv.GetIntField (Handle, mNumCells_jfieldId);
			}
			set {
				if (mNumCells_jfieldId == IntPtr.Zero)
					mNumCells_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumCells", "I");
				JNIEnv.SetField (Handle, mNumCells_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view field mNumDays. It is separate from the constant DefaultNumDays, which keeps
		/// its literal value whatever is written here.
		/// </summary>
		static IntPtr mNumDays_jfieldId;

		[Register ("mNumDays")]
		protected int MNumDays {
			get {
				if (mNumDays_jfieldId == IntPtr.Zero)
					mNumDays_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumDays", "I");
				return JNIEnv.GetIntField (Handle, mNumDays_jfieldId);
			}
			set {
				if (mNumDays_jfieldId == IntPtr.Zero)
					mNumDays_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumDays", "I");
				JNIEnv.SetField (Handle, mNumDays_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view field mNumRows. It is likewise independent of the constants DefaultNumRows and
		/// MaxNumRows.
		/// </summary>
		static IntPtr mNumRows_jfieldId;

		[Register ("mNumRows")]
		protected int MNumRows {
			get {
				if (mNumRows_jfieldId == IntPtr.Zero)
					mNumRows_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumRows", "I");
				return JNIEnv.GetIntField (Handle, mNumRows_jfieldId);
			}
			set {
				if (mNumRows_jfieldId == IntPtr.Zero)
					mNumRows_jfieldId = JNIEnv.GetFieldID (class_ref, "mNumRows", "I");
				JNIEnv.SetField (Handle, mNumRows_jfieldId, value);
			}
		}

		/// <summary>
		/// Field ID for the listener field. The signature uses $ because OnDayClickListener is
		/// nested inside MonthView in Java; writing a dot there would make the lookup fail.
		/// </summary>
		static IntPtr mOnDayClickListener_jfieldId;

		/// <summary>
		/// Reading this property wraps whatever listener Java holds. When that object has no C#
		/// peer, the wrapper is an IOnDayClickListenerInvoker, the type named in the interface's
		/// Register attribute.
		/// </summary>
		[Register ("mOnDayClickListener")]
		protected AbstractMonthView.IOnDayClickListener MOnDayClickListener {
			get {
				if (mOnDayClickListener_jfieldId == IntPtr.Zero)
					mOnDayClickListener_jfieldId = JNIEnv.GetFieldID (class_ref, "mOnDayClickListener", "Lcom/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mOnDayClickListener_jfieldId);
				return global::Java.Lang.Object.GetObject<AbstractMonthView.IOnDayClickListener> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mOnDayClickListener_jfieldId == IntPtr.Zero)
					mOnDayClickListener_jfieldId = JNIEnv.GetFieldID (class_ref, "mOnDayClickListener", "Lcom/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					// The setter stores the listener straight into the field; it does not go
					// through SetOnDayClickListener.
					JNIEnv.SetField (Handle, mOnDayClickListener_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Per-view int mRowHeight, accessed on Handle like the other int fields.
		/// </summary>
		static IntPtr mRowHeight_jfieldId;

		[Register ("mRowHeight")]
		protected int MRowHeight {
			get {
				if (mRowHeight_jfieldId == IntPtr.Zero)
					mRowHeight_jfieldId = JNIEnv.GetFieldID (class_ref, "mRowHeight", "I");
				return JNIEnv.GetIntField (Handle, mRowHeight_jfieldId);
			}
			set {
				if (mRowHeight_jfieldId == IntPtr.Zero)
					mRowHeight_jfieldId = JNIEnv.GetFieldID (class_ref, "mRowHeight", "I");
				JNIEnv.SetField (Handle, mRowHeight_jfieldId, value);
			}
		}

		/// <summary>
		/// Static float field: its signature is "F", and it is read with GetStaticFloatField
		/// through class_ref. Although it is declared like the per-view fields, a set changes it
		/// for all views at once.
		/// </summary>
		static IntPtr mScale_jfieldId;

		[Register ("mScale")]
		protected static float MScale {
			get {
				if (mScale_jfieldId == IntPtr.Zero)
					mScale_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mScale", "F");
				return JNIEnv.GetStaticFloatField (class_ref, mScale_jfieldId);
			}
			set {
				if (mScale_jfieldId == IntPtr.Zero)
					mScale_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "mScale", "F");
				JNIEnv.SetStaticField (class_ref, mScale_jfieldId, value);
			}
		}

		/// <summary>
		/// Paint field mSelectedCirclePaint. Its getter returns a wrapper over the stored Paint,
		/// and its setter replaces the stored reference.
		/// </summary>
		static IntPtr mSelectedCirclePaint_jfieldId;

		[Register ("mSelectedCirclePaint")]
		protected global::Android.Graphics.Paint MSelectedCirclePaint {
			get {
				if (mSelectedCirclePaint_jfieldId == IntPtr.Zero)
					mSelectedCirclePaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedCirclePaint", "Landroid/graphics/Paint;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mSelectedCirclePaint_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Paint> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mSelectedCirclePaint_jfieldId == IntPtr.Zero)
					mSelectedCirclePaint_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedCirclePaint", "Landroid/graphics/Paint;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mSelectedCirclePaint_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Direct access to mSelectedDay. SetSelectedDay further down calls the Java setSelectedDay
		/// method instead of writing this field.
		/// </summary>
		static IntPtr mSelectedDay_jfieldId;

		[Register ("mSelectedDay")]
		protected int MSelectedDay {
			get {
				if (mSelectedDay_jfieldId == IntPtr.Zero)
					mSelectedDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedDay", "I");
				return JNIEnv.GetIntField (Handle, mSelectedDay_jfieldId);
			}
			set {
				if (mSelectedDay_jfieldId == IntPtr.Zero)
					mSelectedDay_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedDay", "I");
				JNIEnv.SetField (Handle, mSelectedDay_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mSelectedDayTextColor, with its own lazily filled field ID.
		/// </summary>
		static IntPtr mSelectedDayTextColor_jfieldId;

		[Register ("mSelectedDayTextColor")]
		protected int MSelectedDayTextColor {
			get {
				if (mSelectedDayTextColor_jfieldId == IntPtr.Zero)
					mSelectedDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedDayTextColor", "I");
				return JNIEnv.GetIntField (Handle, mSelectedDayTextColor_jfieldId);
			}
			set {
				if (mSelectedDayTextColor_jfieldId == IntPtr.Zero)
					mSelectedDayTextColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedDayTextColor", "I");
				JNIEnv.SetField (Handle, mSelectedDayTextColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mSelectedLeft, read from and written to this view's Java object.
		/// </summary>
		static IntPtr mSelectedLeft_jfieldId;

		[Register ("mSelectedLeft")]
		protected int MSelectedLeft {
			get {
				if (mSelectedLeft_jfieldId == IntPtr.Zero)
					mSelectedLeft_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedLeft", "I");
				return JNIEnv.GetIntField (Handle, mSelectedLeft_jfieldId);
			}
			set {
				if (mSelectedLeft_jfieldId == IntPtr.Zero)
					mSelectedLeft_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedLeft", "I");
				JNIEnv.SetField (Handle, mSelectedLeft_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mSelectedRight, with a field ID cached separately from mSelectedLeft's.
		/// </summary>
		static IntPtr mSelectedRight_jfieldId;

		[Register ("mSelectedRight")]
		protected int MSelectedRight {
			get {
				if (mSelectedRight_jfieldId == IntPtr.Zero)
					mSelectedRight_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedRight", "I");
				return JNIEnv.GetIntField (Handle, mSelectedRight_jfieldId);
			}
			set {
				if (mSelectedRight_jfieldId == IntPtr.Zero)
					mSelectedRight_jfieldId = JNIEnv.GetFieldID (class_ref, "mSelectedRight", "I");
				JNIEnv.SetField (Handle, mSelectedRight_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mToday, passed through unchanged in both directions.
		/// </summary>
		static IntPtr mToday_jfieldId;

		[Register ("mToday")]
		protected int MToday {
			get {
				if (mToday_jfieldId == IntPtr.Zero)
					mToday_jfieldId = JNIEnv.GetFieldID (class_ref, "mToday", "I");
				return JNIEnv.GetIntField (Handle, mToday_jfieldId);
			}
			set {
				if (mToday_jfieldId == IntPtr.Zero)
					mToday_jfieldId = JNIEnv.GetFieldID (class_ref, "mToday", "I");
				JNIEnv.SetField (Handle, mToday_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view int mTodayNumberColor, read and written on Handle.
		/// </summary>
		static IntPtr mTodayNumberColor_jfieldId;

		[Register ("mTodayNumberColor")]
		protected int MTodayNumberColor {
			get {
				if (mTodayNumberColor_jfieldId == IntPtr.Zero)
					mTodayNumberColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mTodayNumberColor", "I");
				return JNIEnv.GetIntField (Handle, mTodayNumberColor_jfieldId);
			}
			set {
				if (mTodayNumberColor_jfieldId == IntPtr.Zero)
					mTodayNumberColor_jfieldId = JNIEnv.GetFieldID (class_ref, "mTodayNumberColor", "I");
				JNIEnv.SetField (Handle, mTodayNumberColor_jfieldId, value);
			}
		}

		/// <summary>
		/// Per-view mWeekStart. It is separate from the constant DefaultWeekStart, which keeps its
		/// literal value whatever is stored here.
		/// </summary>
		static IntPtr mWeekStart_jfieldId;

		[Register ("mWeekStart")]
		protected int MWeekStart {
			get {
				if (mWeekStart_jfieldId == IntPtr.Zero)
					mWeekStart_jfieldId = JNIEnv.GetFieldID (class_ref, "mWeekStart", "I");
				return JNIEnv.GetIntField (Handle, mWeekStart_jfieldId);
			}
			set {
				if (mWeekStart_jfieldId == IntPtr.Zero)
					mWeekStart_jfieldId = JNIEnv.GetFieldID (class_ref, "mWeekStart", "I");
				JNIEnv.SetField (Handle, mWeekStart_jfieldId, value);
			}
		}

		/// <summary>
		/// The Java int field mWidth on this object. It is not the Android View's Width property,
		/// which the base View class provides separately.
		/// </summary>
		static IntPtr mWidth_jfieldId;

		[Register ("mWidth")]
		protected int MWidth {
			get {
				if (mWidth_jfieldId == IntPtr.Zero)
					mWidth_jfieldId = JNIEnv.GetFieldID (class_ref, "mWidth", "I");
				return JNIEnv.GetIntField (Handle, mWidth_jfieldId);
			}
			set {
				if (mWidth_jfieldId == IntPtr.Zero)
					mWidth_jfieldId = JNIEnv.GetFieldID (class_ref, "mWidth", "I");
				JNIEnv.SetField (Handle, mWidth_jfieldId, value);
			}
		}

		/// <summary>
		/// Direct access to mYear. The Year property further down calls the Java getYear method
		/// rather than reading this field.
		/// </summary>
		static IntPtr mYear_jfieldId;

		[Register ("mYear")]
		protected int MYear {
			get {
				if (mYear_jfieldId == IntPtr.Zero)
					mYear_jfieldId = JNIEnv.GetFieldID (class_ref, "mYear", "I");
				return JNIEnv.GetIntField (Handle, mYear_jfieldId);
			}
			set {
				if (mYear_jfieldId == IntPtr.Zero)
					mYear_jfieldId = JNIEnv.GetFieldID (class_ref, "mYear", "I");
				JNIEnv.SetField (Handle, mYear_jfieldId, value);
			}
		}

		/// <summary>
		/// Cache slot that FindClass fills with the MonthView class reference the first time
		/// class_ref is read; later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every field ID, method ID and static access in this class resolves against this class
		/// reference, so a wrong JNI class name here would break them all.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/MonthView", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class whose method bodies the non-virtual calls below execute, which is
		/// MonthView itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each method compares GetType() with this value. A different result means the object is a
		/// C# subclass, and the call is then made non-virtually to the Java body, so a C# override
		/// that calls base does not dispatch back into itself through Java.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (AbstractMonthView); }
		}

		/// <summary>
		/// Peer constructor for a Java object that already exists; transfer tells the base class
		/// whether this wrapper takes ownership of javaReference.
		/// </summary>
		protected AbstractMonthView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached method ID of the Java MonthView(Context) constructor, looked up once in the same
		/// way as the field IDs.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_;
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe AbstractMonthView (global::Android.Content.Context p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the peer is already linked to an existing Java object, so
			// returning here avoids creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			// Constructor arguments go into a stack-allocated JValue array, one slot per Java
			// parameter, in signature order.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			// For a C# subclass, the Java object is created from the Java class registered for
			// that subclass, found through GetType(), so calls Java makes on the object can reach
			// the subclass's C# overrides.
			if (GetType () != typeof (AbstractMonthView)) {
				// Creation happens in two steps. StartCreateInstance allocates the Java object and
				// SetHandle links it to this peer; only then does FinishCreateInstance run the
				// Java constructor, so any overridable method that constructor calls finds this C#
				// object already attached.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;)V", __args);
				return;
			}

			// Otherwise, the Java MonthView(Context) constructor is called through its cached
			// method ID, with the same allocate, link, construct order.
			if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_, __args);
		}

		/// <summary>
		/// Cached ID of the three-argument constructor, which takes a Context, an AttributeSet and
		/// a DatePickerController.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		[Register (".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", "")]
		public unsafe AbstractMonthView (global::Android.Content.Context p0, global::Android.Util.IAttributeSet p1, Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p2)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early return as the single-argument constructor when a Java object is already
			// attached.
			if (Handle != IntPtr.Zero)
				return;

			// Three slots, filled in the order of the Java signature. Swapping two of them would
			// pass Java an argument of the wrong type.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			// A C# subclass again gets its own registered Java class, with a signature string that
			// must exactly match the Java constructor's.
			if (GetType () != typeof (AbstractMonthView)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", __args);
				return;
			}

			// Direct path: the constructor ID is resolved against class_ref once and reused on
			// later constructions.
			if (id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/util/AttributeSet;Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args);
		}

		/// <summary>
		/// Java-to-C# connector for getAccessibilityFocus, cached after the first request so the
		/// wrapping delegate is built only once.
		/// </summary>
		static Delegate cb_getAccessibilityFocus;
#pragma warning disable 0169
		/// <summary>
		/// Reached by name through the Register attribute on AccessibilityFocus rather than by a
		/// direct call. The runtime uses it when a C# subclass overrides that getter.
		/// </summary>
		static Delegate GetGetAccessibilityFocusHandler ()
		{
			if (cb_getAccessibilityFocus == null)
				cb_getAccessibilityFocus = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAccessibilityFocus);
			return cb_getAccessibilityFocus;
		}

		/// <summary>
		/// Java calls arrive here. The peer is resolved with DoNotTransfer because Java still owns
		/// native__this, the virtual property runs any C# override, and ToLocalJniHandle turns the
		/// result into a new local reference that Java receives as the return value.
		/// </summary>
		static IntPtr n_GetAccessibilityFocus (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).AccessibilityFocus);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the Java getAccessibilityFocus, used on the virtual path.
		/// </summary>
		static IntPtr id_getAccessibilityFocus;
		public virtual unsafe global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay AccessibilityFocus {
			[Register ("getAccessibilityFocus", "()Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;", "GetGetAccessibilityFocusHandler")]
			get {
				if (id_getAccessibilityFocus == IntPtr.Zero)
					id_getAccessibilityFocus = JNIEnv.GetMethodID (class_ref, "getAccessibilityFocus", "()Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;");
				// When the types match, the virtual JNI call lets Java pick the most-derived
				// implementation. Otherwise the non-virtual call runs MonthView's own body, and
				// its method ID is looked up again on each call.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay> (JNIEnv.CallObjectMethod (Handle, id_getAccessibilityFocus), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAccessibilityFocus", "()Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getMonth;
#pragma warning disable 0169
		static Delegate GetGetMonthHandler ()
		{
			if (cb_getMonth == null)
				cb_getMonth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMonth);
			return cb_getMonth;
		}

		/// <summary>
		/// Returns whatever the managed Month getter yields. Ints cross JNI by value, so there is
		/// no reference to create or release.
		/// </summary>
		static int n_GetMonth (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Month;
		}
#pragma warning restore 0169

		static IntPtr id_getMonth;
		/// <summary>
		/// Calls the Java getMonth method. Compare the protected MMonth property, which reads the
		/// mMonth field directly.
		/// </summary>
		public virtual unsafe int Month {
			[Register ("getMonth", "()I", "GetGetMonthHandler")]
			get {
				if (id_getMonth == IntPtr.Zero)
					id_getMonth = JNIEnv.GetMethodID (class_ref, "getMonth", "()I");
				// A virtual call when the object is exactly this type; otherwise a non-virtual
				// call to MonthView's own getMonth.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getMonth);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMonth", "()I"));
			}
		}

		static Delegate cb_getMonthHeaderSize;
#pragma warning disable 0169
		static Delegate GetGetMonthHeaderSizeHandler ()
		{
			if (cb_getMonthHeaderSize == null)
				cb_getMonthHeaderSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMonthHeaderSize);
			return cb_getMonthHeaderSize;
		}

		/// <summary>
		/// Connector for getMonthHeaderSize: it resolves the peer and returns the int from the
		/// managed property, which may be a subclass override.
		/// </summary>
		static int n_GetMonthHeaderSize (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).MonthHeaderSize;
		}
#pragma warning restore 0169

		static IntPtr id_getMonthHeaderSize;
		/// <summary>
		/// Protected, so only subclasses read it. A subclass may override it, and Java calls to
		/// getMonthHeaderSize then reach that override through n_GetMonthHeaderSize.
		/// </summary>
		protected virtual unsafe int MonthHeaderSize {
			[Register ("getMonthHeaderSize", "()I", "GetGetMonthHeaderSizeHandler")]
			get {
				if (id_getMonthHeaderSize == IntPtr.Zero)
					id_getMonthHeaderSize = JNIEnv.GetMethodID (class_ref, "getMonthHeaderSize", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getMonthHeaderSize);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMonthHeaderSize", "()I"));
			}
		}

		static Delegate cb_getYear;
#pragma warning disable 0169
		static Delegate GetGetYearHandler ()
		{
			if (cb_getYear == null)
				cb_getYear = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetYear);
			return cb_getYear;
		}

		/// <summary>
		/// Same int-returning connector shape as n_GetMonth, for getYear.
		/// </summary>
		static int n_GetYear (IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Year;
		}
#pragma warning restore 0169

		static IntPtr id_getYear;
		/// <summary>
		/// Calls the Java getYear method; the protected MYear property reads the field instead.
		/// </summary>
		public virtual unsafe int Year {
			[Register ("getYear", "()I", "GetGetYearHandler")]
			get {
				if (id_getYear == IntPtr.Zero)
					id_getYear = JNIEnv.GetMethodID (class_ref, "getYear", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getYear);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getYear", "()I"));
			}
		}

		static Delegate cb_clearAccessibilityFocus;
#pragma warning disable 0169
		static Delegate GetClearAccessibilityFocusHandler ()
		{
			if (cb_clearAccessibilityFocus == null)
				cb_clearAccessibilityFocus = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearAccessibilityFocus);
			return cb_clearAccessibilityFocus;
		}

		/// <summary>
		/// Void connector: it runs the managed method on the resolved peer and returns nothing to
		/// Java.
		/// </summary>
		static void n_ClearAccessibilityFocus (IntPtr jnienv, IntPtr native__this)
		{
			Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).ClearAccessibilityFocus ();
		}
#pragma warning restore 0169

		static IntPtr id_clearAccessibilityFocus;
		/// <summary>
		/// The Register attribute ties this method to the Java clearAccessibilityFocus with no
		/// arguments and a void result, written ()V.
		/// </summary>
		[Register ("clearAccessibilityFocus", "()V", "GetClearAccessibilityFocusHandler")]
		public virtual unsafe void ClearAccessibilityFocus ()
		{
			if (id_clearAccessibilityFocus == IntPtr.Zero)
				id_clearAccessibilityFocus = JNIEnv.GetMethodID (class_ref, "clearAccessibilityFocus", "()V");
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_clearAccessibilityFocus);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearAccessibilityFocus", "()V"));
		}

		static Delegate cb_dispatchHoverEvent_Landroid_view_MotionEvent_;
#pragma warning disable 0169
		static Delegate GetDispatchHoverEvent_Landroid_view_MotionEvent_Handler ()
		{
			if (cb_dispatchHoverEvent_Landroid_view_MotionEvent_ == null)
				cb_dispatchHoverEvent_Landroid_view_MotionEvent_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_DispatchHoverEvent_Landroid_view_MotionEvent_);
			return cb_dispatchHoverEvent_Landroid_view_MotionEvent_;
		}

		/// <summary>
		/// Both the view and the MotionEvent are wrapped with DoNotTransfer. Java owns these
		/// references for the length of the call, so the wrappers must not release them.
		/// </summary>
		static bool n_DispatchHoverEvent_Landroid_view_MotionEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Views.MotionEvent p0 = global::Java.Lang.Object.GetObject<global::Android.Views.MotionEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.DispatchHoverEvent (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_dispatchHoverEvent_Landroid_view_MotionEvent_;
		/// <summary>
		/// The Java boolean result is returned unchanged; any C# override is reached from Java
		/// through the connector above.
		/// </summary>
		[Register ("dispatchHoverEvent", "(Landroid/view/MotionEvent;)Z", "GetDispatchHoverEvent_Landroid_view_MotionEvent_Handler")]
		public virtual unsafe bool DispatchHoverEvent (global::Android.Views.MotionEvent p0)
		{
			if (id_dispatchHoverEvent_Landroid_view_MotionEvent_ == IntPtr.Zero)
				id_dispatchHoverEvent_Landroid_view_MotionEvent_ = JNIEnv.GetMethodID (class_ref, "dispatchHoverEvent", "(Landroid/view/MotionEvent;)Z");
			// The MotionEvent goes into a single JValue slot, and the boolean result from Java is
			// returned as is.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			bool __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod (Handle, id_dispatchHoverEvent_Landroid_view_MotionEvent_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "dispatchHoverEvent", "(Landroid/view/MotionEvent;)Z"), __args);
			return __ret;
		}

		static Delegate cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII;
#pragma warning disable 0169
		static Delegate GetDrawMonthDay_Landroid_graphics_Canvas_IIIIIIIIIHandler ()
		{
			// The Action type lists the JNI environment, the object, the canvas handle and nine
			// ints, matching the (Landroid/graphics/Canvas;IIIIIIIII)V signature one for one.
			if (cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII == null)
				cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int, int, int, int, int, int, int, int>) n_DrawMonthDay_Landroid_graphics_Canvas_IIIIIIIII);
			return cb_drawMonthDay_Landroid_graphics_Canvas_IIIIIIIII;
		}

		/// <summary>
		/// Only the canvas needs wrapping. The nine ints reach the C# override in the same order
		/// they arrive from Java.
		/// </summary>
		static void n_DrawMonthDay_Landroid_graphics_Canvas_IIIIIIIII (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DrawMonthDay (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9);
		}
#pragma warning restore 0169

		/// <summary>
		/// Abstract, with no JNI body: every concrete subclass must implement it, and Java's calls
		/// to drawMonthDay reach that implementation only through the handler named here.
		/// </summary>
		[Register ("drawMonthDay", "(Landroid/graphics/Canvas;IIIIIIIII)V", "GetDrawMonthDay_Landroid_graphics_Canvas_IIIIIIIIIHandler")]
		public abstract void DrawMonthDay (global::Android.Graphics.Canvas p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9);

		static Delegate cb_drawMonthDayLabels_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetDrawMonthDayLabels_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_drawMonthDayLabels_Landroid_graphics_Canvas_ == null)
				cb_drawMonthDayLabels_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DrawMonthDayLabels_Landroid_graphics_Canvas_);
			return cb_drawMonthDayLabels_Landroid_graphics_Canvas_;
		}

		/// <summary>
		/// Connector for drawMonthDayLabels: it wraps the canvas with DoNotTransfer and runs the
		/// managed virtual method.
		/// </summary>
		static void n_DrawMonthDayLabels_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DrawMonthDayLabels (p0);
		}
#pragma warning restore 0169

		static IntPtr id_drawMonthDayLabels_Landroid_graphics_Canvas_;
		/// <summary>
		/// Protected virtual. A subclass may override it, and calling base from that override runs
		/// MonthView's own drawMonthDayLabels through the non-virtual branch.
		/// </summary>
		[Register ("drawMonthDayLabels", "(Landroid/graphics/Canvas;)V", "GetDrawMonthDayLabels_Landroid_graphics_Canvas_Handler")]
		protected virtual unsafe void DrawMonthDayLabels (global::Android.Graphics.Canvas p0)
		{
			if (id_drawMonthDayLabels_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_drawMonthDayLabels_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "drawMonthDayLabels", "(Landroid/graphics/Canvas;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_drawMonthDayLabels_Landroid_graphics_Canvas_, __args);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawMonthDayLabels", "(Landroid/graphics/Canvas;)V"), __args);
		}

		static Delegate cb_drawMonthNums_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetDrawMonthNums_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_drawMonthNums_Landroid_graphics_Canvas_ == null)
				cb_drawMonthNums_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DrawMonthNums_Landroid_graphics_Canvas_);
			return cb_drawMonthNums_Landroid_graphics_Canvas_;
		}

		static void n_DrawMonthNums_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DrawMonthNums (p0);
		}
#pragma warning restore 0169

		static IntPtr id_drawMonthNums_Landroid_graphics_Canvas_;
		/// <summary>
		/// Same virtual or non-virtual split for drawMonthNums. The canvas is passed through its
		/// existing handle in a JValue, so there is no local reference to delete afterwards.
		/// </summary>
		[Register ("drawMonthNums", "(Landroid/graphics/Canvas;)V", "GetDrawMonthNums_Landroid_graphics_Canvas_Handler")]
		protected virtual unsafe void DrawMonthNums (global::Android.Graphics.Canvas p0)
		{
			if (id_drawMonthNums_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_drawMonthNums_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "drawMonthNums", "(Landroid/graphics/Canvas;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_drawMonthNums_Landroid_graphics_Canvas_, __args);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawMonthNums", "(Landroid/graphics/Canvas;)V"), __args);
		}

		static Delegate cb_drawMonthTitle_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetDrawMonthTitle_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_drawMonthTitle_Landroid_graphics_Canvas_ == null)
				cb_drawMonthTitle_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DrawMonthTitle_Landroid_graphics_Canvas_);
			return cb_drawMonthTitle_Landroid_graphics_Canvas_;
		}

		static void n_DrawMonthTitle_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DrawMonthTitle (p0);
		}
#pragma warning restore 0169

		static IntPtr id_drawMonthTitle_Landroid_graphics_Canvas_;
		/// <summary>
		/// Same pattern for drawMonthTitle: it takes a canvas, returns nothing, and forwards to
		/// Java's implementation unless a subclass overrides it.
		/// </summary>
		[Register ("drawMonthTitle", "(Landroid/graphics/Canvas;)V", "GetDrawMonthTitle_Landroid_graphics_Canvas_Handler")]
		protected virtual unsafe void DrawMonthTitle (global::Android.Graphics.Canvas p0)
		{
			if (id_drawMonthTitle_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_drawMonthTitle_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "drawMonthTitle", "(Landroid/graphics/Canvas;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_drawMonthTitle_Landroid_graphics_Canvas_, __args);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawMonthTitle", "(Landroid/graphics/Canvas;)V"), __args);
		}

		static Delegate cb_findDayOffset;
#pragma warning disable 0169
		static Delegate GetFindDayOffsetHandler ()
		{
			if (cb_findDayOffset == null)
				cb_findDayOffset = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_FindDayOffset);
			return cb_findDayOffset;
		}

		/// <summary>
		/// Connector for findDayOffset: the int from the managed method, possibly an override, is
		/// returned straight to Java.
		/// </summary>
		static int n_FindDayOffset (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.FindDayOffset ();
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_findDayOffset;
		/// <summary>
		/// Protected int-returning method. The result passes through from Java unchanged.
		/// </summary>
		[Register ("findDayOffset", "()I", "GetFindDayOffsetHandler")]
		protected virtual unsafe int FindDayOffset ()
		{
			if (id_findDayOffset == IntPtr.Zero)
				id_findDayOffset = JNIEnv.GetMethodID (class_ref, "findDayOffset", "()I");
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_findDayOffset);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "findDayOffset", "()I"));
		}

		static Delegate cb_getDayFromLocation_FF;
#pragma warning disable 0169
		static Delegate GetGetDayFromLocation_FFHandler ()
		{
			if (cb_getDayFromLocation_FF == null)
				cb_getDayFromLocation_FF = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, float, int>) n_GetDayFromLocation_FF);
			return cb_getDayFromLocation_FF;
		}

		/// <summary>
		/// Connector for getDayFromLocation: the two floats from Java are handed to the managed
		/// method in the same order.
		/// </summary>
		static int n_GetDayFromLocation_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			return Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetDayFromLocation (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_getDayFromLocation_FF;
		[Register ("getDayFromLocation", "(FF)I", "GetGetDayFromLocation_FFHandler")]
		public virtual unsafe int GetDayFromLocation (float p0, float p1)
		{
			if (id_getDayFromLocation_FF == IntPtr.Zero)
				id_getDayFromLocation_FF = JNIEnv.GetMethodID (class_ref, "getDayFromLocation", "(FF)I");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_getDayFromLocation_FF, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDayFromLocation", "(FF)I"), __args);
		}

		static Delegate cb_getInternalDayFromLocation_FF;
#pragma warning disable 0169
		static Delegate GetGetInternalDayFromLocation_FFHandler ()
		{
			if (cb_getInternalDayFromLocation_FF == null)
				cb_getInternalDayFromLocation_FF = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, float, int>) n_GetInternalDayFromLocation_FF);
			return cb_getInternalDayFromLocation_FF;
		}

		static int n_GetInternalDayFromLocation_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
		{
			return Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetInternalDayFromLocation (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_getInternalDayFromLocation_FF;
		[Register ("getInternalDayFromLocation", "(FF)I", "GetGetInternalDayFromLocation_FFHandler")]
		protected virtual unsafe int GetInternalDayFromLocation (float p0, float p1)
		{
			if (id_getInternalDayFromLocation_FF == IntPtr.Zero)
				id_getInternalDayFromLocation_FF = JNIEnv.GetMethodID (class_ref, "getInternalDayFromLocation", "(FF)I");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod (Handle, id_getInternalDayFromLocation_FF, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getInternalDayFromLocation", "(FF)I"), __args);
		}

		static Delegate cb_getMonthViewTouchHelper;
#pragma warning disable 0169
		static Delegate GetGetMonthViewTouchHelperHandler ()
		{
			if (cb_getMonthViewTouchHelper == null)
				cb_getMonthViewTouchHelper = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMonthViewTouchHelper);
			return cb_getMonthViewTouchHelper;
		}

		/// <summary>
		/// The helper returned by the managed method, possibly an override, goes back to Java as a
		/// new local reference.
		/// </summary>
		static IntPtr n_GetMonthViewTouchHelper (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetMonthViewTouchHelper ());
		}
#pragma warning restore 0169

		static IntPtr id_getMonthViewTouchHelper;
		/// <summary>
		/// Returns this view's touch helper, wrapped as MonthViewTouchHelper. The Java result is a
		/// local reference that TransferLocalRef hands to GetObject.
		/// </summary>
		[Register ("getMonthViewTouchHelper", "()Lcom/calrario/materialdatetimepicker/date/MonthView$MonthViewTouchHelper;", "GetGetMonthViewTouchHelperHandler")]
		protected virtual unsafe AbstractMonthView.MonthViewTouchHelper GetMonthViewTouchHelper ()
		{
			if (id_getMonthViewTouchHelper == IntPtr.Zero)
				id_getMonthViewTouchHelper = JNIEnv.GetMethodID (class_ref, "getMonthViewTouchHelper", "()Lcom/calrario/materialdatetimepicker/date/MonthView$MonthViewTouchHelper;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<AbstractMonthView.MonthViewTouchHelper> (JNIEnv.CallObjectMethod (Handle, id_getMonthViewTouchHelper), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<AbstractMonthView.MonthViewTouchHelper> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMonthViewTouchHelper", "()Lcom/calrario/materialdatetimepicker/date/MonthView$MonthViewTouchHelper;")), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_initView;
#pragma warning disable 0169
		static Delegate GetInitViewHandler ()
		{
			if (cb_initView == null)
				cb_initView = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_InitView);
			return cb_initView;
		}

		static void n_InitView (IntPtr jnienv, IntPtr native__this)
		{
			// Connector for initView: it resolves the peer and runs the managed method, which may
			// be a subclass override.
			Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).InitView ();
		}
#pragma warning restore 0169

		static IntPtr id_initView;
		/// <summary>
		/// Protected virtual: it calls Java initView, and when invoked from a C# subclass it runs
		/// MonthView's own body non-virtually.
		/// </summary>
		[Register ("initView", "()V", "GetInitViewHandler")]
		protected virtual unsafe void InitView ()
		{
			if (id_initView == IntPtr.Zero)
				id_initView = JNIEnv.GetMethodID (class_ref, "initView", "()V");
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_initView);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initView", "()V"));
		}

		static Delegate cb_isHighlighted_III;
#pragma warning disable 0169
		static Delegate GetIsHighlighted_IIIHandler ()
		{
			if (cb_isHighlighted_III == null)
				cb_isHighlighted_III = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, int, bool>) n_IsHighlighted_III);
			return cb_isHighlighted_III;
		}

		/// <summary>
		/// Three ints in and a boolean out, forwarded unchanged to the managed IsHighlighted.
		/// </summary>
		static bool n_IsHighlighted_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2)
		{
			return Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).IsHighlighted (p0, p1, p2);
		}
#pragma warning restore 0169

		static IntPtr id_isHighlighted_III;
		/// <summary>
		/// The ints fill JValue slots 0 to 2 in the order the Java (III)Z signature expects.
		/// </summary>
		[Register ("isHighlighted", "(III)Z", "GetIsHighlighted_IIIHandler")]
		protected virtual unsafe bool IsHighlighted (int p0, int p1, int p2)
		{
			if (id_isHighlighted_III == IntPtr.Zero)
				id_isHighlighted_III = JNIEnv.GetMethodID (class_ref, "isHighlighted", "(III)Z");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_isHighlighted_III, __args);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isHighlighted", "(III)Z"), __args);
		}

		static Delegate cb_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_;
#pragma warning disable 0169
		static Delegate GetRestoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_Handler ()
		{
			if (cb_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ == null)
				cb_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_RestoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_);
			return cb_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_;
		}

		/// <summary>
		/// The CalendarDay argument is wrapped with DoNotTransfer, since Java keeps ownership of it
		/// during the call.
		/// </summary>
		static bool n_RestoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p0 = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RestoreAccessibilityFocus (p0);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_;
		/// <summary>
		/// Passes a CalendarDay to Java's restoreAccessibilityFocus and returns its boolean result
		/// unchanged.
		/// </summary>
		[Register ("restoreAccessibilityFocus", "(Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;)Z", "GetRestoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_Handler")]
		public virtual unsafe bool RestoreAccessibilityFocus (global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p0)
		{
			if (id_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ == IntPtr.Zero)
				id_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "restoreAccessibilityFocus", "(Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;)Z");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			bool __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod (Handle, id_restoreAccessibilityFocus_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "restoreAccessibilityFocus", "(Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;)Z"), __args);
			return __ret;
		}

		static Delegate cb_reuse;
#pragma warning disable 0169
		static Delegate GetReuseHandler ()
		{
			if (cb_reuse == null)
				cb_reuse = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Reuse);
			return cb_reuse;
		}

		static void n_Reuse (IntPtr jnienv, IntPtr native__this)
		{
			// Connector for reuse: it resolves the peer and runs the managed Reuse.
			Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Reuse ();
		}
#pragma warning restore 0169

		static IntPtr id_reuse;
		/// <summary>
		/// Public virtual bound to Java reuse(), with no arguments and no result.
		/// </summary>
		[Register ("reuse", "()V", "GetReuseHandler")]
		public virtual unsafe void Reuse ()
		{
			if (id_reuse == IntPtr.Zero)
				id_reuse = JNIEnv.GetMethodID (class_ref, "reuse", "()V");
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_reuse);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "reuse", "()V"));
		}

		static Delegate cb_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
#pragma warning disable 0169
		static Delegate GetSetDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_Handler ()
		{
			if (cb_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == null)
				cb_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_);
			return cb_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		}

		static void n_SetDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p0 = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The controller handle is wrapped with DoNotTransfer before the managed setter runs.
			__this.SetDatePickerController (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_;
		/// <summary>
		/// Calls the Java setDatePickerController method, unlike the MController property, which
		/// writes the mController field directly.
		/// </summary>
		[Register ("setDatePickerController", "(Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V", "GetSetDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_Handler")]
		public virtual unsafe void SetDatePickerController (global::Com.Calrario.Materialdatetimepicker.Date.IDatePickerController p0)
		{
			if (id_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ == IntPtr.Zero)
				id_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_ = JNIEnv.GetMethodID (class_ref, "setDatePickerController", "(Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_setDatePickerController_Lcom_calrario_materialdatetimepicker_date_DatePickerController_, __args);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDatePickerController", "(Lcom/calrario/materialdatetimepicker/date/DatePickerController;)V"), __args);
		}

		static Delegate cb_setMonthParams_Ljava_util_HashMap_;
#pragma warning disable 0169
		static Delegate GetSetMonthParams_Ljava_util_HashMap_Handler ()
		{
			if (cb_setMonthParams_Ljava_util_HashMap_ == null)
				cb_setMonthParams_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetMonthParams_Ljava_util_HashMap_);
			return cb_setMonthParams_Ljava_util_HashMap_;
		}

		static void n_SetMonthParams_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The HashMap from Java is exposed through JavaDictionary as an IDictionary of string
			// to Integer over the same Java map, without taking ownership.
			global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Integer> p0 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Integer>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetMonthParams (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setMonthParams_Ljava_util_HashMap_;
		/// <summary>
		/// The JNI signature names java.util.HashMap, so the dictionary is handed to Java as a map
		/// object.
		/// </summary>
		[Register ("setMonthParams", "(Ljava/util/HashMap;)V", "GetSetMonthParams_Ljava_util_HashMap_Handler")]
		public virtual unsafe void SetMonthParams (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Integer> p0)
		{
			if (id_setMonthParams_Ljava_util_HashMap_ == IntPtr.Zero)
				id_setMonthParams_Ljava_util_HashMap_ = JNIEnv.GetMethodID (class_ref, "setMonthParams", "(Ljava/util/HashMap;)V");
			// ToLocalJniHandle produces a local reference to a Java map for the dictionary. The
			// finally deletes it after the call, whether or not the Java method throws.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Integer>.ToLocalJniHandle (p0);
			try {
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod (Handle, id_setMonthParams_Ljava_util_HashMap_, __args);
				} else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMonthParams", "(Ljava/util/HashMap;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_;
#pragma warning disable 0169
		static Delegate GetSetOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_Handler ()
		{
			if (cb_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_ == null)
				cb_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_);
			return cb_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_;
		}

		static void n_SetOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.IOnDayClickListener p0 = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.IOnDayClickListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The listener is wrapped with DoNotTransfer and passed on to the managed setter.
			__this.SetOnDayClickListener (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_;
		/// <summary>
		/// The DayClick event in the other part of this partial class calls this method with its
		/// implementor, and with null once its last handler is removed.
		/// </summary>
		[Register ("setOnDayClickListener", "(Lcom/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener;)V", "GetSetOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_Handler")]
		public virtual unsafe void SetOnDayClickListener (global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.IOnDayClickListener p0)
		{
			if (id_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_ == IntPtr.Zero)
				id_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_ = JNIEnv.GetMethodID (class_ref, "setOnDayClickListener", "(Lcom/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_setOnDayClickListener_Lcom_calrario_materialdatetimepicker_date_MonthView_OnDayClickListener_, __args);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setOnDayClickListener", "(Lcom/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener;)V"), __args);
		}

		static Delegate cb_setSelectedDay_I;
#pragma warning disable 0169
		static Delegate GetSetSelectedDay_IHandler ()
		{
			if (cb_setSelectedDay_I == null)
				cb_setSelectedDay_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetSelectedDay_I);
			return cb_setSelectedDay_I;
		}

		static void n_SetSelectedDay_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			// Connector for setSelectedDay: the int arrives by value and is passed straight on.
			Java.Lang.Object.GetObject<AbstractMonthView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetSelectedDay (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setSelectedDay_I;
		[Register ("setSelectedDay", "(I)V", "GetSetSelectedDay_IHandler")]
		public virtual unsafe void SetSelectedDay (int p0)
		{
			// Calls the Java method setSelectedDay rather than writing the mSelectedDay field, as
			// the MSelectedDay property does.
			if (id_setSelectedDay_I == IntPtr.Zero)
				id_setSelectedDay_I = JNIEnv.GetMethodID (class_ref, "setSelectedDay", "(I)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType) {
				JNIEnv.CallVoidMethod (Handle, id_setSelectedDay_I, __args);
			} else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSelectedDay", "(I)V"), __args);
		}

		[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener", DoNotGenerateAcw=true)]
		internal partial class IOnDayClickListenerInvoker : global::Java.Lang.Object, IOnDayClickListener {

			/// <summary>
			/// Class reference for the OnDayClickListener interface, looked up when the invoker
			/// type is first used. Validate checks incoming handles against it.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener");

			/// <summary>
			/// Per-instance global reference to the runtime class of the wrapped Java object, not
			/// to the interface. The method IDs of this invoker are resolved against it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns that runtime class rather than the interface, so each invoker targets its
			/// own object's class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IOnDayClickListenerInvoker); }
			}

			/// <summary>
			/// Wraps a handle through the normal peer lookup, which returns an existing peer if one
			/// is registered for the object.
			/// </summary>
			public static IOnDayClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IOnDayClickListener> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor. A handle whose Java object does not implement
			/// OnDayClickListener throws InvalidCastException naming the object's actual class,
			/// instead of producing a wrapper.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.calrario.materialdatetimepicker.date.MonthView.OnDayClickListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and zeroes the field, so a second Dispose finds
			/// zero and does not delete the reference again.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs inside the base call, so a handle of the wrong type never becomes a
			/// wrapper.
			/// </summary>
			public IOnDayClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// The local reference from GetObjectClass is promoted to a global one that
				// outlives this call, and the local reference is deleted straight away.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate cb_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_;
#pragma warning disable 0169
			static Delegate GetOnDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_Handler ()
			{
				if (cb_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ == null)
					cb_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_);
				return cb_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_;
			}

			/// <summary>
			/// Runs when Java calls onDayClick on a C# object that implements IOnDayClickListener;
			/// the interface's Register attribute points here. The listener, the view and the
			/// CalendarDay are all wrapped with DoNotTransfer.
			/// </summary>
			static void n_OnDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.IOnDayClickListener __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.IOnDayClickListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView p0 = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p1 = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnDayClick (p0, p1);
			}
#pragma warning restore 0169

			/// <summary>
			/// An instance field, not a static one, because the ID is resolved against this
			/// invoker's own runtime class, which can differ from one invoker to the next.
			/// </summary>
			IntPtr id_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_;
			/// <summary>
			/// Always a virtual call, because the target is the Java object's own onDayClick and
			/// there is no managed base method in between.
			/// </summary>
			public unsafe void OnDayClick (global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView p0, global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p1)
			{
				if (id_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ == IntPtr.Zero)
					id_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_ = JNIEnv.GetMethodID (class_ref, "onDayClick", "(Lcom/calrario/materialdatetimepicker/date/MonthView;Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;)V");
				// The view and the day fill slots 0 and 1 in the order of the Java signature.
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				JNIEnv.CallVoidMethod (Handle, id_onDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_, __args);
			}

		}

		[global::Android.Runtime.Register ("com/calrario/materialdatetimepicker/date/MonthView$MonthViewTouchHelper", DoNotGenerateAcw=true)]
		protected internal partial class MonthViewTouchHelper : global::Android.Support.V4.Widget.ExploreByTouchHelper {

			/// <summary>
			/// Class-reference cache for the nested Java class, kept separate from the outer view's
			/// cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// The $ marks MonthViewTouchHelper as nested inside MonthView in Java.
					return JNIEnv.FindClass ("com/calrario/materialdatetimepicker/date/MonthView$MonthViewTouchHelper", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Compared with GetType() in the helper's methods to pick the virtual or non-virtual
			/// call, in the same way as in the outer class.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (MonthViewTouchHelper); }
			}

			/// <summary>
			/// Peer constructor for a helper object that already exists on the Java side.
			/// </summary>
			protected MonthViewTouchHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			static Delegate cb_getVisibleVirtualViews_Ljava_util_List_;
#pragma warning disable 0169
			static Delegate GetGetVisibleVirtualViews_Ljava_util_List_Handler ()
			{
				if (cb_getVisibleVirtualViews_Ljava_util_List_ == null)
					cb_getVisibleVirtualViews_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_GetVisibleVirtualViews_Ljava_util_List_);
				return cb_getVisibleVirtualViews_Ljava_util_List_;
			}

			/// <summary>
			/// The Java List is wrapped through JavaList as an IList of Integer over the same Java
			/// list, so items an override adds go into the list Java passed in.
			/// </summary>
			static void n_GetVisibleVirtualViews_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IList<global::Java.Lang.Integer> p0 = global::Android.Runtime.JavaList<global::Java.Lang.Integer>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.GetVisibleVirtualViews (p0);
			}
#pragma warning restore 0169

			static IntPtr id_getVisibleVirtualViews_Ljava_util_List_;
			/// <summary>
			/// Overrides the ExploreByTouchHelper method. When a C# subclass calls base, the
			/// non-virtual branch runs MonthViewTouchHelper's Java body.
			/// </summary>
			[Register ("getVisibleVirtualViews", "(Ljava/util/List;)V", "GetGetVisibleVirtualViews_Ljava_util_List_Handler")]
			protected override unsafe void GetVisibleVirtualViews (global::System.Collections.Generic.IList<global::Java.Lang.Integer> p0)
			{
				if (id_getVisibleVirtualViews_Ljava_util_List_ == IntPtr.Zero)
					id_getVisibleVirtualViews_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "getVisibleVirtualViews", "(Ljava/util/List;)V");
				// The list becomes a local Java list handle for the call, and the finally deletes
				// that local reference afterwards.
				IntPtr native_p0 = global::Android.Runtime.JavaList<global::Java.Lang.Integer>.ToLocalJniHandle (p0);
				try {
					global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
					__args [0] = new JValue (native_p0);
					if (GetType () == ThresholdType) {
						JNIEnv.CallVoidMethod (Handle, id_getVisibleVirtualViews_Ljava_util_List_, __args);
					} else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getVisibleVirtualViews", "(Ljava/util/List;)V"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			/// <summary>
			/// Cached ID of the Java constructor that takes a MonthView and a View.
			/// </summary>
			static IntPtr id_ctor_Lcom_calrario_materialdatetimepicker_date_MonthView_Landroid_view_View_;
			[Register (".ctor", "(Lcom/calrario/materialdatetimepicker/date/MonthView;Landroid/view/View;)V", "")]
			public unsafe MonthViewTouchHelper (global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView __self, global::Android.Views.View p1)
				: base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
			{
				// An already attached Handle means the Java object exists, so no new one is
				// created.
				if (Handle != IntPtr.Zero)
					return;

				// Two slots, the enclosing AbstractMonthView and then the View, because the Java
				// constructor of this nested class takes its outer MonthView first.
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
				__args [0] = new JValue (__self);
				__args [1] = new JValue (p1);
				if (GetType () != typeof (MonthViewTouchHelper)) {
					// For a C# subclass, the signature is built at run time. Its first parameter
					// type is the JNI name of the type that declares the runtime type, followed by
					// Landroid/view/View;.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";Landroid/view/View;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";Landroid/view/View;)V", __args);
					return;
				}

				// For the exact type, the cached constructor with the fixed MonthView and View
				// signature is used, following the same allocate, link, construct order.
				if (id_ctor_Lcom_calrario_materialdatetimepicker_date_MonthView_Landroid_view_View_ == IntPtr.Zero)
					id_ctor_Lcom_calrario_materialdatetimepicker_date_MonthView_Landroid_view_View_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calrario/materialdatetimepicker/date/MonthView;Landroid/view/View;)V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calrario_materialdatetimepicker_date_MonthView_Landroid_view_View_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calrario_materialdatetimepicker_date_MonthView_Landroid_view_View_, __args);
			}

			static Delegate cb_clearFocusedVirtualView;
#pragma warning disable 0169
			static Delegate GetClearFocusedVirtualViewHandler ()
			{
				if (cb_clearFocusedVirtualView == null)
					cb_clearFocusedVirtualView = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearFocusedVirtualView);
				return cb_clearFocusedVirtualView;
			}

			static void n_ClearFocusedVirtualView (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Void connector for clearFocusedVirtualView: it runs the managed method on the
				// resolved helper.
				__this.ClearFocusedVirtualView ();
			}
#pragma warning restore 0169

			static IntPtr id_clearFocusedVirtualView;
			/// <summary>
			/// Public virtual bound to Java clearFocusedVirtualView, with no arguments and no
			/// result.
			/// </summary>
			[Register ("clearFocusedVirtualView", "()V", "GetClearFocusedVirtualViewHandler")]
			public virtual unsafe void ClearFocusedVirtualView ()
			{
				if (id_clearFocusedVirtualView == IntPtr.Zero)
					id_clearFocusedVirtualView = JNIEnv.GetMethodID (class_ref, "clearFocusedVirtualView", "()V");
				if (GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod (Handle, id_clearFocusedVirtualView);
				} else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearFocusedVirtualView", "()V"));
			}

			static Delegate cb_getItemBounds_ILandroid_graphics_Rect_;
#pragma warning disable 0169
			static Delegate GetGetItemBounds_ILandroid_graphics_Rect_Handler ()
			{
				if (cb_getItemBounds_ILandroid_graphics_Rect_ == null)
					cb_getItemBounds_ILandroid_graphics_Rect_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_GetItemBounds_ILandroid_graphics_Rect_);
				return cb_getItemBounds_ILandroid_graphics_Rect_;
			}

			static void n_GetItemBounds_ILandroid_graphics_Rect_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Graphics.Rect p1 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Rect> (native_p1, JniHandleOwnership.DoNotTransfer);
				// The int passes by value, and the Rect is wrapped with DoNotTransfer.
				__this.GetItemBounds (p0, p1);
			}
#pragma warning restore 0169

			static IntPtr id_getItemBounds_ILandroid_graphics_Rect_;
			/// <summary>
			/// A void method with a Rect argument. The same Rect object is shared with Java, so
			/// changes Java makes to it are visible to the caller afterwards.
			/// </summary>
			[Register ("getItemBounds", "(ILandroid/graphics/Rect;)V", "GetGetItemBounds_ILandroid_graphics_Rect_Handler")]
			protected virtual unsafe void GetItemBounds (int p0, global::Android.Graphics.Rect p1)
			{
				if (id_getItemBounds_ILandroid_graphics_Rect_ == IntPtr.Zero)
					id_getItemBounds_ILandroid_graphics_Rect_ = JNIEnv.GetMethodID (class_ref, "getItemBounds", "(ILandroid/graphics/Rect;)V");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod (Handle, id_getItemBounds_ILandroid_graphics_Rect_, __args);
				} else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getItemBounds", "(ILandroid/graphics/Rect;)V"), __args);
			}

			static Delegate cb_getItemDescription_I;
#pragma warning disable 0169
			static Delegate GetGetItemDescription_IHandler ()
			{
				if (cb_getItemDescription_I == null)
					cb_getItemDescription_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetItemDescription_I);
				return cb_getItemDescription_I;
			}

			static IntPtr n_GetItemDescription_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				// CharSequence.ToLocalJniHandle turns the ICharSequence from the managed method
				// into a local reference that Java receives.
				return global::Android.Runtime.CharSequence.ToLocalJniHandle (global::Java.Lang.Object.GetObject<AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetItemDescriptionFormatted (p0));
			}
#pragma warning restore 0169

			static IntPtr id_getItemDescription_I;
			/// <summary>
			/// Returns the Java CharSequence as ICharSequence. GetItemDescription below gives the
			/// string form of the same call.
			/// </summary>
			[Register ("getItemDescription", "(I)Ljava/lang/CharSequence;", "GetGetItemDescription_IHandler")]
			protected virtual unsafe global::Java.Lang.ICharSequence GetItemDescriptionFormatted (int p0)
			{
				if (id_getItemDescription_I == IntPtr.Zero)
					id_getItemDescription_I = JNIEnv.GetMethodID (class_ref, "getItemDescription", "(I)Ljava/lang/CharSequence;");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallObjectMethod (Handle, id_getItemDescription_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getItemDescription", "(I)Ljava/lang/CharSequence;"), __args), JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// String convenience over GetItemDescriptionFormatted: a null CharSequence gives null,
			/// and anything else gives its ToString() text.
			/// </summary>
			protected string GetItemDescription (int p0)
			{
				var ___ret = GetItemDescriptionFormatted (p0);
				return ___ret != null ? ___ret.ToString () : null;
			}

			static Delegate cb_getVirtualViewAt_FF;
#pragma warning disable 0169
			static Delegate GetGetVirtualViewAt_FFHandler ()
			{
				if (cb_getVirtualViewAt_FF == null)
					cb_getVirtualViewAt_FF = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, float, int>) n_GetVirtualViewAt_FF);
				return cb_getVirtualViewAt_FF;
			}

			static int n_GetVirtualViewAt_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
			{
				// Connector for getVirtualViewAt: two floats in, and an int from the managed
				// method back to Java.
				return Java.Lang.Object.GetObject<AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetVirtualViewAt (p0, p1);
			}
#pragma warning restore 0169

			static IntPtr id_getVirtualViewAt_FF;
			[Register ("getVirtualViewAt", "(FF)I", "GetGetVirtualViewAt_FFHandler")]
			protected override unsafe int GetVirtualViewAt (float p0, float p1)
			{
				if (id_getVirtualViewAt_FF == IntPtr.Zero)
					id_getVirtualViewAt_FF = JNIEnv.GetMethodID (class_ref, "getVirtualViewAt", "(FF)I");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getVirtualViewAt_FF, __args);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getVirtualViewAt", "(FF)I"), __args);
			}

			static Delegate cb_onPerformActionForVirtualView_IILandroid_os_Bundle_;
#pragma warning disable 0169
			static Delegate GetOnPerformActionForVirtualView_IILandroid_os_Bundle_Handler ()
			{
				if (cb_onPerformActionForVirtualView_IILandroid_os_Bundle_ == null)
					cb_onPerformActionForVirtualView_IILandroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr, bool>) n_OnPerformActionForVirtualView_IILandroid_os_Bundle_);
				return cb_onPerformActionForVirtualView_IILandroid_os_Bundle_;
			}

			static bool n_OnPerformActionForVirtualView_IILandroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, int p0, int p1, IntPtr native_p2)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.OS.Bundle p2 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p2, JniHandleOwnership.DoNotTransfer);
				// Two ints and a Bundle reach the managed method; the Bundle is wrapped with
				// DoNotTransfer.
				bool __ret = __this.OnPerformActionForVirtualView (p0, p1, p2);
				return __ret;
			}
#pragma warning restore 0169

			static IntPtr id_onPerformActionForVirtualView_IILandroid_os_Bundle_;
			/// <summary>
			/// Overrides the ExploreByTouchHelper action method. The three arguments fill slots 0
			/// to 2 in the order of the (IILandroid/os/Bundle;)Z signature.
			/// </summary>
			[Register ("onPerformActionForVirtualView", "(IILandroid/os/Bundle;)Z", "GetOnPerformActionForVirtualView_IILandroid_os_Bundle_Handler")]
			protected override unsafe bool OnPerformActionForVirtualView (int p0, int p1, global::Android.OS.Bundle p2)
			{
				if (id_onPerformActionForVirtualView_IILandroid_os_Bundle_ == IntPtr.Zero)
					id_onPerformActionForVirtualView_IILandroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "onPerformActionForVirtualView", "(IILandroid/os/Bundle;)Z");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				bool __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod (Handle, id_onPerformActionForVirtualView_IILandroid_os_Bundle_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPerformActionForVirtualView", "(IILandroid/os/Bundle;)Z"), __args);
				return __ret;
			}

			static Delegate cb_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_;
#pragma warning disable 0169
			static Delegate GetOnPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_Handler ()
			{
				if (cb_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_ == null)
					cb_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_);
				return cb_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_;
			}

			static void n_OnPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Views.Accessibility.AccessibilityEvent p1 = global::Java.Lang.Object.GetObject<global::Android.Views.Accessibility.AccessibilityEvent> (native_p1, JniHandleOwnership.DoNotTransfer);
				// The AccessibilityEvent is wrapped without ownership and handed to the managed
				// override.
				__this.OnPopulateEventForVirtualView (p0, p1);
			}
#pragma warning restore 0169

			static IntPtr id_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_;
			/// <summary>
			/// Forwards an int and an AccessibilityEvent to Java. The event object is shared, so
			/// what Java writes into it is visible to the caller.
			/// </summary>
			[Register ("onPopulateEventForVirtualView", "(ILandroid/view/accessibility/AccessibilityEvent;)V", "GetOnPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_Handler")]
			protected override unsafe void OnPopulateEventForVirtualView (int p0, global::Android.Views.Accessibility.AccessibilityEvent p1)
			{
				if (id_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_ == IntPtr.Zero)
					id_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_ = JNIEnv.GetMethodID (class_ref, "onPopulateEventForVirtualView", "(ILandroid/view/accessibility/AccessibilityEvent;)V");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod (Handle, id_onPopulateEventForVirtualView_ILandroid_view_accessibility_AccessibilityEvent_, __args);
				} else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPopulateEventForVirtualView", "(ILandroid/view/accessibility/AccessibilityEvent;)V"), __args);
			}

			static Delegate cb_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_;
#pragma warning disable 0169
			static Delegate GetOnPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_Handler ()
			{
				if (cb_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ == null)
					cb_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_);
				return cb_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_;
			}

			static void n_OnPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Support.V4.View.Accessibility.AccessibilityNodeInfoCompat p1 = global::Java.Lang.Object.GetObject<global::Android.Support.V4.View.Accessibility.AccessibilityNodeInfoCompat> (native_p1, JniHandleOwnership.DoNotTransfer);
				// The AccessibilityNodeInfoCompat from the support library is wrapped with
				// DoNotTransfer for the managed override.
				__this.OnPopulateNodeForVirtualView (p0, p1);
			}
#pragma warning restore 0169

			static IntPtr id_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_;
			/// <summary>
			/// Passes an int and the node info to Java's onPopulateNodeForVirtualView. The node
			/// object is shared rather than copied across JNI.
			/// </summary>
			[Register ("onPopulateNodeForVirtualView", "(ILandroid/support/v4/view/accessibility/AccessibilityNodeInfoCompat;)V", "GetOnPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_Handler")]
			protected override unsafe void OnPopulateNodeForVirtualView (int p0, global::Android.Support.V4.View.Accessibility.AccessibilityNodeInfoCompat p1)
			{
				if (id_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ == IntPtr.Zero)
					id_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ = JNIEnv.GetMethodID (class_ref, "onPopulateNodeForVirtualView", "(ILandroid/support/v4/view/accessibility/AccessibilityNodeInfoCompat;)V");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod (Handle, id_onPopulateNodeForVirtualView_ILandroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_, __args);
				} else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPopulateNodeForVirtualView", "(ILandroid/support/v4/view/accessibility/AccessibilityNodeInfoCompat;)V"), __args);
			}

			static Delegate cb_setFocusedVirtualView_I;
#pragma warning disable 0169
			static Delegate GetSetFocusedVirtualView_IHandler ()
			{
				if (cb_setFocusedVirtualView_I == null)
					cb_setFocusedVirtualView_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFocusedVirtualView_I);
				return cb_setFocusedVirtualView_I;
			}

			static void n_SetFocusedVirtualView_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper __this = global::Java.Lang.Object.GetObject<global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView.MonthViewTouchHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Connector for setFocusedVirtualView: the int is passed by value.
				__this.SetFocusedVirtualView (p0);
			}
#pragma warning restore 0169

			static IntPtr id_setFocusedVirtualView_I;
			/// <summary>
			/// Public virtual that calls Java setFocusedVirtualView with one int and no result.
			/// </summary>
			[Register ("setFocusedVirtualView", "(I)V", "GetSetFocusedVirtualView_IHandler")]
			public virtual unsafe void SetFocusedVirtualView (int p0)
			{
				if (id_setFocusedVirtualView_I == IntPtr.Zero)
					id_setFocusedVirtualView_I = JNIEnv.GetMethodID (class_ref, "setFocusedVirtualView", "(I)V");
				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod (Handle, id_setFocusedVirtualView_I, __args);
				} else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFocusedVirtualView", "(I)V"), __args);
			}

		}

		[Register ("com/calrario/materialdatetimepicker/date/MonthView$OnDayClickListener", "", "Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView/IOnDayClickListenerInvoker")]
		public partial interface IOnDayClickListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
		{
			/// <summary>
			/// The third Register value names the connector and, after the colon, the invoker type
			/// and assembly that hold it. A C# class implementing this interface therefore has
			/// Java's onDayClick calls routed through n_OnDayClick in IOnDayClickListenerInvoker.
			/// </summary>
			[Register ("onDayClick", "(Lcom/calrario/materialdatetimepicker/date/MonthView;Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;)V", "GetOnDayClick_Lcom_calrario_materialdatetimepicker_date_MonthView_Lcom_calrario_materialdatetimepicker_date_MonthAdapter_CalendarDay_Handler:Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView/IOnDayClickListenerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
			void OnDayClick (global::Com.Calrario.Materialdatetimepicker.Date.AbstractMonthView p0, global::Com.Calrario.Materialdatetimepicker.Date.MonthAdapter.CalendarDay p1);
		}
	}
}
