using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="DownloadFileRequest" />
    /// </summary>
    public class DownloadFileRequest : CoreRequestModel
    {
        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public long? Type { get; set; }
        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// Gets or sets the StartIndex
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadFileRequest"/> class.
        /// </summary>
        public DownloadFileRequest() : base()
        {
        }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Type and Id may stay null, while StartIndex goes out as 0 when unset.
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
