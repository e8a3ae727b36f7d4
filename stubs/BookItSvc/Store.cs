// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls: the in-memory store,
// loaded from seed.json. Entities are the apps' own models; seed dates are days from today plus a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TelleLio.Models.Models;

namespace BookItSvc
{
    /// <summary>
    /// Builds an in-memory store from a seed JSON file and provides the lookups and derived fields
    /// the handlers use. Load places each seed date DayOffset days from today at the given Time,
    /// then derives fields in dependency order: accounts, services and customer forms come before
    /// appointments, because Fill reads them, and consultations come last because they append
    /// history entries. The lookups return null when no id matches, but Load and Fill dereference
    /// them, so every id in the seed must resolve. Json.Reader reads ISO-duration TimeSpans through
    /// the read-only IsoTimeSpanReader, and Json.Clone makes a deep copy with a
    /// serialize-and-deserialize round trip.
    /// </summary>
    public static class Json
    {
        /// <summary>Requests: Microsoft dates, TimeSpans as ISO durations (as the client's IsoTimeSpanConverter writes them).</summary>
        public static readonly JsonSerializer Reader = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
            Converters = { new IsoTimeSpanReader() }
        });

        /// <summary>Replies: the client parses them with default settings, which read Microsoft dates and "hh:mm:ss" TimeSpans.</summary>
        public static readonly JsonSerializerSettings Reply = new JsonSerializerSettings
        {
            DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
        };

        public static T Clone<T>(T pValue) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(pValue, Reply));
    }

    public class IsoTimeSpanReader : JsonConverter
    {
        public override bool CanWrite => false;
        public override bool CanConvert(Type objectType) => objectType == typeof(TimeSpan) || objectType == typeof(TimeSpan?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return objectType == typeof(TimeSpan?) ? null : TimeSpan.Zero;
            var s = reader.Value.ToString();
            return s.TrimStart('-').StartsWith("P") ? XmlConvert.ToTimeSpan(s) : TimeSpan.Parse(s);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }

    /// <summary>A user (staff or client) with what the server keeps beside the BIUser it sends.</summary>
    public class Account
    {
        [JsonIgnore] public BIUser User;
        public string Password;
        public bool Activated;
        public long ActivationCode;
        public string Position;
        public bool CanChat;
        public bool CanPush;
        public List<long> LocationIds = new List<long>();
        [JsonIgnore] public string Token;
        [JsonIgnore] public string Device;
        [JsonIgnore] public long RecoveryCode;
        /// <summary>Accounts at other businesses linked to this one (LinkAccounts): their passwords sign in here too.</summary>
        [JsonIgnore] public List<Account> Links = new List<Account>();
        public bool IsStaff => User.RoleId != TelleLio.Models.Enums.Roles.CustomerUser;
        public string Name => User.FirstName + " " + User.LastName;
    }

    public class HistoryEntry
    {
        public long CustomerId;
        public BIActivityHistory Item;
    }

    public class CustomerForm
    {
        public long CustomerId;
        public long AppointmentId;
        public BIFormExt Form;
    }

    /// <summary>A form of the app's own given to a client: its questions and, per data set, the answers.</summary>
    public class ClientForm
    {
        public long CustomerId;
        public BIForm Form;
    }

    public class FormImage
    {
        public long AnswerId;
        public BIFormAnswerImage Image;
    }

    public class Vehicle
    {
        public long CustomerId;
        public VehicleStatusReturn Status;
    }

    public class StoredPhoto
    {
        public long AppointmentId;
        public long ConsultationId;
        /// <summary>Base64 of the image.</summary>
        public string Photo;
    }

    public class Feedback
    {
        public long UserId;
        public DateTime Date;
        public string Text;
    }

    public class Store
    {
        public long CompanyId;
        public string CurrencySymbol;
        public decimal TaxPercent;
        public string StoreLink;
        public long ReferralPoints;
        public string MinAppVersion;
        public JObject Seed;
        public JObject Company;
        public BITheme Theme;
        public List<BICompanyLocation> Locations;
        public List<Account> Accounts;
        public List<BIService> Services;
        public List<BIAppointment> Appointments;
        public List<BIClass> Classes;
        public List<BIServiceConsultation> Consultations;
        public List<BIFormExt> Forms;
        public List<CustomerForm> CustomerForms;
        public List<BIPackage> Packages;
        public List<BILoyaltyTier> LoyaltyTiers;
        public List<HistoryEntry> History = new List<HistoryEntry>();
        public TimeSpan OpenTime;
        public TimeSpan CloseTime;
        public List<BIServiceCategory> Categories;
        public List<BIPackage> PackagesForSale;
        public List<BIPost> Posts;
        public List<BIQuote> Quotes = new List<BIQuote>();
        public List<Feedback> Feedback = new List<Feedback>();
        public List<ClientForm> ClientForms;
        public List<FormImage> FormImages = new List<FormImage>();
        public List<Vehicle> Vehicles;
        /// <summary>The forms (of Forms) a client fills in when booking a service, by service id; each at FormUrl (formId, customerId).</summary>
        public Dictionary<long, List<long>> ServiceForms;
        public string FormUrl;
        public List<BICountry> Countries;
        public long NewAccountActivationCode;
        public long RecoveryCode;
        public List<JObject> OtherCompanies;
        public List<Account> OtherAccounts;
        public List<StoredPhoto> Photos;

        public static Store Load(string pPath, string pMinAppVersion)
        {
            var seed = JObject.Parse(File.ReadAllText(pPath));
            var today = DateTime.Today;
            DateTime When(JObject o) => today.AddDays((int?)o["DayOffset"] ?? 0) + TimeSpan.Parse((string)o["Time"] ?? "00:00");
            List<JObject> Items(string key) => (seed[key] as JArray ?? new JArray()).Cast<JObject>().ToList();

            var s = new Store
            {
                CompanyId = (long)seed["CompanyId"],
                CurrencySymbol = (string)seed["CurrencySymbol"],
                TaxPercent = (decimal?)seed["TaxPercent"] ?? 0,
                StoreLink = (string)seed["StoreLink"],
                ReferralPoints = (long?)seed["ReferralPoints"] ?? 0,
                MinAppVersion = pMinAppVersion,
                Seed = seed,
                Company = (JObject)seed["Company"],
                Theme = seed["Theme"].ToObject<BITheme>(),
                Locations = Items("Locations").Select(o => o.ToObject<BICompanyLocation>()).ToList(),
                Services = Items("Services").Select(o => o.ToObject<BIService>()).ToList(),
                Forms = Items("Forms").Select(o => o.ToObject<BIFormExt>()).ToList(),
                Packages = Items("Packages").Select(o => { var p = o.ToObject<BIPackage>(); p.PurchaseExpirationDate = today.AddDays((int)o["ExpireDayOffset"]);
                    p.LastRedeemedOn = o["LastRedeemedDayOffset"] == null ? null : today.AddDays((int)o["LastRedeemedDayOffset"]); return p; }).ToList(),
                LoyaltyTiers = Items("LoyaltyTiers").Select(o => o.ToObject<BILoyaltyTier>()).ToList(),
                OpenTime = TimeSpan.Parse((string)seed["OpenTime"]),
                CloseTime = TimeSpan.Parse((string)seed["CloseTime"]),
                Categories = Items("ServiceCategories").Select(o => o.ToObject<BIServiceCategory>()).ToList(),
                PackagesForSale = Items("PackagesForSale").Select(o => o.ToObject<BIPackage>()).ToList(),
                Countries = Items("Countries").Select(o => o.ToObject<BICountry>()).ToList(),
                NewAccountActivationCode = (long?)seed["NewAccountActivationCode"] ?? 0,
                RecoveryCode = (long?)seed["RecoveryCode"] ?? 0,
                OtherCompanies = Items("OtherCompanies"),
                Photos = Items("Photos").Select(o => o.ToObject<StoredPhoto>()).ToList(),
            };

            s.Posts = Items("Posts").Select(o =>
            {
                var p = o.ToObject<BIPost>();
                p.CompanyId = s.CompanyId;
                p.CreatedOn = When(o);
                p.PublishedOn = p.CreatedOn;
                p.ActivateOn = p.CreatedOn;
                if (o["ExpireDayOffset"] != null)
                    p.ExpireOn = today.AddDays((int)o["ExpireDayOffset"]);
                p.CreatedBy = (string)s.Company["CompanyName"];
                p.Resources = new List<BIResource>();
                return p;
            }).ToList();

            s.Accounts = Items("Users").Select(o =>
            {
                var acc = o.ToObject<Account>();
                acc.User = o.ToObject<BIUser>();
                acc.User.CompanyId = s.CompanyId;
                acc.User.Active = acc.Activated;
                acc.User.LastUpdate = today;
                if (acc.IsStaff)
                    acc.User.EmployeeLocations = s.Locations.Where(l => acc.LocationIds.Contains(l.LocationId)).ToList();
                return acc;
            }).ToList();

            s.OtherAccounts = s.OtherCompanies.SelectMany(c => ((JArray)c["Users"]).Cast<JObject>().Select(o =>
            {
                var acc = o.ToObject<Account>();
                acc.User = o.ToObject<BIUser>();
                acc.User.CompanyId = (long)c["Company"]["CompanyId"];
                acc.User.Active = acc.Activated;
                acc.User.LastUpdate = today;
                return acc;
            })).ToList();

            foreach (var svc in s.Services)
            {
                svc.CompanyId = s.CompanyId;
                svc.Locations = s.Locations.Where(l => svc.LocationIds.Contains(l.LocationId)).ToList();
                foreach (var addOn in svc.AddOns ?? new List<BIAddOn>())
                    addOn.Locations ??= svc.Locations;
                svc.InAppConsultationOption ??= new BIConsultationOption { Option = "N" };
                svc.ServiceCategoryName = s.Categories.FirstOrDefault(x => x.ServiceCategoryId == svc.ServiceCategoryId)?.ServiceCategoryName;
            }
            foreach (var p in s.Packages.Concat(s.PackagesForSale))
            {
                p.CompanyId = s.CompanyId;
                p.LocationName = s.Location(p.LocationId)?.LocationName;
            }
            foreach (var c in s.Categories)
                c.CompanyId = s.CompanyId;

            s.CustomerForms = Items("CustomerForms").Select(o =>
            {
                var f = o.ToObject<BIFormExt>();
                f.FormDescription = s.Forms.First(x => x.FormId == f.FormId).FormDescription;
                if (o["CompletedDayOffset"] != null)
                    f.CompletedOn = today.AddDays((int)o["CompletedDayOffset"]);
                f.CanViewForm = f.Status == TelleLio.Models.Enums.FormExtAnswerStatus.Submitted;
                return new CustomerForm { CustomerId = (long)o["CustomerId"], AppointmentId = (long?)o["AppointmentId"] ?? 0, Form = f };
            }).ToList();

            s.ServiceForms = Items("Services").ToDictionary(o => (long)o["ServiceId"], o => o["FormIds"]?.ToObject<List<long>>() ?? new List<long>());
            s.FormUrl = (string)seed["FormUrl"];
            s.ClientForms = Items("ClientForms").Select(o => new ClientForm { CustomerId = (long)o["CustomerId"], Form = o.ToObject<BIForm>() }).ToList();
            foreach (var acc in s.Accounts)
                acc.User.Forms = new BIFormHolder { Forms = s.ClientForms.Where(x => x.CustomerId == acc.User.UserId).Select(x => x.Form).ToList() };

            s.Vehicles = Items("Vehicles").Select(o =>
            {
                var v = new Vehicle { CustomerId = (long)o["CustomerId"], Status = o.ToObject<VehicleStatusReturn>() };
                v.Status.EstDeliveryDate = today.AddDays((int)o["DeliveryDayOffset"]).ToString("MMMM d, yyyy", System.Globalization.CultureInfo.InvariantCulture);
                return v;
            }).ToList();

            s.Appointments = Items("Appointments").Select(o =>
            {
                var a = o.ToObject<BIAppointment>();
                var start = When(o);
                a.CompanyId = s.CompanyId;
                a.AppointmentDate = start.Date;
                a.StartTime = start.TimeOfDay;
                a.CreatedOn = start.Date.AddDays(-7);
                var svc = s.Service(a.ServiceId);
                a.PurchasedAddOns = (o["AddOnIds"]?.ToObject<List<long>>() ?? new List<long>())
                    .Select(id => Json.Clone(svc.AddOns.First(x => x.AddOnId == id))).ToList();
                foreach (var addOn in a.PurchasedAddOns)
                {
                    addOn.AppointmentAddOnId = a.AppointmentId * 10 + addOn.AddOnId % 10;
                    addOn.IsPurchased = true;
                    addOn.QuantityPurchased = 1;
                }
                if (a.ArrivalReceived) a.ArrivalReceivedOn = start.AddMinutes(-10);
                if (a.CheckedIn) a.CheckedInOn = start.AddMinutes(-5);
                s.Fill(a);
                return a;
            }).ToList();

            s.Classes = Items("Classes").Select(o =>
            {
                var c = o.ToObject<BIClass>();
                c.CompanyId = s.CompanyId;
                var schedules = ((JArray)o["Schedules"]).Cast<JObject>().ToList();
                for (var i = 0; i < schedules.Count; i++)
                {
                    var sched = c.Schedules[i];
                    var staff = s.Account(sched.StaffId);
                    sched.StartTime = When(schedules[i]);
                    sched.LocationName = s.Location(sched.LocationId)?.LocationName;
                    sched.StaffName = staff?.Name;
                    var paid = schedules[i]["PaidIds"]?.ToObject<List<long>>() ?? new List<long>();
                    sched.Participants = schedules[i]["ParticipantIds"].ToObject<List<long>>().Select(id => s.Account(id)).Select(p => new BIClassParticipant
                    {
                        CustomerId = p.User.UserId,
                        FirstName = p.User.FirstName,
                        LastName = p.User.LastName,
                        IsPaid = paid.Contains(p.User.UserId),
                        Balance = paid.Contains(p.User.UserId) ? 0 : c.Price,
                    }).ToList();
                    sched.WaitingList = new List<BIClassParticipant>();
                    sched.NumberOfParticipants = sched.Participants.Count;
                    sched.IsFull = sched.NumberOfParticipants >= c.MaxParticipants;
                    sched.IsWaitlistAllowed = c.IsWaitlistAvailable;
                }
                c.StaffName = c.Schedules.Select(x => x.StaffName).FirstOrDefault();
                return c;
            }).ToList();

            s.Consultations = Items("Consultations").Select(o =>
            {
                var c = o.ToObject<BIServiceConsultation>();
                c.CompanyId = s.CompanyId;
                c.CreatedOn = When(o);
                c.Customer = s.Account((long)o["CustomerId"]).User;
                c.SelectedEmployee = s.Employee(s.Account((long)o["EmployeeId"]));
                c.Service = s.Service((long)o["ServiceId"]);
                c.Location = s.Location((long)o["LocationId"]);
                return c;
            }).ToList();

            s.History = Items("History").Select(o => new HistoryEntry
            {
                CustomerId = (long)o["CustomerId"],
                Item = new BIActivityHistory
                {
                    ActivityHistoryId = (long)o["ActivityHistoryId"],
                    ReferenceType = (string)o["ReferenceType"],
                    ReferenceId = (long)o["AppointmentId"],
                    Date = When(o),
                    Name = s.Account((long)o["CustomerId"]).Name,
                    Description = (string)o["Description"],
                },
            }).ToList();
            foreach (var c in s.Consultations)
                s.LogConsultation(c, TelleLio.Models.Enums.HistoryReferenceTypes.InAppConsultationSubmitted, "In-app consultation submitted for " + c.Service.ServiceName);

            return s;
        }

        public Account Account(long pUserId) => Accounts.FirstOrDefault(x => x.User.UserId == pUserId);
        public BIService Service(long pServiceId) => Services.FirstOrDefault(x => x.ServiceId == pServiceId);
        public BICompanyLocation Location(long pLocationId) => Locations.FirstOrDefault(x => x.LocationId == pLocationId);
        public BIAppointment Appointment(long pAppointmentId) => Appointments.FirstOrDefault(x => x.AppointmentId == pAppointmentId);

        public Account FindUser(long pCompanyId, string pUserName) =>
            (pCompanyId == CompanyId ? Accounts : OtherAccounts.Where(x => x.User.CompanyId == pCompanyId))
                .FirstOrDefault(x => string.Equals(x.User.UserName, pUserName, StringComparison.OrdinalIgnoreCase));

        public BIEmployee Employee(Account pAcc) => new BIEmployee
        {
            EmployeeId = pAcc.User.UserId,
            FirstName = pAcc.User.FirstName,
            LastName = pAcc.User.LastName,
            Position = pAcc.Position,
            LastUpdate = pAcc.User.LastUpdate,
            EmployeeLocations = pAcc.User.EmployeeLocations ?? new List<BICompanyLocation>(),
        };

        /// <summary>Sets the names, times, prices and flags an appointment carries from its service, client, staff and status.</summary>
        public void Fill(BIAppointment a)
        {
            var svc = Service(a.ServiceId);
            var customer = Account(a.CustomerId).User;
            var employee = Account(a.EmployeeId).User;
            a.ServiceName = svc.ServiceName;
            a.Colour = svc.Colour;
            a.IsServiceAppointment = true;
            a.IsConfirmationRequiredForService = svc.IsConfirmationRequried;
            a.CancellationOptions = svc.CancellationOptions ?? new BIServiceCancellationOptions();
            a.AvailableAddOns = svc.AddOns.Where(x => x.Active && !a.PurchasedAddOns.Any(p => p.AddOnId == x.AddOnId)).ToList();
            a.EndTime = a.StartTime + TimeSpan.FromMinutes(svc.LengthMins + a.PurchasedAddOns.Sum(x => x.TimeInMinutes * Math.Max(1, x.QuantityPurchased)));
            a.Location = Location(a.LocationId);
            a.LocationName = a.Location.LocationName;
            a.CustomerFirstName = customer.FirstName;
            a.CustomerLastName = customer.LastName;
            a.CustomerLastChangedOn = customer.LastUpdate;
            a.EmployeeFirstName = employee.FirstName;
            a.EmployeeLastName = employee.LastName;
            a.EmployeeLastChangedOn = employee.LastUpdate;
            a.Price = svc.Price + a.PurchasedAddOns.Sum(x => x.Price * Math.Max(1, x.QuantityPurchased));
            a.CompanyTaxPercent = TaxPercent;
            a.Balance = a.Paid ? 0 : Math.Round((a.Price - (a.AppliedDiscount?.DiscountAmount ?? 0)) * (1 + TaxPercent / 100), 2) - a.PaidAmount;
            a.Status = new BIAppointmentStatus { StatusId = a.StatusId ?? 0 };
            a.CanApprove = a.StatusId == TelleLio.Models.Enums.AppointmentStatus.Requested;
            a.CanCancel = a.StatusId == TelleLio.Models.Enums.AppointmentStatus.Requested || a.StatusId == TelleLio.Models.Enums.AppointmentStatus.Booked;
            a.CanReschedule = a.CanCancel;
            a.Forms = CustomerForms.Where(x => x.AppointmentId == a.AppointmentId).Select(x => x.Form).ToList();
        }

        /// <summary>Whether a client's package is past its expiry date.</summary>
        public bool Expired(BIPackage p) => p.PurchaseExpirationDate < DateTime.Today;

        /// <summary>Marks a client's package expired once its expiry date has passed.</summary>
        public void Fill(BIPackage p) => p.IsExpired = Expired(p);

        /// <summary>A consultation's entry (InAppConsultationSubmitted or InAppConsultationUpdated) in its client's history.</summary>
        public void LogConsultation(BIServiceConsultation pConsult, string pReferenceType, string pDescription)
        {
            History.Add(new HistoryEntry
            {
                CustomerId = pConsult.Customer.UserId,
                Item = new BIActivityHistory
                {
                    ActivityHistoryId = History.Count + 1,
                    ReferenceType = pReferenceType,
                    ReferenceId = pConsult.ServiceConsultationId,
                    Date = pConsult.CreatedOn,
                    Name = pConsult.Customer.FirstName + " " + pConsult.Customer.LastName,
                    Description = pDescription,
                },
            });
        }

        public void Log(Account pBy, string pReferenceType, BIAppointment pAppt, string pDescription)
        {
            History.Add(new HistoryEntry
            {
                CustomerId = pAppt.CustomerId,
                Item = new BIActivityHistory
                {
                    ActivityHistoryId = History.Count + 1,
                    ReferenceType = pReferenceType,
                    ReferenceId = pAppt.AppointmentId,
                    Date = DateTime.Now,
                    Name = pAppt.CustomerFirstName + " " + pAppt.CustomerLastName,
                    Description = pDescription + " by " + pBy.Name,
                },
            });
        }
    }
}
