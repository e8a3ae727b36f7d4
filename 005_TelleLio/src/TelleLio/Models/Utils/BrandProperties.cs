namespace TelleLio.Models.Utils
{
    /// <summary>
    /// The business a branded build of the customer app is made for: its company id (used instead
    /// of asking for one), its name (the app's photo folder) and the country a new client's phone
    /// number defaults to.
    /// </summary>
    public static class BrandProperties
    {
        public const long CompanyId = 1;
        public const string CompanyName = "TelleLio";
        public const string DefaultCountryAlpha = "US";
    }
}
