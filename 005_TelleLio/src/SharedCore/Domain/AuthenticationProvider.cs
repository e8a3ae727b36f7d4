/*
 * Integer codes for sign-in providers starting at 1; Microsoft's code 3 tags users built by the
 * Microsoft authenticator.
 */
namespace SharedCore.Domain
{
    public static class AuthenticationProvider
    {
        public const int Local = 1;
        public const int Instagram = 2;
        public const int Microsoft = 3;
        public const int LinkedIn = 4;
        public const int Google = 5;
        public const int Facebook = 6;
    }
}
