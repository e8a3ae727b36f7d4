/*
 * Declares the managed form of a Java interface through which the date-picker views read settings
 * from their controlling dialog and report back to it. Read-only properties expose the accent
 * color, the year limits, the start and end calendars, the first weekday, the theme flag and the
 * selected day. Methods report day and year selections, check whether a date is out of range,
 * request a vibration, and add or remove date-change listeners. Each member's Register attribute
 * pairs the Java method name with its JNI signature and names a handler in
 * IDatePickerControllerInvoker, the type that the interface's own attribute names for wrapping
 * Java objects. Because the interface extends IJavaObject, every implementation is backed by a
 * Java object handle.
 */
using Android.Runtime;
using Java.Util;

namespace Com.Calrario.Materialdatetimepicker.Date
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']"
	[Register ("com/calrario/materialdatetimepicker/date/DatePickerController", "", "Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker")]
	public interface IDatePickerController : IJavaObject
	{
		/// <summary>
		/// The getter maps to Java getAccentColor with signature ()I, so the color arrives as a
		/// plain 32-bit int; this interface applies no conversion to it.
		/// </summary>
		int AccentColor {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getAccentColor' and count(parameter)=0]"
			[Register ("getAccentColor", "()I", "GetGetAccentColorHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		/// <summary>
		/// The signature ()Ljava/util/Calendar; means Java returns a java.util.Calendar, and it is
		/// surfaced as the Java.Util.Calendar wrapper rather than a .NET DateTime, so its fields
		/// follow Java's Calendar rules.
		/// </summary>
		Calendar EndDate {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getEndDate' and count(parameter)=0]"
			[Register ("getEndDate", "()Ljava/util/Calendar;", "GetGetEndDateHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		int FirstDayOfWeek {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getFirstDayOfWeek' and count(parameter)=0]"
			[Register ("getFirstDayOfWeek", "()I", "GetGetFirstDayOfWeekHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getHighlightedDays' and count(parameter)=0]"
		[Register ("getHighlightedDays", "()[Ljava/util/Calendar;", "GetGetHighlightedDaysHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		Java.Util.Calendar[] GetHighlightedDays ();

		int MaxYear {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getMaxYear' and count(parameter)=0]"
			[Register ("getMaxYear", "()I", "GetGetMaxYearHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		/// <summary>
		/// Like every property in this interface, this one has only a get accessor, so the year
		/// range cannot be changed through IDatePickerController.
		/// </summary>
		int MinYear {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getMinYear' and count(parameter)=0]"
			[Register ("getMinYear", "()I", "GetGetMinYearHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		/// <summary>
		/// The JNI return type MonthAdapter$CalendarDay shows that the Java class is nested inside
		/// MonthAdapter, which is why the managed type is written MonthAdapter.CalendarDay.
		/// </summary>
		MonthAdapter.CalendarDay SelectedDay {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getSelectedDay' and count(parameter)=0]"
			[Register ("getSelectedDay", "()Lcom/calrario/materialdatetimepicker/date/MonthAdapter$CalendarDay;", "GetGetSelectedDayHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		/// <summary>
		/// Uses the same ()Ljava/util/Calendar; signature shape as EndDate, and likewise returns
		/// the Java.Util.Calendar wrapper.
		/// </summary>
		Calendar StartDate {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='getStartDate' and count(parameter)=0]"
			[Register ("getStartDate", "()Ljava/util/Calendar;", "GetGetStartDateHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='isOutOfRange' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("isOutOfRange", "(III)Z", "GetIsOutOfRange_IIIHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		bool IsOutOfRange (int p0, int p1, int p2);

		/// <summary>
		/// ()Z is the JNI code for a boolean return, which is marshalled to a C# bool.
		/// </summary>
		bool IsThemeDark {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='isThemeDark' and count(parameter)=0]"
			[Register ("isThemeDark", "()Z", "GetIsThemeDarkHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='onDayOfMonthSelected' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onDayOfMonthSelected", "(III)V", "GetOnDayOfMonthSelected_IIIHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		void OnDayOfMonthSelected (int p0, int p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='onYearSelected' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onYearSelected", "(I)V", "GetOnYearSelected_IHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		void OnYearSelected (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='registerOnDateChangedListener' and count(parameter)=1 and parameter[1][@type='com.calrario.materialdatetimepicker.date.DatePickerDialog.OnDateChangedListener']]"
		[Register ("registerOnDateChangedListener", "(Lcom/calrario/materialdatetimepicker/date/DatePickerDialog$OnDateChangedListener;)V", "GetRegisterOnDateChangedListener_Lcom_calrario_materialdatetimepicker_date_DatePickerDialog_OnDateChangedListener_Handler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		void RegisterOnDateChangedListener (DatePickerDialog.IOnDateChangedListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='tryVibrate' and count(parameter)=0]"
		[Register ("tryVibrate", "()V", "GetTryVibrateHandler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		void TryVibrate ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.calrario.materialdatetimepicker.date']/interface[@name='DatePickerController']/method[@name='unregisterOnDateChangedListener' and count(parameter)=1 and parameter[1][@type='com.calrario.materialdatetimepicker.date.DatePickerDialog.OnDateChangedListener']]"
		[Register ("unregisterOnDateChangedListener", "(Lcom/calrario/materialdatetimepicker/date/DatePickerDialog$OnDateChangedListener;)V", "GetUnregisterOnDateChangedListener_Lcom_calrario_materialdatetimepicker_date_DatePickerDialog_OnDateChangedListener_Handler:Com.Calrario.Materialdatetimepicker.Date.IDatePickerControllerInvoker, Xamarin.Bindings.MaterialDateTimePicker")]
		void UnregisterOnDateChangedListener (DatePickerDialog.IOnDateChangedListener p0);
	}
}
