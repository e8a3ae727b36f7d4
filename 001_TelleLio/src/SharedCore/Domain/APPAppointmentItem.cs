using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;
using SharedCore.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedCore.Domain
{
    /// <summary>
    /// Client-side view of one appointment or class booking. It is filled from a server
    /// appointment, a service or a class schedule, updated by a price quote, and turned back into
    /// booking, reschedule and quote requests.
    /// </summary>
    public partial class APPAppointmentItem
    {
        /// <summary>
        /// This is the status of the appointment
        /// </summary>
        public long Status { get; set; } = 0;

        /// <summary>
        /// The appointmet id
        /// </summary>
        public long AppointmentId { get; set; }

        public long WaitListId { get; set; }

        /// <summary>
        /// The customer object for the appointment
        /// </summary>
        public BIUser Client { get; set; }

        /// <summary>
        /// The customer id that the appointment belongs to
        /// </summary>
        public long ClientId { get; set; }

        /// <summary>
        /// The quote item id for the item in the appointment
        /// </summary>
        public long QuoteItemId { get; set; }

        /// <summary>
        /// The category id that the service belongs to
        /// </summary>
        public long CategoryId { get; set; }

        /// <summary>
        /// The id for the service the appointment is booked to
        /// </summary>>
        public long ServiceId { get; set; }

        public BIService Service { get; set; }

        /// <summary>
        /// The store location the appointment is being held at
        /// </summary>
        public BICompanyLocation StoreLocation { get; set; }

        /// <summary>
        /// Whether the appointment is for mobile or in-store
        /// </summary>
        public bool IsMobile { get; set; }

        /// <summary>
        /// If the appointment is for mobile, the address
        /// </summary>
        public APPAddress MobileAddress { get; set; }

        /// <summary>
        /// The staff member the appointment is assigned to
        /// </summary>
        public BIEmployee Staff { get; set; }

        /// <summary>
        /// This is the start time of the appointment
        /// </summary>
        public TimeSpan TimeFrom { get; set; }

        /// <summary>
        /// This is the end time of the appointment
        /// </summary>
        public TimeSpan TimeTo { get; set; }

        /// <summary>
        /// The date the appoinment is for
        /// </summary>
        public DateTime AppointmentDate { get; set; }

        /// <summary>
        /// The payment intent id of the payment information
        /// </summary>
        public string PaymentId { get; set; }

        /// <summary>
        /// If the user sent a special message with their appointment
        /// </summary>
        public string SpecialRequestMessage { get; set; }

        /// <summary>
        /// The photos that are attached to the appointment
        /// </summary>
        public List<byte[]> SpecialRequestPhotos { get; set; }

        public string SpecialAdminInstructions { get; set; }

        /// <summary>
        /// If the appointment is from a package, the package object used to redeem it
        /// </summary>
        public APPUserPackages RedeemablePackage { get; set; }

        /// <summary>
        /// The package id associated with the appointment
        /// </summary>
        public long? PackageId { get; set; }

        /// <summary>
        /// Availability slots keyed by date. It starts empty in the parameterless constructor and
        /// nothing in this class fills or reads it.
        /// </summary>
        public Dictionary<DateTime, List<BIAvailability>> DateTimeAvailabilities;

        public long? PackagePurchaseId { get; set; }

        public long? CouponId { get; set; }

        /// <summary>
        /// The date and time the appointment was created
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// If the APP is allowed to reschedule the appointment
        /// </summary>
        public bool CanReschedule { get; set; }

        /// <summary>
        /// If the APP is allowed to cancel the appointment
        /// </summary>
        public bool CanCancel { get; set; }

        /// <summary>
        /// If the APP is allowed to approve the appointment
        /// </summary>
        public bool CanApprove { get; set; }

        /// <summary>
        /// If the only way to book the appointment is from the waitlist respectively
        /// </summary>
        public bool ExternalBookableOnly { get; set; }

        /// <summary>
        /// If there is a discount associated with the appointment
        /// </summary>
        public BIServiceDiscount AppliedDiscount { get; set; }

        /// <summary>
        /// If confirmation is required for the appointment service/class
        /// </summary>
        public bool IsConfirmationRequired { get; set; }

        /// <summary>
        /// If the service or appointment requires a deposit
        /// </summary>
        public bool IsDepositRequired { get; set; }

        /// <summary>
        /// The deposit amount required for the appointment service/class
        /// </summary>
        public decimal DepositAmt { get; set; }

        /// <summary>
        /// The deposit that has already been paid for the service
        /// </summary>
        public decimal DepositPaid { get; set; }

        /// <summary>
        /// If full payment is necessary for the service/class
        /// </summary>
        public bool IsFullPaymentRequired { get; set; }

        /// <summary>
        /// If the appointment has a late/delinquent addon
        /// </summary>
        public bool IsDelinquent { get; set; }

        /// <summary>
        /// Check if payment is required from appointment info
        /// </summary>
        /// <param name="pOverride">payment info from service/class</param>
        /// <param name="pDepositOverride">deposit info from service/class</param>
        public bool IsPaymentRequiredOverride(decimal pOverride, decimal pDepositOverride)
        {
            // Service is set only by the BIService constructor, so only items built from a service
            // take this path. Items built from a server appointment or a class fall through to the
            // stored IsPaymentRequired flag.
            if (Service != null)
            {
                // Payment is needed only when full payment or a deposit is required, the deposit
                // override is positive and the service has payments enabled. Even then it needs a
                // non-zero service price or a positive override. For example, a price of 0 with an
                // override of 25 returns true, but a deposit override of 0 returns false whatever
                // the price.
                if ((IsFullPaymentRequired || IsDepositRequired) && pDepositOverride > 0 && Service.IsPaymentEnabled)
                    return Service.Price > 0 || pOverride > 0;
                return false;
            }
            // Without a Service, pOverride and pDepositOverride are ignored.
            return IsPaymentRequired;
        }

        /// <summary>
        /// If a payment method is required with the order
        /// </summary>
        public bool IsPaymentRequired { get; set; }

        /// <summary>
        /// If the service of class requires a payment method
        /// </summary>
        public bool IsCreditCardRequired { get; set; }

        /// <summary>
        /// The payment method hash associated with the appointment
        /// </summary>
        public string PaymentMethodHash { get; set; }

        /// <summary>
        /// The status whether the payment for the appointment is complete
        /// </summary>
        public bool IsPaymentComplete { get; set; }

        /// <summary>
        /// The service type id of the service
        /// </summary>
        public long ServiceType { get; set; }

        /// <summary>
        /// The service name
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The staff profile photo
        /// </summary>
        public byte[] StaffPhoto { get; set; }

        /// <summary>
        /// The short description of the service or class
        /// </summary>
        public string ShortDescription { get; set; }

        /// <summary>
        /// The long description of the service or class
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The length of the appointment in minutes
        /// </summary>
        public string LengthMin { get; set; }

        /// <summary>
        /// Whether the appointment has been reviewed
        /// </summary>
        public bool IsReviewed { get; set; } = false;

        /// <summary>
        /// The form data id of the form appic;ed to the appointment
        /// </summary>
        public long FormDataId { get; set; } = 0;

        /// <summary>
        /// The aftercare message from the form applied to the appointment
        /// </summary>
        public string AftercareMessage { get; set; }

        /// <summary>
        /// The title of the aftercare form applied to the appointment
        /// </summary>
        public string AftercareTitle { get; set; }

        /// <summary>
        /// List of messages sent in the appointment chat from latest to oldest 
        /// </summary>
        public List<BIChat> LatestChatLog { get; set; }

        public List<BINote> Notes { get; set; }

        /// <summary>
        /// If there are previous settings because of a modification to the appointment item
        /// </summary>
        public BIAppointmentPrevValues PreviousSettings { get; set; }

        /// <summary>
        /// The object that represents the payment made on the appointment
        /// </summary>
        public BITransactionHistory PaymentTransaction { get; set; }

        /// <summary>
        /// If the appointment is considered a no show
        /// </summary>
        public bool IsNoShow { get; set; }

        /// <summary>
        /// If the user is late for the appointment
        /// </summary>
        public bool IsLate { get; set; }

        /// <summary>
        /// If the appointment item is for a class
        /// </summary>
        public bool IsClassAppointment { get; set; }

        /// <summary>
        /// If the appointment is for a service
        /// </summary>
        public bool IsServiceAppointment { get; set; }

        /// <summary>
        /// The equipment required for the service or class
        /// </summary>
        public List<BIEquipment> Equipment { get; set; }

        /// <summary>
        /// If this is a mobile appointment, all the mobile distances from store locations
        /// </summary>
        public Dictionary<long, MapDistance> ClosestMobileLocationDistances { get; set; }
       
        /// <summary>
        /// The mobile distance in kilometers from the location the service will be performed at
        /// </summary>
        public MapDistance MobileLocationDistance { get; set; }

        /// <summary>
        /// The packages available for the chosen service of class
        /// </summary>
        public List<BIPackage> PackagesAvailableIn { get; set; }

        /// <summary>
        /// The cancellation options for the service/class
        /// </summary>
        public BIServiceCancellationOptions CancellationOptions { get; set; }

        /// <summary>
        /// The pricing information associated with the appointment
        /// </summary>
        public APPPricingDetails PricingDetails { get; set; }

        /// <summary>
        /// If there are any unread messages in the chat log
        /// </summary>
        public long UnreadChatCount { get; set; }

        /// <summary>
        /// If the appointment has a staff member, block time, or any staff member selection
        /// </summary>
        public bool SelectedSpecificEmployee { get; set; }

        /// <summary>
        /// If the client indicated any request add-ons for the appointment
        /// </summary>
        public List<BIAddOn> SelectedAddOns { get; set; }

        /// <summary>
        /// All addons available for the appointment
        /// </summary>
        public List<BIAddOn> AvailableAddOns { get; set; }

        /// <summary>
        /// The amount of payment methods the client has available to pay for the appointment
        /// </summary>
        public long NumberOfPaymentMethods { get; set; }

        /// <summary>
        /// The id of the review for the appointment
        /// </summary>
        public long ReviewId { get; set; }

        /// <summary>
        /// The star rating for the review
        /// </summary>
        public decimal ReviewRating { get; set; }

        /// <summary>
        /// The user comments for the review
        /// </summary>
        public string ReviewComments { get; set; }

        /// <summary>
        /// The percentage of the tax 
        /// </summary>
        public decimal CompanyTaxPercent { get; set; }

        /// <summary>
        /// The additional amount of extra fees in the cart
        /// </summary>
        public decimal CartExtPmt { get; set; }

        /// <summary>
        /// The additional amount of gratutity in the cart
        /// </summary>
        public decimal CartExtTip { get; set; }

        /// <summary>
        /// The cart id of the cart associated with the appointment appointment
        /// </summary>
        public long CartId { get; set; }

        public APPApptSubStatusDates SubStatusDates { get; set; }

        /// <summary>
        /// The schedule master id of the appointment class
        /// </summary>
        public long ClassScheduleMasterId { get; set; }

        /// <summary>
        /// The forms associated with the service of class
        /// </summary>
        public List<APPFormExt> Forms { get; set; }

        /// <summary>
        /// The quantity of products in the appointment
        /// </summary>
        public int? Qty { get; set; }

        /// <summary>
        /// Combines the calendar day of AppointmentDate with the hour and minute of TimeFrom. Any
        /// time part in AppointmentDate, and the seconds and whole days in TimeFrom, are dropped.
        /// For example, TimeFrom 14:30:45 gives that day at 14:30:00.
        /// </summary>
        public DateTime FullAppointmentStartDateTime
        {
            get
            {
                return new DateTime(AppointmentDate.Year, AppointmentDate.Month, AppointmentDate.Day, TimeFrom.Hours, TimeFrom.Minutes, 0);
            }
        }

        /// <summary>
        /// Finds the staff member's location nearest to the mobile address and returns it with
        /// FromLocationId set. It returns null when the item is not mobile, has no address, or the
        /// address cannot be geocoded. Each staff location costs a geocode call and a distance call
        /// in turn.
        /// </summary>
        public async Task<MapDistance> GetMobileDistanceByStaff(string googleApiKey)
        {
            MapDistance closestDistance = null;
            if (IsMobile && MobileAddress != null)
            {
                var addrCoord = await MapsHelper.GetCoordinates(MobileAddress, googleApiKey);
                if (addrCoord != null)
                {
                    foreach (var loc in Staff.EmployeeLocations)
                    {
                        var coords = await MapsHelper
                                                .GetCoordinates(new APPAddress(loc.Address), googleApiKey);
                        var f = await MapsHelper
                                        .GetDistanceInMeters(coords, addrCoord, googleApiKey);
                        // The location id is stored so the booking and quote requests can send it
                        // as the closest location.
                        f.FromLocationId = loc.LocationId;
                        // Strict less-than, so when distances are equal the earliest location in
                        // EmployeeLocations wins.
                        if (!f.IsInvalid && (closestDistance == null || f.DistanceKM < closestDistance.DistanceKM))
                            closestDistance = f;
                    }
                }

            }
            return closestDistance;
        }

        /// <summary>
        /// Object constructor
        /// </summary>
        public APPAppointmentItem()
        {
            // These collections start non-null so callers can add to them without checks. The
            // BIClass constructor does not chain to this one.
            Status = 0;
            DateTimeAvailabilities = new Dictionary<DateTime, List<BIAvailability>>();
            ClosestMobileLocationDistances = new Dictionary<long, MapDistance>();
            LatestChatLog = new List<BIChat>();
            SpecialRequestPhotos = new List<byte[]>();
            PricingDetails = new APPPricingDetails();
        }

        /// <summary>
        /// Object constructor for appointment item
        /// </summary>
        /// <param name="pItem">appointment item</param>
        public APPAppointmentItem(BIAppointment pItem) : this()
        {
            // Builds the item from a server appointment. Chaining to this() first guarantees the
            // collections exist before they are overwritten below.
            CanReschedule = pItem.CanReschedule;
            CanCancel = pItem.CanCancel;
            CanApprove = pItem.CanApprove;
            ExternalBookableOnly = pItem.ExternalBookableOnly;
            CreatedOn = pItem.CreatedOn;

            AppointmentId = pItem.AppointmentId;
            Status = pItem.Status.StatusId;
            ServiceId = pItem.ServiceId;
            ServiceName = pItem.ServiceName;
            AppointmentDate = pItem.AppointmentDate;
            TimeFrom = pItem.StartTime;
            TimeTo = pItem.EndTime;
            Equipment = pItem.Equipment;
            ClientId = pItem.CustomerId;
            // Client and Staff carry only the id and names. Every other field on them keeps its
            // default.
            Client = new BIUser { UserId = pItem.CustomerId, FirstName = pItem.CustomerFirstName, LastName = pItem.CustomerLastName };
            Staff = new BIEmployee { EmployeeId = pItem.EmployeeId, FirstName = pItem.EmployeeFirstName, LastName = pItem.EmployeeLastName };
            StoreLocation = pItem.Location;
            IsMobile = pItem.IsMobile;
            IsReviewed = pItem.IsReviewed;
            IsLate = pItem.IsLate;
            IsNoShow = pItem.IsNoShow;
            IsDelinquent = pItem.IsDelinquent;

            IsClassAppointment = pItem.IsClassAppointment;
            IsServiceAppointment = pItem.IsServiceAppointment;
            IsConfirmationRequired = pItem.IsConfirmationRequiredForService;
            IsFullPaymentRequired = pItem.IsFullPaymentRequired;
            IsDepositRequired = pItem.DepositRequired;
            DepositAmt = pItem.DepositAmount;
            DepositPaid = pItem.DepositPaid;

            if (pItem.MobileAddress != null)
            {
                MobileAddress = new APPAddress(pItem.MobileAddress);
            }
            CancellationOptions = pItem.CancellationOptions;

            // The full-payment transaction takes priority over the deposit transaction. If neither
            // exists, PaymentMethodHash stays null.
            if (pItem.PaymentTransaction != null)
                PaymentMethodHash = pItem.PaymentTransaction.PaidWith;
            else if (pItem.DepositTransaction != null)
                PaymentMethodHash = pItem.DepositTransaction.PaidWith;

            IsPaymentComplete = pItem.Paid;
            SpecialAdminInstructions = pItem.SpecialAdminInstructions;

            PaymentTransaction = pItem.PaymentTransaction;

            AppliedDiscount = pItem.AppliedDiscount;
            // CouponId mirrors the applied discount so the booking and quote requests send it as
            // DiscountId or CouponId.
            if (pItem.AppliedDiscount != null)
                CouponId = pItem.AppliedDiscount.DiscountId;

            // This replaces the empty PricingDetails created by this(). The only coupon offered is
            // the one already applied.
            PricingDetails = new APPPricingDetails
            {
                Paid = pItem.PaidAmount,
                IsPaymentComplete = pItem.Paid,
                PaymentSource = pItem.PaymentTransaction?.PaymentSource,
                Price = pItem.Price,
                Deposit = pItem.DepositAmount,
                AvailableCoupons = AppliedDiscount == null ? new List<BIServiceDiscount>() : new List<BIServiceDiscount> { AppliedDiscount },
                AppliedDiscount = AppliedDiscount,
                Discount = AppliedDiscount != null ? AppliedDiscount.DiscountedPriceNoTax : 0,
                PreviousSettings = pItem.PreviousSettings,
                HidePrice = pItem.PriceHidden,
                IsFullPaymentRequired = pItem.IsFullPaymentRequired
            };
            LatestChatLog = pItem.ChatHistory;
            Notes = pItem.Notes;

            // Only the first aftercare form is shown, and only when at least one exists.
            if (pItem.AfterCare != null && pItem.AfterCare.Count > 0)
            {
                AftercareMessage = pItem.AfterCare[0].FormContent;
                AftercareTitle = pItem.AfterCare[0].FormName;
            }
            SpecialRequestMessage = pItem.SpecialRequest;
            SpecialAdminInstructions = pItem.SpecialAdminInstructions;
            // Photos arrive as base64 strings. Convert.FromBase64String throws FormatException on
            // text that is not valid base64, which aborts construction.
            SpecialRequestPhotos = new List<byte[]>();
            if (pItem.Photos != null)
            {
                foreach (var p in pItem.Photos)
                {
                    SpecialRequestPhotos.Add(Convert.FromBase64String(p));
                }
            }
            PreviousSettings = pItem.PreviousSettings;
            UnreadChatCount = pItem.UnreadChatCount;
            FormDataId = pItem.FormDataId;
            SelectedAddOns = new List<BIAddOn>();
            // The list on the previous line is replaced, so SelectedAddOns is the same list object
            // as pItem.PurchasedAddOns. Appending delinquent add-ons therefore also changes that
            // list. If PurchasedAddOns is null, the delinquent add-ons are not added.
            SelectedAddOns = pItem.PurchasedAddOns;

            if (pItem.DelinquentAddOns != null && SelectedAddOns != null)
                SelectedAddOns.AddRange(pItem.DelinquentAddOns);

            AvailableAddOns = pItem.AvailableAddOns;
            if (pItem.Customer != null)
                NumberOfPaymentMethods = pItem.Customer.NumberOfPaymentMethods;
            // The review fields are filled only when the appointment is reviewed and the review is
            // present. Otherwise they keep 0 or null.
            if (pItem.IsReviewed && pItem.Review != null)
            {
                ReviewId = pItem.Review.ReviewId;
                ReviewRating = pItem.Review.Rating;
                ReviewComments = pItem.Review.Comments;
            }
            CompanyTaxPercent = pItem.CompanyTaxPercent;
            CartExtPmt = pItem.CartExtPmt;
            CartExtTip = pItem.CartExtTip;
            CartId = pItem.CartId;
            SubStatusDates = new APPApptSubStatusDates(pItem);

            ClassScheduleMasterId = pItem.ClassScheduleMasterId;
            Forms = pItem.Forms.Select(r => new APPFormExt(r)).ToList();
            Qty = pItem.Qty;
        }
        /// <summary>
        /// Object constructor
        /// </summary>
        /// <param name="pItem">service</param>
        public APPAppointmentItem(BIService pItem) : this()
        {
            // Keeping the BIService reference switches IsPaymentRequiredOverride to the
            // service-based rules.
            Service = pItem;
            ServiceId = pItem.ServiceId;
            ServiceName = pItem.ServiceName;
            ShortDescription = pItem.ShortDesc;
            Description = pItem.LongDesc;
            IsFullPaymentRequired = pItem.IsFullPaymentRequired;
            IsDepositRequired = pItem.IsDepositRequired;
            IsPaymentRequired = pItem.IsPaymentRequired;
            IsCreditCardRequired = pItem.IsCreditCardRequired;
            DepositAmt = pItem.DepositValue;
            IsConfirmationRequired = pItem.IsConfirmationRequried;
            CancellationOptions = pItem.CancellationOptions;

            PricingDetails = new APPPricingDetails
            {
                Price = pItem.Price,
                Deposit = pItem.DepositValue,
                AvailableCoupons = pItem.DiscountCodes != null ? pItem.DiscountCodes : new List<BIServiceDiscount>(),
                HidePrice = pItem.HidePrice,
                IsFullPaymentRequired = pItem.IsFullPaymentRequired
            };
        }

        /// <summary>
        /// Object constructor
        /// </summary>
        /// <param name="pItem">Class object</param>
        /// <param name="pScheduleItem">the schedule of the class</param>
        public APPAppointmentItem(BIClass pItem, APPClassSchedule pScheduleItem)
        {
            // A class booking stores ClassId in ServiceId. Service stays null, so
            // IsPaymentRequiredOverride returns IsPaymentRequired.
            ServiceId = pItem.ClassId;
            WaitListId = pScheduleItem.WaitingListId;
            ServiceName = pItem.ClassName;
            Staff = new BIEmployee
            {
                EmployeeId = pScheduleItem.StaffId,
                FirstName = pScheduleItem.StaffName,
                Photo = pItem.StaffPhoto
            };
            StaffPhoto = pItem.StaffPhoto;
            AppointmentDate = pScheduleItem.Date;
            TimeFrom = pScheduleItem.StartTime;
            TimeTo = pScheduleItem.EndTime;
            // LengthMin is kept as text, for example 45 becomes "45".
            LengthMin = pScheduleItem.LengthMin.ToString();
            StoreLocation = new BICompanyLocation
            {
                LocationId = pScheduleItem.LocationId,
                LocationName = pScheduleItem.LocationName
            };
            ShortDescription = pItem.ShortDesc;
            Description = pItem.LongDesc;
            IsFullPaymentRequired = pItem.IsFullPaymentRequired;
            IsDepositRequired = pItem.IsDepositRequired;
            IsPaymentRequired = pItem.IsPaymentRequired;
            IsCreditCardRequired = pItem.IsCreditCardRequired;
            DepositAmt = pItem.Deposit;
            CancellationOptions = pItem.CancellationOptions;

            PricingDetails = new APPPricingDetails
            {
                Price = pItem.Price,
                Deposit = pItem.Deposit,
                AvailableCoupons = pItem.DiscountCodes != null ? pItem.DiscountCodes : new List<BIServiceDiscount>(),
                HidePrice = pItem.HidePrice,
                IsFullPaymentRequired = pItem.IsFullPaymentRequired
            };
            ClassScheduleMasterId = pScheduleItem.ClassScheduleMasterId;
        }

        /// <summary>
        /// Copies the server's quoted figures into PricingDetails, overwriting any earlier values.
        /// PricingDetails must be non-null, which the constructors that set it ensure.
        /// </summary>
        public void ApplyQuoteItem(BIQuoteItem pItem)
        {
            QuoteItemId = pItem.ItemId;
            PricingDetails.Price = pItem.ServicePrice; 
            PricingDetails.AddedMobilePrice = pItem.DistanceAmount;
            PricingDetails.Discount = pItem.DiscountAmount;
            PricingDetails.Deposit = pItem.DepositValue;
            PricingDetails.TaxesApplied = pItem.TaxAmount;
            PricingDetails.Balance = pItem.Balance;
            PricingDetails.Total = pItem.FinalPrice;
            PricingDetails.SubTotal = pItem.SubTotal;
            PricingDetails.Tip = pItem.Gratuity;
            PricingDetails.AddOnPrice = pItem.AddOnPrice;
            // A quote without a package gives a RedeemedPackageId of 0.
            PricingDetails.RedeemedPackageId = pItem.PackageId.GetValueOrDefault();
            PackagesAvailableIn = pItem.PackagesAvailableIn;
            if (PackagesAvailableIn != null && PackagesAvailableIn.Count > 0)
            {
                // Only the first auto-redeem package is used. If none is marked auto-redeem,
                // RedeemablePackage keeps its previous value.
                var autoRedeemPackage = PackagesAvailableIn.FirstOrDefault(x => x.AutoRedeem);
                if (autoRedeemPackage != null)
                {
                    RedeemablePackage = new APPUserPackages(autoRedeemPackage);
                }
            }
            PackageId = pItem.PackageId;
            PackagePurchaseId = pItem.PackagePurchaseId;
            // The times move only when the quote carries an end time. The start is then taken from
            // the time of day in RequestedDate.
            if (pItem.EndTime.HasValue)
            {
                TimeFrom = pItem.RequestedDate.TimeOfDay;
                TimeTo = pItem.EndTime.Value;
            }
            PricingDetails.AdditionalCharges = pItem.AdditionalCharges;
        }

        /// <summary>
        /// Builds the booking request. A missing location or staff member is sent as id 0, and a
        /// missing address is sent as null.
        /// </summary>
        public BookAppointmentRequest CreateBookingRequest(long pQuoteHeaderId = 0)
        {
            var request = new BookAppointmentRequest();
            request.CustomerId = ClientId;
            request.AppointmentId = AppointmentId;
            request.QuoteHeaderId = pQuoteHeaderId;
            request.QuoteItemId = QuoteItemId;
            request.LocationId = StoreLocation != null ? StoreLocation.LocationId : 0;
            request.UserId = ClientId;
            request.ServiceId = ServiceId;
            request.EmployeeId = Staff != null ? Staff.EmployeeId : 0;
            // Only the date part is sent, because the time goes separately in StartTime and
            // EndTime.
            request.AppointmentDate = AppointmentDate.Date;
            request.StartTime = TimeFrom;
            request.EndTime = TimeTo;
            request.MobileService = IsMobile;
            request.MobileAddress = MobileAddress != null ? MobileAddress.ToBIAddress() : null;
            request.SpecialRequest = SpecialRequestMessage;
            request.DiscountId = CouponId;
            request.PackageId = PackageId;
            request.PackagePurchaseId = PackagePurchaseId;
            request.SelectedSpecificEmployee = SelectedSpecificEmployee;

            if (SelectedAddOns != null) request.AddOns = SelectedAddOns;
            // ClosestLocation is set only once a mobile distance has been worked out, for example
            // by GetMobileDistanceByStaff.
            if (MobileLocationDistance != null) request.ClosestLocation = MobileLocationDistance.FromLocationId;
            if (PricingDetails != null) request.Price = PricingDetails.Price;
            request.ClassScheduleMasterId = ClassScheduleMasterId;

            return request;
        }

        /// <summary>
        /// Reschedule request. QuoteId keeps its default when no quote is given. AppointmentDate is
        /// passed without stripping its time part.
        /// </summary>
        public UpdateAppointmentStatusRequest CreateRescheduleRequest(BIQuote pQuote)
        {
            var request = new UpdateAppointmentStatusRequest();
            request.AppointmentId = AppointmentId;
            if (pQuote != null)
                request.QuoteId = pQuote.QuoteId;

            request.AppointmentDate = AppointmentDate;
            request.StartTime = TimeFrom;
            request.EndTime = TimeTo;
            return request;
        }


        /// <summary>
        /// Builds the price-quote request. googleApiKey is not used in this method. Package,
        /// purchase and coupon ids of 0 are sent as null, so 0 never reaches the server as a real
        /// id.
        /// </summary>
        public async Task<QuoteRequest> CreateQuoteRequest(string googleApiKey, long pQuoteHdrId = 0, string pQuoteGuid = "", long? pClientId = null)
        {
            DateTime requestedStartDateTime = FullAppointmentStartDateTime;

            var reqObj = new QuoteRequest
            {
                QuoteId = pQuoteHdrId,
                QuoteGuid = pQuoteGuid,
                ItemId = QuoteItemId,
                ServiceId = ServiceId,
                IsMobile = IsMobile,
                DistanceInKms = MobileLocationDistance != null ? (long)MobileLocationDistance.DistanceKM : 0,
                LocationId = StoreLocation != null ? StoreLocation.LocationId : 0,
                EmployeeId = Staff != null ? Staff.EmployeeId : 0,
                PackageId = PackageId == 0 ? null : PackageId,
                PackagePurchaseId = PackagePurchaseId == 0 ? null : PackagePurchaseId,
                CouponId = CouponId == 0 ? null : CouponId,
                RequestedDate = requestedStartDateTime,
                RequestedTime = TimeFrom,
                PaddingInMinutes = MobileLocationDistance != null ? (long)MobileLocationDistance.DurationMin : 0,
                AddOns = SelectedAddOns != null ? SelectedAddOns : new List<BIAddOn>()
            };

            if (pClientId != null) reqObj.CustomerId = pClientId;
            if (MobileLocationDistance != null) reqObj.ClosestLocationId = MobileLocationDistance.FromLocationId;
            // Qty is sent only when it is positive. Null, 0 and negative values leave the request
            // default.
            if (Qty != null && Qty.GetValueOrDefault(0) > 0) reqObj.Qty = Qty;

            return reqObj;
        }

        /// <summary>
        /// True when at least one package can be redeemed for this service. Null and empty both
        /// count as none.
        /// </summary>
        public bool IsPackagedServiceRedeemable()
        {
            if (PackagesAvailableIn == null)
            {
                return false;
            }

            if (PackagesAvailableIn.Count == 0)
            {
                return false;
            }

            return true;
        }
    }
}
