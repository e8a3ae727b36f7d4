using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetChatHistoryRequest" />
    /// </summary>
    public class GetChatHistoryRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetChatHistoryRequest"/> class.
        /// </summary>
        public GetChatHistoryRequest() : base()
        {
        }

        /// <summary>
        /// Gets or sets the AppointmentId
        /// </summary>
        public long? AppointmentId { get; set; }

        /// <summary>
        /// Gets or sets the ConsultId
        /// </summary>
        public long? ConsultId { get; set; }
        /// <summary>
        /// Not nullable, unlike the two ids above, so an unset page goes out as 0 instead of being
        /// absent.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Both ids are nullable, so a caller can leave either one unset; the signature follows
            // whatever values the fields hold when this runs.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Only the shared base checks apply here; nothing requires AppointmentId or ConsultId
            // to be set.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
