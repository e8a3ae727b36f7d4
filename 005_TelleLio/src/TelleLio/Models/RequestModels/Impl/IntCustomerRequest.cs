/*
 * Carries a full customer record for an integration: account credentials, a target company,
 * contact and postal details, time zone, account type, referral and interface codes, an active
 * flag and customer notes. The constructor starts Notes empty and leaves everything else at its
 * default. It signs through GetDictionary and GenerateSigningString and adds no validation.
 */
using TelleLio.Models.Models;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class IntCustomerRequest : CoreRequestModel
    {
        public IntCustomerRequest() : base()
        {
            Notes = new List<BICustomerNote>();
        }

        public string AcctUserName { get; set; }
        public string AcctPassword { get; set; }
        public long NewCompanyId { get; set; }
        public string CountryCode { get; set; }
        public string Phone { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// BirthDate is nullable, so an unknown birth date can be sent as null.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public string Email { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string TimeZone { get; set; }
        public string Token { get; set; }
        public long AccountType { get; set; }
        public string ReferralCode { get; set; }
        public string InterfaceCode { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// The last update is split into a DateTime and a separate TimeSpan time of day, and
        /// neither uses DateTimeJsonConverter.
        /// </summary>
        public DateTime LastUpdate { get; set; }
        public TimeSpan LastUpdateTime { get; set; }
        public List<BICustomerNote> Notes { get; set; }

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
