/*
 * Checks the local login store: the password hash, a saved login read back until logout, how many
 * accounts a second login keeps for each app type, and a stored token update. Logins are written
 * through one LocalAuth and read through new ones, so each value checked must have come back from
 * storage and not from the instance that wrote it.
 */
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    public class LocalAuthTests
    {
        public LocalAuthTests()
        {
            // xUnit makes a new instance for each test, so each test starts with no saved login.
            Host.NewHome();
        }

        static void SaveLogin(string userName, long companyId, long userId)
        {
            // The token is "token-" plus the user id, so user 7 gets "token-7"; the password and
            // role are the same for every login saved here.
            new LocalAuth(Host.PackageName).SaveCredentials(userName, "Secret1", companyId, "device-1", 720, "Android",
                new APPUser { UserId = userId, RoleId = 3, AuthToken = "token-" + userId }, 0);
        }

        /// <summary>
        /// The expected value is the lowercase hex digest, and a password of only spaces is
        /// expected to give the empty string rather than a digest.
        /// </summary>
        [Theory]
        [InlineData("abc", "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad")]
        [InlineData("Pässwort", "2f29debf8a6dc1695a89ed190f7d931b0102ac6369474d59a9a483c332c9e954")]
        [InlineData("  ", "")]
        public void HashPassword_IsLowercaseHexSha256OfUtf8(string password, string expected)
        {
            Assert.Equal(expected, LocalAuth.HashPassword(password));
        }

        [Fact]
        public void SavedLogin_ReadsBack_UntilLoggedOut()
        {
            SaveLogin("anna", 12, 7);

            var auth = new LocalAuth(Host.PackageName);
            Assert.True(auth.IsLoggedIn());
            Assert.Equal(("anna", "Secret1", LocalAuth.HashPassword("Secret1"), "token-7"), (auth.UserName, auth.ClearPassword, auth.Password, auth.Token));
            // AppId reads back as the company id, 12 here.
            Assert.Equal((12L, 7L, 3L, 12L), (auth.CompanyId, auth.UserId, auth.RoleId, auth.AppId));

            auth.LogOutAllAccounts();
            var after = new LocalAuth(Host.PackageName);
            Assert.False(after.IsLoggedIn());
            Assert.Equal(0, after.UserId);
        }

        [Theory]
        [InlineData(AppType.Branded, 1)]
        [InlineData(AppType.Booking, 2)]
        public void SecondLogin_IsTheOnlyOneLoggedIn(AppType appType, int accountsKept)
        {
            // AppType is process-wide, so the finally block restores it for the tests that run
            // after this one.
            var saved = SharedConfig.AppType;
            SharedConfig.AppType = appType;
            try
            {
                SaveLogin("anna", 12, 7);
                SaveLogin("bob", 12, 8);

                var auth = new LocalAuth(Host.PackageName);
                Assert.Equal(8, auth.UserId);
                // Branded keeps one account and Booking keeps both, but in either case the later
                // login, user 8, is the current one.
                Assert.Equal(accountsKept, auth.NumberOfAccountsSaved());
            }
            finally
            {
                SharedConfig.AppType = saved;
            }
        }

        [Fact]
        public void UpdateToken_IsStoredForThatLogin()
        {
            SaveLogin("anna", 12, 7);

            // The token is found by company id and user name, and the next LocalAuth reads the new
            // value.
            new LocalAuth(Host.PackageName).UpdateToken(12, "anna", "fresh");

            Assert.Equal("fresh", new LocalAuth(Host.PackageName).Token);
        }
    }
}
