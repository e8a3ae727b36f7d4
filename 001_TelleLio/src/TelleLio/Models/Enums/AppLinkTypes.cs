/*
 * Numeric ids for app link kinds: 1 for Android and 2 for iOS.
 */
namespace TelleLio.Models.Enums
{
    public class AppLinkTypes
    {
        public const long Android = 1;
        public const long iOS = 2;
    }
}
