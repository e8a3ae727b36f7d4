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

    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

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

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend) => null;
    }

    public class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend) => null;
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
        public char CharAt(int index) => text[index];
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add((what, start, end));
        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.what == what);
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
        public IEditable Replace(int st, int en, ICharSequence source) { text = text.Substring(0, st) + source + text.Substring(en); return this; }
        public IEditable Insert(int where, ICharSequence source) => Replace(where, where, source);
        public IEditable Delete(int st, int en) { text = text.Remove(st, en - st); return this; }
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => new SpannableString(Strip(source));
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
        public static string ToHtml(ISpanned text) => System.Net.WebUtility.HtmlEncode(text?.ToString());

        static string Strip(string html)
        {
            if (html == null) return "";
            var text = Regex.Replace(html, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            return System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", ""));
        }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(ICharSequence str) => string.IsNullOrEmpty(str?.ToString());
        public static string Join(string delimiter, IEnumerable tokens) => string.Join(delimiter, tokens.Cast<object>());
        public static ICharSequence ConcatFormatted(params ICharSequence[] text) => new Java.Lang.String(string.Concat(text.Select(t => t?.ToString())));

        public sealed class TruncateAt : Java.Lang.Object
        {
            public static readonly TruncateAt End = new TruncateAt(), Middle = new TruncateAt(), Start = new TruncateAt(), Marquee = new TruncateAt();
        }
    }

    public static class Format
    {
        public static class DateUtils
        {
            public static string GetRelativeTimeSpanString(long time) => DateTimeOffset.FromUnixTimeMilliseconds(time).LocalDateTime.ToString("g");
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject { }
    public interface IKeyListener : Android.Runtime.IJavaObject { }

    public interface ITransformationMethod : Android.Runtime.IJavaObject
    {
        ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view);
        void OnFocusChanged(Android.Views.View view, ICharSequence sourceText, bool focused, Android.Views.FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect);
    }

    public class TransformationMethod : Java.Lang.Object { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance => new LinkMovementMethod();
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance => new PasswordTransformationMethod();
        public ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view) => new Java.Lang.String(new string('•', source?.ToString().Length ?? 0));
        public void OnFocusChanged(Android.Views.View view, ICharSequence sourceText, bool focused, Android.Views.FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect) { }
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static HideReturnsTransformationMethod Instance => new HideReturnsTransformationMethod();
        public ICharSequence GetTransformationFormatted(ICharSequence source, Android.Views.View view) => source;
        public void OnFocusChanged(Android.Views.View view, ICharSequence sourceText, bool focused, Android.Views.FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect) { }
    }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener();
        public static DigitsKeyListener GetInstance(bool sign, bool @decimal) => new DigitsKeyListener();
    }
}

namespace Android.Text.Style
{
    public class CharacterStyle : Java.Lang.Object { }
    public class ForegroundColorSpan : CharacterStyle { public ForegroundColorSpan(Android.Graphics.Color color) { Color = color; } public Android.Graphics.Color Color { get; } }
    public class BackgroundColorSpan : CharacterStyle { public BackgroundColorSpan(Android.Graphics.Color color) { } }
    public class StyleSpan : CharacterStyle { public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; } public Android.Graphics.TypefaceStyle Style { get; } }
    public class UnderlineSpan : CharacterStyle { }
    public class StrikethroughSpan : CharacterStyle { }
    public class AbsoluteSizeSpan : CharacterStyle { public AbsoluteSizeSpan(int size, bool dip) { } public AbsoluteSizeSpan(int size) { } }
    public class RelativeSizeSpan : CharacterStyle { public RelativeSizeSpan(float proportion) { } }
    public class ImageSpan : CharacterStyle { public ImageSpan(Android.Graphics.Drawables.Drawable d) { } public ImageSpan(Android.Content.Context context, int resourceId) { } }
    public class URLSpan : CharacterStyle { public URLSpan(string url) { URL = url; } public string URL { get; } }
    public class TypefaceSpan : CharacterStyle { public TypefaceSpan(string family) { } }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
        public virtual void UpdateDrawState(Android.Text.TextPaint ds) { }
    }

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
