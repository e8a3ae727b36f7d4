/*
 * Checks the shared core's SQLite data services directly against a database in a temp home, with
 * no device and no server. Each test writes rows through a service from NewService, reads them
 * back through DataHelper or the service, and asserts what comes back. The checks cover order,
 * filtering by company, role and deactivation, replacement on a repeated key, and commits from
 * concurrent writers. The tests keep to company ids of their own (501, 601, 701 and so on), so
 * rows written by other tests don't change the counts and orders checked. Some tests add a row of
 * another company to show that it is filtered out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.AuthServices;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using Xamarin.Auth;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>The SQLite services on one real database in a temp folder; each test uses its own company.</summary>
    public class DataServiceTests
    {
        public DataServiceTests()
        {
            // xUnit builds a new instance for every test, so this runs once before each test.
            Host.NewHome();
        }

        /// <summary>
        /// The cast to Account picks the LocalAuth constructor that takes an account. Only the
        /// company and user ids are set, and the user id is 1 unless one is given.
        /// </summary>
        static LocalAuth Auth(long companyId, long userId = 1) => new LocalAuth((Account)null) { CompanyId = companyId, UserId = userId };

        [Fact]
        public async Task Company_SavedFromReply_ReadsBackWithAddress_AndTakesLaterPaymentFlags()
        {
            var company = await APPCompanyService.NewService();
            await company.UpdateCompany(new BICompanyReturn
            {
                CurrencySymbol = "€",
                Company = new BICompany { CompanyId = 501, CompanyName = "Salon Lyon", Address = new BIAddress { AddressId = 5011, City = "Lyon" } },
            });
            // The metadata update comes after the company row is saved. It must set the payment
            // flags without losing the saved name, currency or city.
            await company.UpdateCompanyMetaData(Auth(501), new SvcReturn { IsStripeEnabled = true });

            var saved = await DataHelper.GetLocalCompanyData(Auth(501));
            Assert.Equal(("Salon Lyon", "€", "Lyon"), (saved.CompanyName, saved.CurrencySymbol, saved.Address.City));
            // Only the Stripe flag was sent, yet the read-back has payment enabled as well, and
            // PayPal stays false.
            Assert.Equal((true, true, false), (saved.IsPaymentEnabled, saved.IsStripeEnabled, saved.IsPayPalEnabled));
        }

        [Fact]
        public async Task CompanyLocations_PrimaryFirst_ThenByName()
        {
            var locations = await APPCompanyLocationService.NewService();
            await locations.InsertOrReplace(new APPCompanyLocation { LocationId = 6011, CompanyId = 601, LocationName = "Midtown" });
            await locations.InsertOrReplace(new APPCompanyLocation { LocationId = 6012, CompanyId = 601, LocationName = "Zenith", IsPrimaryBranch = true });
            await locations.InsertOrReplace(new APPCompanyLocation { LocationId = 6013, CompanyId = 601, LocationName = "Avenue" });
            // This row belongs to company 602, so the query for 601 must leave it out.
            await locations.InsertOrReplace(new APPCompanyLocation { LocationId = 6021, CompanyId = 602, LocationName = "Elsewhere" });

            var names = (await DataHelper.GetCompanyLocations(Auth(601))).Select(l => l.LocationName);

            // Zenith is last by name but it is the primary branch, so it comes first. Avenue and
            // Midtown follow by name, whatever the order they were inserted in.
            Assert.Equal(new[] { "Zenith", "Avenue", "Midtown" }, names);
        }

        [Fact]
        public async Task StaffAndClients_AreTheActiveUsersOfEachRole()
        {
            var users = await APPUserService.NewService();
            // Writes four users of company 701: one active and one deactivated user for each role.
            foreach (var (id, role, deactivated) in new[] { (7011L, Roles.CompanyUser, false), (7012L, Roles.CompanyUser, true), (7013L, Roles.CustomerUser, false), (7014L, Roles.CustomerUser, true) })
                await users.InsertOrReplace(new APPUser { UserId = id, CompanyId = 701, RoleId = role, Deactivated = deactivated });
            await users.InsertOrReplace(new APPUser { UserId = 7021, CompanyId = 702, RoleId = Roles.CustomerUser });

            var staff = (await DataHelper.GetCompanyStaff(Auth(701))).Select(u => u.UserId).ToList();
            var clients = (await DataHelper.GetCompanyClients(Auth(701))).Select(u => u.UserId);

            Assert.Contains(7011L, staff);
            Assert.DoesNotContain(7012L, staff);
            Assert.DoesNotContain(7013L, staff);
            // Only 7013 counts as a client. 7014 is deactivated and 7021 belongs to company 702.
            Assert.Equal(new[] { 7013L }, clients);
        }

        [Fact]
        public async Task ClientSearch_FindsOnlyClientsOfTheCompanyByName()
        {
            var users = await APPUserService.NewService();
            await users.InsertOrReplace(new APPUser { UserId = 7511, CompanyId = 751, RoleId = Roles.CompanyUser, FirstName = "Anna", LastName = "Lee" });
            await users.InsertOrReplace(new APPUser { UserId = 7512, CompanyId = 751, RoleId = Roles.CustomerUser, FirstName = "Hanna", LastName = "Roy" });

            var found = await DataHelper.GetClients(Auth(751), "anna");

            // "anna" is a part of "Hanna", so that client matches. Anna Lee's first name has the
            // same letters, but she is staff and must be left out.
            Assert.Equal(new[] { 7512L }, found.Select(u => u.UserId));
        }

        [Fact]
        public async Task PaymentMethods_AStoredCardTakesTheServersLaterValues()
        {
            var methods = await APPPaymentMethodService.NewService();
            // The same CardId is sent twice for user 7601, with a later expiry the second time.
            // The stored card must take the second values and stay a single row.
            await methods.UpdateUserPaymentMethods(new List<BIUserPayment> { new BIUserPayment { CardId = "card_761", Last4 = "4242", ExpiryYear = 2026 } }, 7601);
            await methods.UpdateUserPaymentMethods(new List<BIUserPayment> { new BIUserPayment { CardId = "card_761", Last4 = "4242", ExpiryYear = 2030 } }, 7601);

            var saved = await methods.Get(x => x.CardId == "card_761");
            Assert.Equal(2030, saved.ExpiryYear);
        }

        [Fact]
        public async Task CategorizedServices_PutServicesWithoutACategoryUnderOther()
        {
            var services = await APPServiceService.NewService();
            await services.InsertOrReplace(new APPService { ServiceId = 7701, CompanyId = 770, Name = "Aroma Bath" });
            await services.InsertOrReplace(new APPService { ServiceId = 7702, CompanyId = 770, Name = "Brow Shaping", CategoryName = "Facials" });
            Settings.Company.ServicesLastDateRetrieved = System.DateTime.UtcNow;

            var grouped = await DataHelper.GetCategorizedServices(Auth(770));

            // A service with no CategoryName goes under the key "other". A service with a category
            // is grouped under that category's name.
            Assert.Equal(new[] { "Aroma Bath" }, grouped["other"].Select(x => x.Name));
            Assert.Equal(new[] { "Brow Shaping" }, grouped["Facials"].Select(x => x.Name));
        }

        [Fact]
        public async Task UserData_GetsLowestCompanyLocationAsHome_AndKeepsOnlyTheAllergiesSentLast()
        {
            var locations = await APPCompanyLocationService.NewService();
            await locations.InsertOrReplace(new APPCompanyLocation { LocationId = 8012, CompanyId = 801, LocationName = "Second" });
            // This location is inserted after 8012 and is still expected as the home. The home is
            // the location with the lowest LocationId, not the first one stored.
            await locations.InsertOrReplace(new APPCompanyLocation { LocationId = 8011, CompanyId = 801, LocationName = "First" });
            var users = await APPUserService.NewService();
            // Builds the same user every time; only its allergy list differs.
            APPUser User(params long[] allergyIds) => new APPUser
            {
                UserId = 8001, CompanyId = 801, FirstName = "Anna", Address = new APPAddress { AddressId = 8101, City = "Lyon" },
                Allergies = allergyIds.Select(a => new APPUserAllergy { AllergyId = a, Name = "A" + a }).ToList(),
            };

            await users.InsertOrUpdateUserData(User(8201, 8202));
            // The second write sends only allergy 8202, so 8201 from the first write must be
            // dropped.
            await users.InsertOrUpdateUserData(User(8202));

            var saved = await DataHelper.GetLocalUserData(Auth(801, 8001));
            Assert.Equal(("Anna", "Lyon", 8011L), (saved.FirstName, saved.Address.City, saved.HomeLocationId));
            Assert.Equal(new[] { 8202L }, saved.Allergies.Select(a => a.AllergyId));
        }

        [Fact]
        public async Task WritesFromManyThreads_AreAllCommitted()
        {
            var locations = await APPCompanyLocationService.NewService();
            // Eight tasks each run 40 rounds of two inserts, so 8 × 40 × 2 = 640 rows. The ids are
            // 90000 + t*100 + i and 95000 + t*100 + i with i below 40. For example, t=3 and i=5
            // give 90305 and 95305. No two rows share a key, and the first range tops out at
            // 90739, below 95000.
            await Task.WhenAll(Enumerable.Range(0, 8).Select(t => Task.Run(async () =>
            {
                for (int i = 0; i < 40; i++)
                {
                    await locations.InsertOrReplaceWithChildren(new APPCompanyLocation { LocationId = 90000 + t * 100 + i, CompanyId = 900, LocationName = "W" });
                    await locations.InsertAll(new List<APPCompanyLocation> { new APPCompanyLocation { LocationId = 95000 + t * 100 + i, CompanyId = 900 } });
                }
            })));

            // A connection of its own on the same database file counts the rows. The check reads
            // what reached the database rather than going through the services.
            using var reader = new SQLite.SQLiteConnection(SharedCore.DataServices.DatabaseConnection.Instance.DatabasePath);
            Assert.Equal(640, reader.ExecuteScalar<int>("SELECT COUNT(*) FROM APPCompanyLocation WHERE CompanyId = 900"));
        }
    }
}
