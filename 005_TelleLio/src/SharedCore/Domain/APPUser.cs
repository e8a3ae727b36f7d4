/*
 * Builds the local user row from several server replies: a full BIUser, a login BIUserReturn, a
 * sign-in SvcReturn or a BIEmployee. Full profile data goes through FillData. Each reply's rights,
 * loyalty data and token go through FillMetaData, which constructors call after FillData so the
 * reply's values win. The token is only overwritten by a value that is present, so a later reply
 * without one keeps the stored token. Children such as the address, allergies, notes, locations,
 * favourites, home location and most-booked service are loaded only by a cascade read, through
 * their foreign keys or join tables.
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
    /// Local row of a user (the signed-in user, a client or a staff member), keyed by UserId, with its
    /// address, allergies, notes, locations and favourite services as children.
    /// </summary>
    public class APPUser
    {
        [PrimaryKey, Indexed]
        public long UserId { get; set; }
        public long CompanyId { get; set; }
        public long RoleId { get; set; }
        public string Position { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string AuthToken { get; set; }
        public byte[] Photo { get; set; }
        public bool HasProfilePhoto { get; set; }
        public string LoyaltyLevel { get; set; }
        public long LoyaltyPoints { get; set; }
        /// <summary>The colour (#rrggbb) of the user's loyalty tier, for the home loyalty bar.</summary>
        public string LoyaltyColor { get; set; }
        /// <summary>
        /// Computed and not stored; it is true whenever LoyaltyLevel has any text.
        /// </summary>
        [Ignore]
        public bool HasLoyalty => !string.IsNullOrEmpty(LoyaltyLevel);
        public string TierId { get; set; }
        public string ReferralCode { get; set; }
        public bool CanChat { get; set; }
        public bool CanPush { get; set; }
        public bool Deactivated { get; set; }
        public DateTime? Birthday { get; set; }
        public string Gender { get; set; }
        public long Permissions { get; set; }
        public bool IsZero { get; set; }
        public decimal TotalSpent { get; set; }
        public decimal AverageSpend { get; set; }
        public long LateCount { get; set; }
        public long NoShowCount { get; set; }
        public long ReferralCount { get; set; }
        public long NumberOfForms { get; set; }
        public long IncompleteFormsCount { get; set; }
        public DateTime LastUpdate { get; set; }

        [ForeignKey(typeof(APPAddress))]
        public long AddressId { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public APPAddress Address { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPUserAllergy> Allergies { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPUserNote> Notes { get; set; }

        [ManyToMany(typeof(EmployeeLocations), CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPCompanyLocation> EmployedLocations { get; set; }

        /// <summary>
        /// Links to one APPCompanyLocation row, which many users may share.
        /// </summary>
        [ForeignKey(typeof(APPCompanyLocation))]
        public long HomeLocationId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public APPCompanyLocation HomeLocation { get; set; }

        [ManyToMany(typeof(ServiceUserFavorites), CascadeOperations = CascadeOperation.CascadeRead)]
        public List<APPService> FavoriteServices { get; set; }

        [ForeignKey(typeof(APPService))]
        public long MostBookedServiceId { get; set; }
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public APPService MostBookedService { get; set; }

        /// <summary>
        /// Lists start empty so callers can iterate them before any cascade read.
        /// </summary>
        public APPUser()
        {
            this.Allergies = new List<APPUserAllergy>();
            this.Notes = new List<APPUserNote>();
            this.EmployedLocations = new List<APPCompanyLocation>();
            this.FavoriteServices = new List<APPService>();
        }

        public APPUser(BIUser pUser) : this()
        {
            FillData(pUser, null);
        }

        /// <summary>
        /// UserId is set after FillData so the given id replaces pUser.UserId.
        /// </summary>
        public APPUser(BIUser pUser, string pToken, long pUserId) : this()
        {
            FillData(pUser, pToken);
            this.UserId = pUserId;
        }

        /// <summary>
        /// The login reply: its first user, with the reply's token and meta data.
        /// </summary>
        public APPUser(BIUserReturn pRet) : this()
        {
            // When the reply has no users, only the meta data is taken and UserId stays 0.
            if (pRet.Users != null && pRet.Users.Count > 0)
            {
                FillData(pRet.Users.First(), pRet.Token);
            }
            FillMetaData(pRet);
        }

        /// <summary>
        /// The sign-in reply: the user it names, with its token and meta data.
        /// </summary>
        public APPUser(SvcReturn pRet) : this()
        {
            this.UserId = pRet.UserId;
            this.FirstName = pRet.FirstName;
            this.LastName = pRet.LastName;
            FillMetaData(pRet);
        }

        /// <summary>
        /// EmployeeId becomes UserId, so staff are stored in the same table and keyed the same way
        /// as other users.
        /// </summary>
        public APPUser(BIEmployee pEmployee) : this()
        {
            this.UserId = pEmployee.EmployeeId;
            this.FirstName = pEmployee.FirstName;
            this.LastName = pEmployee.LastName;
            this.Position = pEmployee.Position;
            this.Photo = pEmployee.Photo;
            this.HasProfilePhoto = pEmployee.HasProfilePhoto;
            this.LastUpdate = pEmployee.LastUpdate;
        }

        public void FillData(BIUser pUser, string pToken)
        {
            this.UserId = pUser.UserId;
            this.CompanyId = pUser.CompanyId;
            this.RoleId = pUser.RoleId;
            this.UserName = pUser.UserName;
            this.FirstName = pUser.FirstName;
            this.LastName = pUser.LastName;
            this.EmailAddress = pUser.Email;
            this.CountryCode = pUser.CountryCode;
            this.PhoneNumber = pUser.PhoneNumber;
            this.LoyaltyLevel = pUser.LoyaltyLevel;
            this.LoyaltyPoints = pUser.LoyaltyPoints;
            this.ReferralCode = pUser.ReferralCode;
            this.HasProfilePhoto = pUser.HasProfilePhoto;
            this.Deactivated = pUser.Deactivated;
            this.Birthday = pUser.Birthday;
            this.Gender = pUser.Gender;
            // Stored as its long value so it fits the integer column.
            this.Permissions = (long)pUser.Permissions;
            this.LastUpdate = pUser.LastUpdate;
            this.TotalSpent = pUser.TotalSpent;
            this.AverageSpend = pUser.AverageSpend;
            this.LateCount = pUser.NumTimesLate;
            this.NoShowCount = pUser.NumTimesNoShow;
            // A null referral list counts as 0 referrals.
            this.ReferralCount = pUser.Referrals != null ? pUser.Referrals.Count : 0;
            this.NumberOfForms = pUser.NumberOfForms;
            // Counts forms not yet completed: 5 forms with 3 completed give 2.
            this.IncompleteFormsCount = pUser.NumberOfForms - pUser.NumberOfCompletedForms;
            // Base64 photo text is decoded to bytes. Null or empty text keeps the current Photo.
            // Text that is not valid Base64 makes Convert throw a FormatException.
            if (!string.IsNullOrEmpty(pUser.Photo))
            {
                this.Photo = Convert.FromBase64String(pUser.Photo);
            }
            // A null token keeps the existing AuthToken, so refilling a stored user from data
            // without a token does not clear it.
            if (pToken != null)
            {
                this.AuthToken = pToken;
            }
            // Without a server address, Address and AddressId keep their current values.
            if (pUser.Address != null)
            {
                this.Address = new APPAddress(pUser.Address);
                this.AddressId = this.Address.AddressId;
            }
        }

        public string GetFullName()
        {
            // A null name part joins as empty text, so "Ann" with no last name gives "Ann ".
            return FirstName + " " + LastName;
        }

        /// <summary>
        /// Takes what every service reply says about the signed-in user (role, position, loyalty, chat
        /// and push rights, a new token).
        /// </summary>
        public void FillMetaData<T>(GenericSvcReturn<T> pRet)
        {
            // These fields are always overwritten, even with empty values from the reply; only the
            // token is guarded.
            this.RoleId = pRet.RoleId;
            this.Position = pRet.Position;
            this.LoyaltyLevel = pRet.LoyaltyLevel;
            this.LoyaltyPoints = pRet.LoyaltyPoints;
            this.ReferralCode = pRet.ReferralCode;
            this.CanChat = pRet.CanChat;
            this.CanPush = pRet.CanPush;
            this.IsZero = pRet.IsZero;
            if (!string.IsNullOrEmpty(pRet.Token))
            {
                this.AuthToken = pRet.Token;
            }
        }
    }
}
