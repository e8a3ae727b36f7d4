using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="UpdateDeviceRequest" />
    /// </summary>
    public class UpdateDeviceRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDeviceRequest"/> class.
        /// </summary>
        public UpdateDeviceRequest() : base()
        {

        }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // No fields of its own; the signature covers only the base fields.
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
