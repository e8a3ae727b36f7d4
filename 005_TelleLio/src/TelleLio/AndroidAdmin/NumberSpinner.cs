/*
 * A number picker built from minus and plus buttons, a read-only text box and an optional
 * dropdown. The value is kept in CurrentValue, whose setter also refreshes the text and greys out
 * whichever button sits at a bound. Buttons step by one within MinimumValue and MaximumValue,
 * SetValue clamps into that range, and dropdown picks apply only after the user taps the text box.
 * Every accepted change is reported to a registered delegate together with an object id, so one
 * delegate can serve many spinners.
 */
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Util;
using Android.App;
using System.Collections.Generic;
using Android.Views;
using TelleLio.AndroidAdmin.Helpers;
using Android.Graphics.Drawables;

namespace TelleLio.AndroidAdmin
{
    public class NumberSpinner : LinearLayout
    {
        public Button btnMinus;
        public Spinner spnNumber;
        public EditText etNumber;
        public Button btnPlus;

        Context mContext;


        long _number;
        long? _maximum;
        long? _minimum;

        /// <summary>
        /// The setter does not clamp. It only compares for equality with the bounds, so a button is
        /// disabled only when the value sits exactly on the minimum or maximum. SetValue and the
        /// step methods keep values inside the range.
        /// </summary>
        public long CurrentValue
        {
            get
            {
                return _number;
            }

            set
            {
                _number = value;
                etNumber.Text = value.ToString();

                if (_number == MinimumValue)
                {
                    btnMinus.Enabled = false;
                    btnMinus.Alpha = 0.3f;
                }
                else
                {
                    btnMinus.Enabled = true;
                    btnMinus.Alpha = 1f;
                }

                if (_number == MaximumValue)
                {
                    btnPlus.Enabled = false;
                    btnPlus.Alpha = 0.3f;
                }
                else
                {
                    btnPlus.Enabled = true;
                    btnPlus.Alpha = 1f;
                }
             
            }
        }

        /// <summary>
        /// Defaults to 1 when no minimum has been set.
        /// </summary>
        public long MinimumValue
        {
            get
            {
                 if (_minimum != null && _minimum.HasValue)
                {
                    return _minimum.Value;
                }

                return 1;
            }

            set
            {
                _minimum = value;
            }
        }

        /// <summary>
        /// Defaults to 9999999 when no maximum has been set.
        /// </summary>
        public long MaximumValue
        {
            get
            {
                if (_maximum != null &&_maximum.HasValue)
                {
                    return _maximum.Value;
                }

                return 9999999;
            }

            set
            {
                _maximum = value;
            }
        }

       /// <summary>
       /// Starts true, so spinner selection events are ignored until a tap on the text box clears
       /// it. It is reset to true after every handled selection.
       /// </summary>
       public bool mBlockSpinnerSelection = true;

        INumberSpinnerChangeDelegate mChangeDelegate;
        long mObjectReferenceId;

        List<long> mSpinnerData;
        public NumberSpinner(Context context) : base(context)
        {
            mContext = context;

            SetupLayout();
        }

        public NumberSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mContext = context;

            SetupLayout();
        }

