/*
 * Holds an app's branding. Colours are stored as strings and images as raw byte arrays. The
 * constructor sets nothing, so every member stays null or 0 until assigned.
 */
namespace TelleLio.Models.Models
{
	public class BITheme
	{
		public BITheme()
		{
		}

		public long ThemeId { get; set; }
		public string ThemeName { get; set; }
		public string AppName { get; set; }
		public string AppIconRgb { get; set; }
		public byte[] AppLogo { get; set; }
		public byte[] AppLogoDesign { get; set; }
		public string SplashRgb { get; set; }
		public byte[] SplashImage { get; set; }
		public byte[] SplashLogo { get; set; }
		public string ColorPrimaryRgb { get; set; }
		public string ColorSecondaryRgb { get; set; }
		public string ColorActionRgb { get; set; }
		public string BackgroundRgb { get; set; }
		public byte[] BackgroundImage { get; set; }
		public string TopMenuIconRgb { get; set; }
		public string FooterMenuRgb { get; set; }
		public string FooterMenuIconRgb { get; set; }
	}
}
