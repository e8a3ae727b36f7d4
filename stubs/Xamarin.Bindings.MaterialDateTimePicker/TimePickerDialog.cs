// Stand-in for the MaterialDateTimePicker binding (Com.Calrario.Materialdatetimepicker.Time): the time picker dialog
// and the clock view it hands to its listener.
using Android.App;

namespace Com.Calrario.Materialdatetimepicker.Time
{
    public class TimePickerDialog
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(RadialPickerLayout view, int hourOfDay, int minute, int second);
        }

        public static TimePickerDialog NewInstance(IOnTimeSetListener callback, int hourOfDay, int minute, bool is24HourMode)
        {
            return new TimePickerDialog();
        }

        public void Show(FragmentManager manager, string tag)
        {
        }
    }

    public class RadialPickerLayout
    {
    }
}
