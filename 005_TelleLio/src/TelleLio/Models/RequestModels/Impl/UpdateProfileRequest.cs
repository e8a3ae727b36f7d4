using TelleLio.Models.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="UpdateProfileRequest" />
    /// </summary>
    public class UpdateProfileRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateProfileRequest"/> class.
        /// </summary>
        public UpdateProfileRequest() : base()
        {
            // Only Preferences starts empty; Allergies stays null until assigned.
            Preferences = new List<BIUserPreference>();
        }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the CountryCode
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// Gets or sets the Phone
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the FirstName
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the LastName
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the BirthDate
        /// </summary>
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// Gets or sets the Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the Address1
        /// </summary>
        public string Address1 { get; set; }

        /// <summary>
        /// Gets or sets the Address2
        /// </summary>
        public string Address2 { get; set; }

        /// <summary>
        /// Gets or sets the Address3
        /// </summary>
        public string Address3 { get; set; }

        /// <summary>
        /// Gets or sets the City
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the State
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the Country
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the Zip
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// Gets or sets the TimeZone
        /// </summary>
        public string TimeZone { get; set; }

        /// <summary>
        /// Gets or sets the Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the AccountType
        /// </summary>
        public long AccountType { get; set; }

        /// <summary>
        /// Gets or sets the ReferralCode
        /// </summary>
        public string ReferralCode { get; set; }

        /// <summary>
        /// Gets or sets the Photo
        /// </summary>
        public string Photo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Accessibility
        /// </summary>
        public bool Accessibility { get; set; }

        /// <summary>
        /// Gets or sets the Gender
        /// </summary>
        public string Gender { get; set; }

        /// <summary>
        /// Gets or sets the GenderText
        /// </summary>
        public string GenderText { get; set; }

        /// <summary>
        /// Gets or sets the Preferences
        /// </summary>
        public List<BIUserPreference> Preferences { get; set; }

        /// <summary>
        /// Gets or sets the Allergies
        /// </summary>
        public List<BIAllergy> Allergies { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, including whatever Allergies holds at this
            // point.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // No name, email or phone checks are made here.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
