using System;

namespace SharedCore.Helpers
{
    public static class ReportHelper
    {
        /// <summary>
        /// The kinds of client filter the server knows.
        /// </summary>
        public enum ReportFilterType : long
        {
            eService = 1,
            eLoyaltyTier = 2,
            eGreaterThan = 3,
            eLessThan = 4
        }
    }

    /// <summary>
    /// When the company's data was last fetched in this run of the app.
    /// </summary>
    public static class Settings
    {
        public static class Company
        {
            public static DateTime ServicesLastDateRetrieved = DateTime.MinValue;
        }
    }
}
