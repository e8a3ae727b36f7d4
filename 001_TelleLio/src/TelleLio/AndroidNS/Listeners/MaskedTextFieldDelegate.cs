/*
 * Text watcher that reformats an EditText's text against a custom mask whenever it changes.
 * OnTextChanged detaches this watcher, runs ApplyMask and reattaches it, so the text that the mask
 * writes back does not start another round. ApplyMask formats only the Custom field type.
 * FormatCustom walks the mask, copies input characters that fit, inserts literal mask characters,
 * then updates IsMaskFilled and restores the cursor.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Text;
using System.Linq;
using Android.Widget;

namespace TelleLio.AndroidNS.Listeners
{
	public class MaskedTextFieldDelegate : Java.Lang.Object, ITextWatcher, INoCopySpan
	{
		EditText mTextField;
		string mCustomMask = "";
		public MaskedTextFieldTypes mFieldType;
		int mMaxLength;
		double mMaxAmount;
		public string mCurrencyCode = "USD";
		/// <summary>
		/// True when the formatted text holds as many letters and digits as the mask does.
		/// </summary>
		public bool IsMaskFilled = false;

		public MaskedTextFieldDelegate()
		{

		}
		public MaskedTextFieldDelegate(EditText pTextField, MaskedTextFieldTypes pType,
			string pCustomMask = "", int? pMaxLength = null, double? pMaxAmount = null)
		{
			this.mTextField = pTextField;
			this.mFieldType = pType;
			this.mCustomMask = pCustomMask;

			this.mMaxLength = pMaxLength.GetValueOrDefault();
			this.mMaxAmount = pMaxAmount.GetValueOrDefault();


			// Text already in the field is formatted straight away when the delegate is built.
			if (pTextField.Text != null)
			{
				mCurrentString = pTextField.Text;
				ApplyMask(pTextField, true);
			}
		}

		public void ApplyCustomMask(string pCustomMask)
		{
			this.mCustomMask = pCustomMask;
		}

		private string mCurrentString = "";
		private string mRawString = "";

		public bool ApplyMask(EditText textField, bool pHasInitialInput = false)
		{
			mCurrentString = textField.Text ?? "";



			switch (mFieldType)
			{
				case MaskedTextFieldTypes.Custom:
					var replaceStr = mCurrentString;
					if (!string.IsNullOrEmpty(replaceStr))
						FormatCustom(replaceStr);
					break;
			}
			return false;
		}

		void FormatCustom(string currString)
		{
			IsMaskFilled = false;
			if (!string.IsNullOrEmpty(currString) && !string.IsNullOrEmpty(mCustomMask))
			{
				var currLen = mTextField.Text.Length;
				var selectionStart = mTextField.SelectionStart;
				var charCount = 0;
				var newString = "";
				// Example: mask "000-000" with input "123456". The first three slots take 1, 2 and
				// 3. At the "-" slot, "4" fits neither a digit slot nor the literal, so "-" is
				// inserted without consuming input, giving "123-456".
				for (int i = 0; i < mCustomMask.Length; i++)
				{
					// Once the input is used up, no more mask characters are added, so "123" with
					// mask "000-000" stays "123" without a trailing "-".
					if (currString.Length > charCount)
					{
						if (Char.IsDigit(mCustomMask[i]) && Char.IsDigit(currString[charCount]))
						{
							newString += currString[charCount];
							charCount++;
						}
						else if (Char.IsLetter(mCustomMask[i]) && Char.IsLetter(currString[charCount]))
						{
							newString += currString[charCount];
							charCount++;
						}
						else if (mCustomMask[i] == currString[charCount])
						{
							newString += mCustomMask[i];
							charCount++;
						}
						else if (Char.IsLetterOrDigit(mCustomMask[i]))
						{
							// The input character does not fit this slot, so it is dropped and
							// the same slot is tried again with the next input character.
							charCount++;
							i--;
						}
						else
						{
							newString += mCustomMask[i];
						}
					}
				}

				if (!string.IsNullOrEmpty(newString))
				{
					// For "123-456" against "000-000", both sides count six letters or digits, so
					// the mask is filled.
					IsMaskFilled = newString.Count(x => Char.IsLetterOrDigit(x)) == mCustomMask.Count(x => Char.IsLetterOrDigit(x));
					mCurrentString = newString;
					mTextField.Text = mCurrentString;
				}


				var newLen = mTextField.Text.Length;
				// Setting Text moves the cursor, so it is shifted by the change in length. For
				// example, cursor 6 in "123456" becomes 7 in "123-456". Out of range, it goes
				// before the last character.
				var selPos = selectionStart + (newLen - currLen);
				if (selPos > 0 && selPos <= mTextField.Text.Length)
				{
					mTextField.SetSelection(selPos);
				}
				else
				{
					if (mTextField.Text.Length > 0)
						mTextField.SetSelection(mTextField.Text.Length - 1);

				}

			}
		}

		public void FormatCurrency(string pStr)
		{

		}

		public void AfterTextChanged(IEditable s)
		{
		}

		public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
		{
		}

		public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
		{
			if (this.mTextField != null)
			{
				// Without detaching, the Text assignment in FormatCustom would fire OnTextChanged
				// again on this watcher.
				this.mTextField.RemoveTextChangedListener(this);
				ApplyMask(this.mTextField);
				this.mTextField.AddTextChangedListener(this);
			}
		}
	}
}