        /// <summary>
        /// Inflates number_spinner without a parent and adds it as this layout's single child.
        /// Input type Null keeps the keyboard from opening, so the value changes only through the
        /// buttons, the dropdown or code. Both buttons share one grey oval drawable.
        /// </summary>
        public void SetupLayout()
        {
            View cRoot = LayoutInflater.From(mContext).Inflate(Resource.Layout.number_spinner, null);

            AddView(cRoot);

            btnMinus = cRoot.FindViewById<Button>(Resource.Id.btnMinus);
            spnNumber = cRoot.FindViewById<Spinner>(Resource.Id.spnNumbers);
            etNumber = cRoot.FindViewById<EditText>(Resource.Id.etNumber);
            btnPlus = cRoot.FindViewById<Button>(Resource.Id.btnPlus);

            etNumber.InputType = Android.Text.InputTypes.Null;
            etNumber.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
            etNumber.TextSize = 12;

            etNumber.SetTextColor(Color.Black);

            etNumber.Clickable = true;
            // Opens the dropdown and lets exactly the next selection event through.
            etNumber.Click += (s, e) =>
            {
                spnNumber.PerformClick();
                mBlockSpinnerSelection = false;
            };

            btnMinus.Click += (s, e) =>
            {
                DecrementValue(1);
            };

            btnPlus.Click += (s, e) =>
            {
                IncrementValue(1);
            };

            GradientDrawable cGD = new GradientDrawable();

            cGD.SetColor(Color.ParseColor("#F1F1F1"));
            cGD.SetShape(ShapeType.Oval);
            float X = StaticHelper.ConvertDpToPixels(15, mContext);

            Color cColor = Color.Black;

            btnMinus.Background = cGD;
            btnMinus.SetTextColor(cColor);


            btnPlus.Background = cGD;
            btnPlus.SetTextColor(cColor);

             
        }

        /// <summary>
        /// Steps only when below the maximum. With a step of 1 and maximum 5, a value of 4 becomes
        /// 5 and the plus button is disabled, and pressing plus again does nothing.
        /// </summary>
        void IncrementValue(long pByValue)
        {
            if (CurrentValue < MaximumValue)
            {
                CurrentValue += pByValue;

                Changed();
            }
        }

        void DecrementValue(long pByValue)
        {
            if (CurrentValue > MinimumValue)
            {
                CurrentValue -= pByValue;

                Changed();
            }
        }



        /// <summary>
        /// Clamps into range and always notifies, even when the value does not change. With the
        /// default bounds, SetValue(0) becomes 1. It also re-blocks dropdown events so a pending
        /// selection is not applied.
        /// </summary>
        public void SetValue(long pNumber)
        {
            mBlockSpinnerSelection = true;
            if (pNumber < MinimumValue)
            {
                CurrentValue = MinimumValue;
            }
            else if (pNumber > MaximumValue)
            {
                CurrentValue = MaximumValue;
            }
            else
            {
                CurrentValue = pNumber;
            }

            Changed();
        }

        /// <summary>
        /// Passes mObjectReferenceId so the delegate can tell which item the new value belongs to.
        /// Nothing is sent when no delegate is set.
        /// </summary>
        void Changed()
        {
            if (mChangeDelegate != null)
            {
                mChangeDelegate.NumberChanged(mObjectReferenceId, CurrentValue);
            }
        }

        public void SetChangeDelegate(INumberSpinnerChangeDelegate pDelegate)
        {
            mChangeDelegate = pDelegate;
        }

        public void SetObjectId(long pId)
        {
            mObjectReferenceId = pId;
        }


        /// <summary>
        /// Without a list, the dropdown offers 1 to 10. Blocking is turned on before the adapter is
        /// set, so the selection event the spinner raises for its first item does not overwrite the
        /// current value.
        /// </summary>
        public void EnableDropDown(List<long> pSelections = null)
        {
            if (pSelections == null)
            {
                pSelections = new List<long>();
                for (int i = 1; i <= 10; i++)
                {
                    pSelections.Add(i);
                }
            }

            mSpinnerData = pSelections;

            mBlockSpinnerSelection = true;

            var adapter = new ArrayAdapter<long>(mContext, Resource.Layout.spinner_white, mSpinnerData);
            spnNumber.Adapter = adapter;

            spnNumber.ItemSelected += SpinnerDataSelected;
        }

        /// <summary>
        /// Maps the picked position to its value in mSpinnerData. For example, with the default
        /// list, position 2 gives 3.
        /// </summary>
        void SpinnerDataSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (!mBlockSpinnerSelection)
            {
                CurrentValue = mSpinnerData[e.Position];

                Changed();
            }

            mBlockSpinnerSelection = true;
        }
    }
}
