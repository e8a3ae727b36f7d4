using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetLookupsRequest" />
    /// </summary>
    public class GetLookupsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetLookupsRequest"/> class.
        /// </summary>
        public GetLookupsRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Type may be null or empty; it is signed as it stands.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Does not check that Type is set.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
