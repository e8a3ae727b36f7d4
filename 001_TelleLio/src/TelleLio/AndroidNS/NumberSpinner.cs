using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TelleLio.AndroidNS
{
    /// <summary>
    /// A number between a minimum and a maximum, changed with minus/plus buttons or, once the drop
    /// down is enabled, picked from a list of every allowed value.
    /// </summary>
    public class NumberSpinner : LinearLayout
    {
        readonly Button btnMinus;
        readonly TextView tvNumber;
        readonly Button btnPlus;
        readonly Spinner spnNumber;
        long[] mChoices = new long[0];

        public long CurrentValue { get; private set; }
        public long MinimumValue { get; set; } = 0;
        public long MaximumValue { get; set; } = long.MaxValue;

        public NumberSpinner(Context context) : this(context, null) { }

        public NumberSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
            btnMinus = new Button(context) { Text = "-" };
            tvNumber = new TextView(context);
            btnPlus = new Button(context) { Text = "+" };
            spnNumber = new Spinner(context) { Visibility = ViewStates.Gone };
            AddView(btnMinus);
            AddView(tvNumber);
            AddView(btnPlus);
            AddView(spnNumber);
            btnMinus.Click += (s, e) => SetValue(CurrentValue - 1);
            btnPlus.Click += (s, e) => SetValue(CurrentValue + 1);
            spnNumber.ItemSelected += (s, e) => SetValue(mChoices[e.Position]);
        }

        /// <summary>Sets the number, kept within the minimum and maximum.</summary>
        public void SetValue(long pNumber)
        {
            CurrentValue = Math.Max(MinimumValue, Math.Min(MaximumValue, pNumber));
            tvNumber.Text = CurrentValue.ToString();
        }

        /// <summary>Replaces the buttons with a list of the values from the minimum to the maximum.</summary>
        public void EnableDropDown()
        {
            mChoices = Enumerable.Range(0, (int)(MaximumValue - MinimumValue + 1)).Select(i => MinimumValue + i).ToArray();
            spnNumber.Adapter = new ArrayAdapter<long>(Context, Android.Resource.Layout.SimpleDropDownItem1Line, mChoices);
            spnNumber.SetSelection(Array.IndexOf(mChoices, CurrentValue));
            btnMinus.Visibility = ViewStates.Gone;
            tvNumber.Visibility = ViewStates.Gone;
            btnPlus.Visibility = ViewStates.Gone;
            spnNumber.Visibility = ViewStates.Visible;
        }
    }
}
