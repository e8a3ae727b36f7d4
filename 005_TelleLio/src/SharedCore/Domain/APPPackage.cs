/*
 * Stores three kinds of SQLite rows, each built from a server BIPackage or BIPackagedService:
 * packages for sale, packages a user bought, and the count of each service left in a purchase. A
 * bought package reaches its per-service rows through PackagePurchaseId, which those rows carry as
 * a foreign key, and a cascade read loads them with the parent. Each per-service row is keyed by
 * purchase and service together, so one purchase has at most one row per service. Included totals
 * are the sum of TotalIncluded over the server's services, and a missing list counts as 0.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    /// <summary>
    /// Local row of a package the company sells; ItemSummaryStr holds the summary lines joined by ",".
    /// Equality and hashing use PackageId.
    /// </summary>
    public class APPPackage
    {
        [PrimaryKey, Indexed]
        public long PackageId { get; set; }
        public long CompanyId { get; set; }
        public string Name { get; set; }
        public bool Deactivated { get; set; }
        public string ItemSummaryStr { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public string ExpiryDescription { get; set; }
        public decimal Price { get; set; }
        public byte[] Photo { get; set; }
        public bool SoldOut { get; set; }
        public bool ClientLimitReached { get; set; }
        public bool IsServicesPackage { get; set; }
        public bool IsClassesPackage { get; set; }
        public long TotalServicesIncluded { get; set; }

        /// <summary>
        /// These three properties are not columns, so a row read back from SQLite has the empty
        /// lists from the default constructor and a null PricingDetails.
        /// </summary>
        [Ignore]
        public List<string> ItemSummary { get; set; }
        [Ignore]
        public List<BICompanyLocation> AvailableLocations { get; set; }
        [Ignore]
        public APPPricingDetails PricingDetails { get; set; }

        /// <summary>
        /// Lists start empty so callers can enumerate them without null checks, also for rows
        /// SQLite creates through this constructor.
        /// </summary>
        public APPPackage()
        {
            this.ItemSummary = new List<string>();
            this.AvailableLocations = new List<BICompanyLocation>();
        }

        public APPPackage(BIPackage pPackage) : this()
        {
            this.PackageId = pPackage.PackageId;
            this.CompanyId = pPackage.CompanyId;
            this.Name = pPackage.PackageName;
            this.Deactivated = pPackage.Deactivated;
            // A null server list leaves the empty list in place rather than null.
            if (pPackage.ItemSummary != null)
            {
                this.ItemSummary = pPackage.ItemSummary;
            }
            this.ShortDescription = pPackage.ShortDescription;
            this.Description = pPackage.Description;
            this.ExpiryDescription = pPackage.ExpiryDescription;
            this.Price = pPackage.Price;
            this.Photo = pPackage.Photo;
            this.SoldOut = pPackage.SoldOut;
            this.ClientLimitReached = pPackage.ClientLimitReached;
            this.IsServicesPackage = pPackage.IsServicesPackage;
            this.IsClassesPackage = pPackage.IsClassesPackage;
            // Adds TotalIncluded over all server services: services including 3 and 2 give 5, and
            // a null Services list gives 0.
            this.TotalServicesIncluded = pPackage.Services?.Sum(x => x.TotalIncluded) ?? 0;
            if (pPackage.AvailableLocations != null)
            {
                this.AvailableLocations = pPackage.AvailableLocations;
            }
        }

        /// <summary>The price of buying the package: nothing is paid yet, so the balance is the total.</summary>
        public APPPricingDetails GetPricing()
        {
            // Each call builds a new object from Price alone and does not set the PricingDetails
            // property; a Price of 40 gives 40 in all four fields.
            return new APPPricingDetails
            {
                Price = Price,
                SubTotal = Price,
                Total = Price,
                Balance = Price
            };
        }

        public override int GetHashCode()
        {
            // PackageId must stay fixed while the package is in a hash set, or lookups miss it.
            return this.PackageId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPPackage p = obj as APPPackage;
            return p != null && this.PackageId.Equals(p.PackageId);
        }
    }

    /// <summary>
    /// Local row of a package a user bought, with the quantity left of each service in it.
    /// Equality and hashing use the purchase.
    /// </summary>
    public class APPUserPackages
    {
        /// <summary>
        /// The key is the purchase, not the package, so one user can hold the same PackageId in
        /// several rows.
        /// </summary>
        [PrimaryKey, Indexed]
        public long PackagePurchaseId { get; set; }
        public long PackageId { get; set; }
        public long UserId { get; set; }
        public long CompanyId { get; set; }
        public long LocationId { get; set; }
        public bool AutoRedeem { get; set; }
        public DateTime? LastRedeemedOn { get; set; }
        public long LastRedeemedServiceId { get; set; }
        public string PackageName { get; set; }
        public string LocationName { get; set; }
        public DateTime PurchaseExpirationDate { get; set; }
        public bool IsExpired { get; set; }
        /// <summary>How many bookings the package allows in all (the included quantities added up).</summary>
        public long TotalRedemptions { get; set; }

        /// <summary>
        /// Only LastRedeemedServiceId and PackageId are stored; these two objects are not columns
        /// and stay null after a read until something assigns them.
        /// </summary>
        [Ignore]
        public APPService LastRedeemedService { get; set; }
        [Ignore]
        public APPPackage Package { get; set; }
        /// <summary>
        /// Filled on a cascade read by matching PackagedServiceQuantity.PackagePurchaseId, the
        /// foreign key in the child rows.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<PackagedServiceQuantity> PackagedServiceQuantity { get; set; }

        public APPUserPackages()
        {
            this.PackagedServiceQuantity = new List<PackagedServiceQuantity>();
        }

        /// <summary>
        /// Leaves PackagedServiceQuantity empty; each entry is built separately with the
        /// PackagedServiceQuantity constructor.
        /// </summary>
        public APPUserPackages(BIPackage pPackage) : this()
        {
            this.PackagePurchaseId = pPackage.PackagePurchaseId;
            this.PackageId = pPackage.PackageId;
            this.UserId = pPackage.UserId;
            this.CompanyId = pPackage.CompanyId;
            this.LocationId = pPackage.LocationId;
            this.AutoRedeem = pPackage.AutoRedeem;
            this.LastRedeemedOn = pPackage.LastRedeemedOn;
            this.LastRedeemedServiceId = pPackage.LastRedeemedServiceId;
            this.PackageName = pPackage.PackageName;
            this.LocationName = pPackage.LocationName;
            this.PurchaseExpirationDate = pPackage.PurchaseExpirationDate;
            this.IsExpired = pPackage.IsExpired;
            // Same sum as APPPackage.TotalServicesIncluded: included counts of 4 and 6 give 10,
            // and a null list gives 0.
            this.TotalRedemptions = pPackage.Services?.Sum(x => x.TotalIncluded) ?? 0;
        }

        public override int GetHashCode()
        {
            return this.PackagePurchaseId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            APPUserPackages p = obj as APPUserPackages;
            return p != null && this.PackagePurchaseId == p.PackagePurchaseId;
        }
    }

    /// <summary>
    /// Local row: how many of one service a bought package includes and how many are still available.
    /// Equality and hashing use the purchase and the service.
    /// </summary>
    public class PackagedServiceQuantity
    {
        /// <summary>
        /// Text key set only by the server constructor; rows made with the parameterless
        /// constructor have a null Key until it is assigned.
        /// </summary>
        [PrimaryKey]
        public string Key { get; set; }
        [ForeignKey(typeof(APPUserPackages))]
        public long PackagePurchaseId { get; set; }
        public long UserId { get; set; }
        public long ServiceId { get; set; }
        public long TotalIncluded { get; set; }
        public long NumberAvailable { get; set; }
        [Ignore]
        public APPService Service { get; set; }
        /// <summary>
        /// Read-only and not stored; it is null whenever Service has not been attached.
        /// </summary>
        [Ignore]
        public string ServiceName => Service?.Name;

        public PackagedServiceQuantity()
        {
        }

        public PackagedServiceQuantity(BIPackagedService pService, long pUserId, long pPackagePurchaseId)
        {
            this.PackagePurchaseId = pPackagePurchaseId;
            this.UserId = pUserId;
            this.ServiceId = pService.ServiceId;
            this.TotalIncluded = pService.TotalIncluded;
            this.NumberAvailable = pService.NumberAvailable;
            // Purchase 42 and service 7 give "42-7", so a second row for the same pair has the
            // same key as the first.
            this.Key = pPackagePurchaseId + "-" + pService.ServiceId;
        }

        public override int GetHashCode()
        {
            // A null Key hashes like the empty string, so unkeyed rows do not throw here; Equals
            // compares keys with ==, so two unkeyed rows count as equal.
            return (Key ?? "").GetHashCode();
        }

        public override bool Equals(object obj)
        {
            PackagedServiceQuantity q = obj as PackagedServiceQuantity;
            return q != null && this.Key == q.Key;
        }
    }
}
