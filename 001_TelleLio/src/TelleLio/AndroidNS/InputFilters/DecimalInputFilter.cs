using System;
using Android.Text;
using Java.Lang;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TelleLio.AndroidNS.InputFilters
{
  public class DecimalInputFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// Default allows up to 3 integer digits and 2 decimals.
        /// </summary>
        private string regex = "^[0-9]\\d{0,2}(?:\\.\\d{0,2})?$";

        public DecimalInputFilter(int digitsBeforeZero, int digitsAfterZero)
        {
            // Example: (5, 2) gives "^[0-9]\d{0,4}(?:\.\d{0,2})?$", i.e. "12345.67". The first
            // digit counts toward digitsBeforeZero.
            regex = "^[0-9]\\d{0," + (digitsBeforeZero - 1) + "}(?:\\.\\d{0,"
                         + digitsAfterZero + "})?$";
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // The text after the edit is built by removing the range dstart to dend and then
            // inserting the new characters at dstart, so replacing a selection is checked as a
            // replacement.
            List<char> destTxt = dest.ToList();
            destTxt.RemoveRange(dstart, dend - dstart);
            destTxt.InsertRange(dstart, source.ToList());
            string result = string.Join("", destTxt);

            if (Regex.IsMatch(result, regex) || result.Equals(""))
            {
               return new Java.Lang.String(source.ToString());
            }
            // Returning empty rejects the edit; returning the source accepts it.
            return new Java.Lang.String(string.Empty);
        }
    }
}
