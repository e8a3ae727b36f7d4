/*
 * Constant codes that tell Android (1) and iOS (2) app links apart.
 */
namespace TelleLio.Models.Enums
{
    public class AppLinkTypes
    {
        public const long Android = 1;
        public const long iOS = 2;
    }
}
