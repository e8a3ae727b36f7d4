// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: the repair status of a client's
// vehicles (the Simplicity integration of an automotive business).
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;

namespace BookItSvc
{
    public partial class Handlers
    {
        void AddVehicles()
        {
            Methods["SimplicityCheckVehicleStatus"] = c => Authed<BIVehicleStatusReturn>(c, (acc, ret) =>
            {
                var customerId = ClientOf(acc, (long?)c.Req["UserId"]);
                ret.Items = S.Vehicles.Where(x => x.CustomerId == customerId).Select(x => x.Status).ToList();
            });

            Methods["GetVehicleStatusByRO"] = c => Authed<BIVehicleStatusReturn>(c, (acc, ret) =>
            {
                var customerId = ClientOf(acc, (long?)c.Req["UserId"]);
                var ro = (decimal)c.Req["Ro"];
                var locationId = (long)c.Req["ExternalLocationId"];
                ret.Items = S.Vehicles.Where(x => x.CustomerId == customerId && x.Status.JobAdmins.Any(j => j.Ro == ro && j.LocationId == locationId))
                    .Select(x => x.Status).ToList();
                if (ret.Items.Count == 0)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "No repair order " + ro + " was found.");
            });
        }
    }
}
