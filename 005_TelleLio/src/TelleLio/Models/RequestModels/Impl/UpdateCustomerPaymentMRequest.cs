using TelleLio.Models.Models;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="UpdateCustomerPaymentMRequest" />
    /// </summary>
    public class UpdateCustomerPaymentMRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCustomerPaymentMRequest"/> class.
        /// </summary>
        public UpdateCustomerPaymentMRequest() : base()
        {
            // Address starts as an empty object so callers can fill in its fields directly.
            Address = new BIAddress();
        }

        /// <summary>
        /// Gets or sets the CardToken
        /// </summary>
        public string CardToken { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDefault
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the Address
        /// </summary>
        public BIAddress Address { get; set; }

        /// <summary>
        /// Backing field for CustomerId; the setter only stores the value.
        /// </summary>
        long customerId;

        /// <summary>
        /// Gets or sets the CustomerId
        /// </summary>
        public long CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
            }
        }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, so set CardToken and Address first.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Does not check that CardToken is present.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
