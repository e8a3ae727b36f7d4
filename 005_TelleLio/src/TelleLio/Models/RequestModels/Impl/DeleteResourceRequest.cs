namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="DeleteResourceRequest" />
    /// </summary>
    public class DeleteResourceRequest : CoreRequestModel
    {
        /// <summary>
        /// Gets or sets the PostId
        /// </summary>
        public long PostId { get; set; }
        /// <summary>
        /// Gets or sets the ResourceId
        /// </summary>
        public long ResourceId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteResourceRequest"/> class.
        /// </summary>
        public DeleteResourceRequest() : base()
        {
        }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current values, so set PostId and ResourceId first.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Zero ids are not rejected here.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
