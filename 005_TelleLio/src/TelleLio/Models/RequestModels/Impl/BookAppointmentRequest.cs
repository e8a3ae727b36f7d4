/*
 * Holds what is needed to book or rebook an appointment: ids for location, service, employee and
 * customer, the date and times, deposit and price figures, add-ons and an optional nested purchase
 * request. The constructor leaves MobileAddress and both add-on lists non-null but sets
 * PurchaseRequest to null, so code that reads it must check for null. Signing goes through
 * GetDictionary and GenerateSigningString, and Validate adds no rules of its own.
 */
using TelleLio.Models.Converters;
using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class BookAppointmentRequest : CoreRequestModel
    {
        public BookAppointmentRequest() : base()
        {
            MobileAddress = new BIAddress();
            PurchaseRequest = null;
            AddOnIds = new List<long>();
            AddOns = new List<BIAddOn>();
        }

        public long ClassScheduleMasterId { get; set; }
        public long? QuoteHeaderId { get; set; }
        public long? QuoteItemId { get; set; }

        /// <summary>
        /// Nullable ids such as CustomerId and AppointmentId let a caller omit them, unlike
        /// LocationId or ServiceId, which default to 0 when unset.
        /// </summary>
        public long? CustomerId { get; set; }

        public long? AppointmentId { get; set; }
        public long LocationId { get; set; }

        public long UserId { get; set; }

        public long ServiceId { get; set; }
        public long EmployeeId { get; set; }
        public long TransactionId { get; set; }
        public long? PackageId { get; set; }
        public long? PackagePurchaseId { get; set; }

        /// <summary>
        /// Only AppointmentDate uses DateTimeJsonConverter for Newtonsoft.Json; LastCycle below is
        /// serialized with the default DateTime handling.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime AppointmentDate { get; set; }

        /// <summary>
        /// Start and end are times of day held as TimeSpans, apart from the date; nothing here
        /// checks that EndTime follows StartTime.
        /// </summary>
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }

        public bool MobileService { get; set; }
        public BIAddress MobileAddress { get; set; }
        public long StatusId { get; set; }
        public string SpecialRequest { get; set; }
        public bool DepositRequired { get; set; }
        public decimal DepositAmount { get; set; }
        public decimal DepositPaid { get; set; }
        public long? DepositTransId { get; set; }
        public long PointsRedeemed { get; set; }
        public decimal Price { get; set; }
        public decimal Tax { get; set; }
        public decimal Total { get; set; }
        public bool Paid { get; set; }
        public long? PaymentTransId { get; set; }
        public long? DiscountId { get; set; }

        // Goware Stuff
        public string GWCustomerNumber { get; set; }
        public string GWCustomerPayment { get; set; }
        public long InAppConsultId { get; set; }
        public bool NoConfirmation { get; set; }

        public long? ClosestLocation { get; set; }
        public string InterfaceCode { get; set; }

        public DateTime LastCycle { get; set; }
        public TimeSpan LastCycleTime { get; set; }

        public bool SelectedSpecificEmployee { get; set; }

        public bool AdminOverrideAnySlot { get; set; }
        public bool BypassEquipment { get; set; }

        /// <summary>
        /// Add-ons can be sent as bare ids or as full BIAddOn objects; both lists start empty.
        /// </summary>
        public List<long> AddOnIds { get; set; }
        public List<BIAddOn> AddOns { get; set; }

        public string DiscountCode { get; set; }

        public PurchaseAppointmentRequest PurchaseRequest { get; set; }


        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }

    }
}
