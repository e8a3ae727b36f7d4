using TelleLio.Models.Models;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetCustomerPaymentMRequest" />
    /// </summary>
    public class GetCustomerPaymentMRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetCustomerPaymentMRequest"/> class.
        /// </summary>
        public GetCustomerPaymentMRequest() : base()
        {
        }

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // CustomerId is nullable, so it may be left unset; the signature follows its value at
            // call time.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Only the base checks apply.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
