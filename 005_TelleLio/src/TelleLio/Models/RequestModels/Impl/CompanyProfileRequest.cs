using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="CompanyProfileRequest" />
    /// </summary>
    public class CompanyProfileRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyProfileRequest"/> class.
        /// </summary>
        public CompanyProfileRequest() : base()
        {
        }

        /// <summary>
        /// Gets or sets the LastChange
        /// </summary>
        public DateTime? LastChange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IncludeLocations
        /// </summary>
        public bool IncludeLocations { get; set; }

        /// <summary>
        /// Gets or sets the EmployeeId
        /// </summary>
        public long EmployeeId { get; set; }


        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from LastChange, IncludeLocations and EmployeeId as they stand at call time.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Returns the base result unchanged.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
