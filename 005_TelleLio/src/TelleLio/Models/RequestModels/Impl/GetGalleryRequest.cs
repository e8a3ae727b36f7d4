using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetGalleryRequest" />
    /// </summary>
    public class GetGalleryRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetGalleryRequest"/> class.
        /// </summary>
        public GetGalleryRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets a value indicating whether GetResources
        /// </summary>
        public bool GetResources { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // The signature includes the GetResources flag as it stands at call time.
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
