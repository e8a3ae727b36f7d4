// Stand-in for the Android host's Mono.Android API: Android.Text (text watchers, spans, input types, HTML),
// Android.Text.Method and Android.Text.Style, written from the app's calls. Spans are kept but not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Declares the text types the app calls: spans are only recorded with their positions, and
    /// none are ever drawn or measured.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationPersonName = 96,
        TextFlagCapSentences = 16384, TextFlagCapWords = 8192, TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
    }

    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18 }

    public interface ITextWatcher : Android.Runtime.IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public interface INoCopySpan : Android.Runtime.IJavaObject { }

    public interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(ICharSequence text);
        IEditable Append(string text);
        void Clear();
        IEditable Replace(int st, int en, ICharSequence source);
    }

    public interface IInputFilter : Android.Runtime.IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    /// <summary>Text with spans attached (kept, not drawn).</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        protected string text;
        protected readonly List<(Java.Lang.Object what, int start, int end)> spans = new List<(Java.Lang.Object, int, int)>();
        public SpannableString(string source) { text = source ?? ""; }
        public SpannableString(ICharSequence source) : this(source?.ToString()) { }
        public int Length() => text.Length;
        /// <summary>
        /// The flags are ignored in this stub. Android uses them to decide whether a span grows
        /// when text is inserted at its edges.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add((what, start, end));
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            spans.Where(s => s.start < end && s.end > start && (type == null || type.Type.IsInstanceOfType(s.what))).Select(s => s.what).ToArray();
        public override string ToString() => text;
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => text.GetEnumerator();
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(ICharSequence text) : base(text) { }
        public IEditable Append(ICharSequence text) => Append(text?.ToString());
        public IEditable Append(string value) { text += value; return this; }
        public SpannableStringBuilder Append(ICharSequence value, Java.Lang.Object what, SpanTypes flags)
        {
            int start = text.Length;
            Append(value);
            SetSpan(what, start, text.Length, flags);
            return this;
        }
        public void Clear() { text = ""; spans.Clear(); }
        /// <summary>
        /// In this stub, spans keep their recorded positions across Replace, Insert and Delete.
        /// Android instead shifts, shrinks or removes them as the text changes.
        /// </summary>
        public IEditable Replace(int st, int en, ICharSequence source) { text = text.Substring(0, st) + source + text.Substring(en); return this; }
        public IEditable Insert(int where, ICharSequence source) => Replace(where, where, source);
        public IEditable Delete(int st, int en) { text = text.Remove(st, en - st); return this; }
    }
}

namespace Android.Text.Method
{

    public interface ITransformationMethod : Android.Runtime.IJavaObject
    {
        ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view);
        void OnFocusChanged(Android.Views.View view, ICharSequence sourceText, bool focused, Android.Views.FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect);
    }

    public class TransformationMethod : Java.Lang.Object { }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Java.Lang.Object { }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Android.Graphics.Color color) { Color = color; } public Android.Graphics.Color Color { get; } }
    public class StyleSpan : CharacterStyle { public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; } public Android.Graphics.TypefaceStyle Style { get; } }
    public class UnderlineSpan : CharacterStyle { }
    /// <summary>
    /// Both constructors drop the size in this stub, while Android's AbsoluteSizeSpan keeps it and
    /// exposes it as Size.
    /// </summary>
    public class AbsoluteSizeSpan : CharacterStyle { public AbsoluteSizeSpan(int size, bool dip) { } public AbsoluteSizeSpan(int size) { } }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(Android.Text.TextPaint p);
        public virtual void UpdateDrawState(Android.Text.TextPaint tp) { }
    }
}

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
        public bool UnderlineText { get; set; }
        public void SetTypeface(Android.Graphics.Typeface tf) => Typeface = tf;
    }
}
