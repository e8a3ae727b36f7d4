using System;
using Android.App;
using Android.OS;

namespace TelleLio.AndroidNS.fragments
{
    /// <summary>
    /// A date picker dialog (RegisterActivity's birth date): OK hands the date to the first
    /// action; closing the dialog any other way runs the second.
    /// </summary>
    public class DatePickerFragment : DialogFragment
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        Action<DateTime> mDateSelected;
        Action mCancelled;
        bool mDateSet;

        public static DatePickerFragment NewInstance(Action<DateTime> pDateSelected, Action pCancelled)
        {
            return new DatePickerFragment { mDateSelected = pDateSelected, mCancelled = pCancelled };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var today = DateTime.Today;
            // DatePickerDialog counts months from 0.
            var dialog = new DatePickerDialog(Activity, (s, e) =>
            {
                mDateSet = true;
                mDateSelected?.Invoke(e.Date);
            }, today.Year, today.Month - 1, today.Day);
            dialog.DismissEvent += (s, e) =>
            {
                if (!mDateSet)
                {
                    mCancelled?.Invoke();
                }
            };
            return dialog;
        }
    }
}
