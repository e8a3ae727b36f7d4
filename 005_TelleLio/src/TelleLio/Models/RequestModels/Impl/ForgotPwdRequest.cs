namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="ForgotPwdRequest" />
    /// </summary>
    public class ForgotPwdRequest : SpecRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ForgotPwdRequest"/> class.
        /// </summary>
        public ForgotPwdRequest() : base()
        {

        }
        /// <summary>
        /// Gets or sets the DeviceId
        /// </summary>
        public string DeviceId { get; set; }


        /// <summary>
        /// Gets or sets the MerchantId
        /// </summary>
        public string MerchantId { get; set; }


        /// <summary>
        /// Gets or sets the PhoneNumber
        /// </summary>
        public string PhoneNumber { get; set; }



        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, so set DeviceId, MerchantId and PhoneNumber
            // first.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);

        }


        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // The base checks run first.
            bool pIsValid = base.Validate();
            // UserName is only checked when the base checks pass, so at most one of the two kinds
            // of failure is reported per call.
            if (pIsValid)
            {
                // Whitespace-only names fail just as null or empty ones do.
                if (string.IsNullOrWhiteSpace(UserName))
                {
                    pIsValid = false;
                    AddValidationError("User Name is required.");
                }
            }
            return pIsValid;
        }
    }
}
