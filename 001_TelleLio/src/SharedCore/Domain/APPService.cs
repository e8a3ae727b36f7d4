/*
 * Describes a bookable service or class and is stored as a SQLite row keyed by ServiceId. It links
 * to its category through a foreign key and to company locations through the ServiceLocations
 * many-to-many table. It can be built from a BIService or a BIClass. Consultation availability is
 * derived from the in-app and in-store option strings compared against ConsultationOptions values.
 * Equality and hashing use ServiceId alone, so two instances with the same id match in sets and
 * dictionaries even when other fields differ.
 */
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharedCore.Domain
{
    public class APPService
    {
        /// <summary>
        /// ServiceId is both the table key and the identity used by Equals and GetHashCode.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.Indexed]
        public long ServiceId { get; set; }
        public long CompanyId { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }

        public string Currency { get; set; }

        public string ShortDescription { get; set; }

        public string Description { get; set; }

        public byte[] PhotoData { get; set; }

        public string InAppConsultationOption { get; set; }

        public string InStoreConsultationOption { get; set; }

        public long InStoreConsultationId { get; set; }

        public string InStoreConsultationMessage { get; set; }

        public long LengthMins { get; set; }

        public string ColorHex { get; set; }

        public long LoyaltyPoints { get; set; }

        public bool IsFullPaymentRequired { get; set; }

        public bool isDepositRequired { get; set; }

        public bool IsConfirmationRequried { get; set; }

        public bool MobileOnly { get; set; }

        public int Sequence { get; set; }

        public bool ExternalBookableOnly { get; set; }

        public bool HidePrice { get; set; }

        /// <summary>
        /// Links each service row to an APPServiceCategory row; the category's Services list is
        /// loaded through this column.
        /// </summary>
        [SQLiteNetExtensions.Attributes.ForeignKey(typeof(SharedCore.Domain.APPServiceCategory))]
        public long ServiceCategoryId { get; set; }

        public string CategoryName { get; set; }

        public bool Deactivated { get; set; }

        /// <summary>
        /// Filled through the ServiceLocations link table rather than stored in this row.
        /// </summary>
        [SQLiteNetExtensions.Attributes.ManyToMany(typeof(ServiceLocations))]
        public List<APPCompanyLocation> Locations { get; set; }

        /// <summary>
        /// Required if either the in-app or the in-store option equals RequiredConsultation.
        /// </summary>
        public bool IsConsultationRequired
        {
            get {
                bool retVal = false;
                if (  InAppConsultationOption == TelleLio.Models.Enums.ConsultationOptions.RequiredConsultation 
                      || InStoreConsultationOption == TelleLio.Models.Enums.ConsultationOptions.RequiredConsultation)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Available if either option is anything other than NoConsultation, so a required
        /// consultation also counts as available.
        /// </summary>
        public bool IsConsultationOptionAvailable
        {
            get {
                bool retVal = false;
                if (InAppConsultationOption != TelleLio.Models.Enums.ConsultationOptions.NoConsultation
                      || InStoreConsultationOption != TelleLio.Models.Enums.ConsultationOptions.NoConsultation)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        public bool IsInStoreConsultationAvailable
        {
            get
            {
                bool retVal = false;
                if (InStoreConsultationOption != TelleLio.Models.Enums.ConsultationOptions.NoConsultation)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        public bool IsInAppConsultationAvailable
        {
            get
            {
                bool retVal = false;
                if (InAppConsultationOption != TelleLio.Models.Enums.ConsultationOptions.NoConsultation)
                {
                    retVal = true;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Members marked Ignore are not stored. After a row is read back from SQLite they hold
        /// only what the constructor sets, so Discounts is null.
        /// </summary>
        [SQLite.Ignore]
        public bool IsFavorite { get; set; }

        [SQLite.Ignore]
        public bool IsDescriptionExpanded { get; set; }

        [SQLite.Ignore]
        public List<BIServiceDiscount> Discounts { get; set; }

        /// <summary>
        /// The parameterless constructor sets placeholder values and an empty location list. Stored
        /// columns read from the table replace these values.
        /// </summary>
        public APPService()
        {
            this.Name = "Service A";
            this.Price = 200;
            this.ShortDescription = "";
            this.Description = "";
            this.InAppConsultationOption = "N";
            this.InStoreConsultationOption = "N";
            this.Locations = new List<APPCompanyLocation>();
        }

        /// <summary>
        /// Maps a server service record. Locations is not set, so it stays null.
        /// </summary>
        public APPService(BIService pRet)
        {
            this.ServiceId = pRet.ServiceId;
            this.CompanyId = pRet.CompanyId;
            this.Name = pRet.ServiceName;
            this.Price = pRet.Price;
            this.ShortDescription = pRet.ShortDesc;
            this.Description = pRet.LongDesc;
            // Only the first photo is kept, decoded from Base64; text that is not valid Base64
            // makes Convert.FromBase64String throw a FormatException. Photos must be non-null
            // because its Count is read.
            if (pRet.Photos.Count > 0)
            {
                this.PhotoData = Convert.FromBase64String(pRet.Photos.FirstOrDefault().Photo);
            }
            else
            {
                this.PhotoData = null;
            }
            this.InAppConsultationOption = pRet.InAppConsultationOption.Option;
            this.InStoreConsultationOption = pRet.InStoreConsultationOption;
            this.InStoreConsultationId = pRet.InStoreConsultationId;
            this.InStoreConsultationMessage = pRet.InStoreConsultationMessage;
            this.ServiceCategoryId = pRet.ServiceCategoryId;
            this.CategoryName = pRet.ServiceCategoryName;
            this.Deactivated = pRet.Deactivated;
            this.LengthMins = pRet.LengthMins;
            this.IsFullPaymentRequired = pRet.IsFullPaymentRequired;
            this.isDepositRequired = pRet.IsDepositRequired;
            this.LoyaltyPoints = pRet.LoyaltyPointsRewarded;
            this.Discounts = pRet.DiscountCodes;
            this.MobileOnly= pRet.MobileOnly;
            this.Sequence = pRet.Sequence;
            this.IsConfirmationRequried = pRet.IsConfirmationRequried;
            this.ExternalBookableOnly = pRet.ExternalBookableOnly;
            this.HidePrice = pRet.HidePrice;
        }


        /// <summary>
        /// Maps a class as a service, putting ClassId into ServiceId so that classes and services
        /// share one key and one equality. Photo, category, loyalty points, sequence and other
        /// flags are not copied and keep their defaults.
        /// </summary>
        public APPService(BIClass pRet)
        {
            this.ServiceId = pRet.ClassId;
            this.CompanyId = pRet.CompanyId;
            this.Name = pRet.ClassName;
            this.Price = pRet.Price;
            this.ShortDescription = pRet.ShortDesc;
            this.Description = pRet.LongDesc;
            this.InAppConsultationOption = pRet.InAppConsultationOption.Option;
            this.InStoreConsultationOption = pRet.InStoreConsultationOption;
            this.InStoreConsultationId = pRet.InStoreConsultationId;
            this.LengthMins = pRet.LengthMin;
            this.IsFullPaymentRequired = pRet.IsFullPaymentRequired;
            this.isDepositRequired = pRet.IsDepositRequired;
            this.Discounts = pRet.DiscountCodes;
            this.HidePrice = pRet.HidePrice;
        }

        /// <summary>
        /// Matches Equals by hashing only ServiceId, so objects that are equal always have the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ServiceId.GetHashCode();
        }

        /// <summary>
        /// Returns false for null or for any object that is not an APPService.
        /// </summary>
        public override bool Equals(object obj)
        {
            APPService c = obj as APPService;
            return c != null && this.ServiceId.Equals(c.ServiceId);
        }

    }
}
