/*
 * Restyles a button as a pill: a rounded rectangle tinted light blue through a SrcIn color filter,
 * with dark blue 10 sp text in the theme subtitle font and no forced capitals. It also adds 10 dp
 * of side padding, converted to pixels.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using TelleLio.AndroidAdmin.Helpers;

namespace TelleLio.AndroidAdmin
{
	public static class ButtonExtension
	{
		public static void StyleAsPill(this Button pBtn, Context pCtx)
		{
			var shape = new Android.Graphics.Drawables.GradientDrawable();
			shape.SetShape(Android.Graphics.Drawables.ShapeType.Rectangle);
			shape.SetCornerRadius(140);
			shape.SetColorFilter(new PorterDuffColorFilter(Color.ParseColor("#d4e3fc"), PorterDuff.Mode.SrcIn));

			pBtn.Background = shape;
			pBtn.SetTextColor(Color.ParseColor("#0d47a1"));
			pBtn.TextSize = 10;
			pBtn.SetTypeface(BookItApp.Theme.SubtitleFont, TypefaceStyle.Normal);
			pBtn.SetAllCaps(false);
			pBtn.SetPadding((int)StaticHelper.ConvertDpToPixels(10, pCtx), 0, (int)StaticHelper.ConvertDpToPixels(10, pCtx), 0);
		}
	}
}
