namespace SharedCore.Domain
{
    /// <summary>
    /// The provider numbers of AuthenticationProvider, under the names the sign-in classes use.
    /// </summary>
    public static class BIAuthProvider
    {
        public const int Instagram = AuthenticationProvider.Instagram;
        public const int LinkdIn = AuthenticationProvider.LinkedIn;
        public const int Google = AuthenticationProvider.Google;
    }

    public static class AuthenticationProviderType
    {
        public const int Instagram = AuthenticationProvider.Instagram;
        public const int Linkedin = AuthenticationProvider.LinkedIn;
    }

    /// <summary>
    /// The outcome of a sign-in with an outside provider: the user's data, or Status false and a Message.
    /// </summary>
    public class BIAuthUser
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public int AuthenticationProvider { get; set; }
        public string AuthenticationToken { get; set; }
        public string ProviderId { get; set; }
        public string UniqueIdentifier { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
    }
}
