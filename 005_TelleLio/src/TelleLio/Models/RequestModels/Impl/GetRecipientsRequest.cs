using TelleLio.Models.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetRecipientsRequest" />
    /// </summary>
    public class GetRecipientsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetRecipientsRequest"/> class.
        /// </summary>
        public GetRecipientsRequest() : base()
        {
            // Both type lists start empty, so callers can add entries without a null check.
            ServiceTypes = new List<string>();
            InactivityTypes = new List<string>();
        }

        /// <summary>
        /// Gets or sets the ServiceTypes
        /// </summary>
        public List<string> ServiceTypes { get; set; }

        /// <summary>
        /// Gets or sets the InactivityTypes
        /// </summary>
        public List<string> InactivityTypes { get; set; }


        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current contents of both lists.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // An empty list is not rejected here.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
