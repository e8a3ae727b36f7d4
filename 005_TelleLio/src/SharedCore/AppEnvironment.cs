/*
 * Enumerates app kinds and deployment environments, with numeric values fixed explicitly.
 */
namespace SharedCore
{
    public enum AppType
    {
        Generic = 0,
        Branded = 1,
        Booking = 2
    }

    public enum AppEnvironment
    {
        Development = 0,
        QA = 1,
        Production = 2,
        TiP = 3,
        /// <summary>
        /// Dev is an alias that shares Development's value, 0.
        /// </summary>
        Dev = Development
    }
}
