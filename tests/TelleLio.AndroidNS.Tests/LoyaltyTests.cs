/*
 * Checks against a real database that loading a company's loyalty tier writes one row for the
 * referral points and one row per service, removes only that company's earlier rows, and leaves
 * other companies' rows alone. The test seeds a row for company 401 and one for company 402,
 * applies a tier for the signed-in company 401, then reads back both companies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.DataServices.Implementation;
using SharedCore.Domain;
using TelleLio.AndroidNS;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>The loyalty points a company gives, stored on a real database in a temp folder.</summary>
    public class LoyaltyTests
    {
        public LoyaltyTests()
        {
            // xUnit builds a new instance for each test, so every test starts signed in as company
            // 401, and BookItApp.Auth carries that company to the service.
            Host.SignIn(401);
        }

        [Fact]
        public async Task CompanyPoints_AreTheReferralAndOneRowPerService_ReplacingOnlyThatCompanysOldRows()
        {
            var points = await APPLoyaltyPointsService.NewService();
            await points.InsertOrReplace(new APPLoyaltyPoints { Id = 4099, CompanyId = 401, Title = "Old", Points = 1 });
            await points.InsertOrReplace(new APPLoyaltyPoints { Id = 4201, CompanyId = 402, Title = "Elsewhere", Points = 2 });

            await points.UpdateCompanyLoyaltyPoints(new BILoyaltyTierReturn
            {
                ReferralPoints = 50,
                Services = new List<BIServicePoints> { new BIServicePoints { ServiceId = 4012, ServiceName = "Colour", ServicePoints = 20 }, new BIServicePoints { ServiceId = 4011, ServiceName = "Cut", ServicePoints = 10 } },
            }, BookItApp.Auth);

            var mine = (await points.GetUserLoyaltyPoints(BookItApp.Auth)).Select(p => (p.Id, p.Points));
            // The referral row has Id 0 and 50 points. The services come back as 4011 then 4012,
            // although they were given in the other order. Old row 4099 no longer appears.
            Assert.Equal(new[] { (0L, 50L), (4011L, 10L), (4012L, 20L) }, mine);
            // Company 402's row 4201 survives the replace. It is read through a LocalAuth that
            // carries only that company id.
            Assert.Equal(new[] { 4201L }, (await points.GetUserLoyaltyPoints(new SharedCore.AuthServices.LocalAuth((Xamarin.Auth.Account)null) { CompanyId = 402 })).Select(p => p.Id));
        }
    }
}
