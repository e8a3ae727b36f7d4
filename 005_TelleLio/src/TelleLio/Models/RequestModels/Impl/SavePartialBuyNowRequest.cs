using TelleLio.Models.Converters;
using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="SavePartialBuyNowRequest" />
    /// </summary>
    public class SavePartialBuyNowRequest : BaseNoAuthRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SavePartialBuyNowRequest"/> class.
        /// </summary>
        public SavePartialBuyNowRequest() : base()
        {
        }

        /// <summary>
        /// Gets or sets the SessionId
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets the PostData
        /// </summary>
        public string PostData { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
        }
    }
}
