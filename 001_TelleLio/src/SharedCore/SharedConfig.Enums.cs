/*
 * Build environment and app kind; LocalAuth branches on AppType.Branded when saving credentials.
 */
namespace SharedCore
{
    public enum AppEnvironment
    {
        Development,
        QA,
        Production,
        TiP
    }

    public enum AppType
    {
        Generic,
        Branded
    }
}
