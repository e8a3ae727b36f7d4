/*
 * Pairs a list of redeemable class ids with a purchased user package, and holds data only.
 */
using System.Collections.Generic;
using SharedCore.DataServices;
using SharedCore.Domain;
namespace TelleLio.AndroidAdmin.Delegates
{
    public class SelectRedeemableClassDelegate
    {
        public List<long> RedeemableClassIds { get; set; }

        public APPUserPackages PurchasedPackage { get; set; }
    }
}
