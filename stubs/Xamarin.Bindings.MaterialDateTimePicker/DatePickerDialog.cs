// Stand-in for the MaterialDateTimePicker binding (Com.Calrario.Materialdatetimepicker.Date): the date picker dialog.
using Android.App;

namespace Com.Calrario.Materialdatetimepicker.Date
{
    public class DatePickerDialog
    {
        public interface IOnDateSetListener
        {
            /// <summary>
            /// monthOfYear counts from 0, as Java.Util.Calendar does.
            /// </summary>
            void OnDateSet(DatePickerDialog view, int year, int monthOfYear, int dayOfMonth);
        }

        public static DatePickerDialog NewInstance(IOnDateSetListener callback, int year, int monthOfYear, int dayOfMonth)
        {
            return new DatePickerDialog();
        }

        public void Show(FragmentManager manager, string tag)
        {
        }
    }
}
