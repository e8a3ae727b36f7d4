using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="ManagePostRequest" />
    /// </summary>
    public class ManagePostRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagePostRequest"/> class.
        /// </summary>
        public ManagePostRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the PostId
        /// </summary>
        public long? PostId { get; set; }

        /// <summary>
        /// Gets or sets the Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the ShortDescr
        /// </summary>
        public string ShortDescr { get; set; }

        /// <summary>
        /// Gets or sets the Body
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Gets or sets the PostType
        /// </summary>
        public long PostType { get; set; }

        /// <summary>
        /// Gets or sets the ActivateOn
        /// </summary>
        public DateTime? ActivateOn { get; set; }

        /// <summary>
        /// Gets or sets the ExpireOn
        /// </summary>
        public DateTime? ExpireOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsPublic
        /// </summary>
        public bool IsPublic { get; set; }

        /// <summary>
        /// Gets or sets the Price
        /// </summary>
        public decimal? Price { get; set; }

        /// <summary>
        /// Gets or sets the Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the Link
        /// </summary>
        public string Link { get; set; }

        /// <summary>
        /// Gets or sets the VideoLink
        /// </summary>
        public string VideoLink { get; set; }

        /// <summary>
        /// Gets or sets the PromoDiscount
        /// </summary>
        public decimal? PromoDiscount { get; set; }

        /// <summary>
        /// Gets or sets the PromoDiscountIsDollar
        /// </summary>
        public bool? PromoDiscountIsDollar { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDraft
        /// </summary>
        public bool IsDraft { get; set; }

        /// <summary>
        /// Gets or sets the GalleryId
        /// </summary>
        public long GalleryId { get; set; }

        /// <summary>
        /// Gets or sets the GalleryName
        /// </summary>
        public string GalleryName { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values, so set the content and dates before calling
            // this.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Adds no check that ExpireOn is later than ActivateOn, or that the title is present.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
