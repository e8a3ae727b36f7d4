/*
 * Stores a company's locations twice through APPCompanyLocationService, the second time without
 * one of them, and reads them back through DataHelper for the signed-in login. Host.SignIn(1301)
 * runs before each test, so the company id passed to the updates is the one signed in, and
 * GetCompanyLocations reads that same company.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharedCore.DataServices.Implementation;
using SharedCore.Helpers;
using TelleLio.AndroidNS;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>A company's locations as the company profile stores them, on a real database in a temp folder.</summary>
    public class CompanyLocationTests
    {
        public CompanyLocationTests()
        {
            Host.SignIn(1301);
        }

        /// <summary>
        /// The address id is set to the location id, so each test location has its own address.
        /// </summary>
        static BICompanyLocation Location(long pId, string pName) => new BICompanyLocation { LocationId = pId, LocationName = pName, Address = new BIAddress { AddressId = pId } };

        [Fact]
        public async Task StoredLocations_AreTheCompanys_AndOneTheServerNoLongerSendsIsDropped()
        {
            var locations = await APPCompanyLocationService.NewService();
            await locations.UpdateCompanyLocations(new List<BICompanyLocation> { Location(13011, "Harbour"), Location(13012, "Market") }, 1301);
            // This second update leaves out location 13011, which must then be gone rather than
            // kept from the first update.
            await locations.UpdateCompanyLocations(new List<BICompanyLocation> { Location(13012, "Market") }, 1301);

            var names = (await DataHelper.GetCompanyLocations(BookItApp.Auth)).Select(l => l.LocationName);

            Assert.Equal(new[] { "Market" }, names);
        }
    }
}
