using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetPostsRequest" />
    /// </summary>
    public class GetPostsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPostsRequest"/> class.
        /// </summary>
        public GetPostsRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the PostId
        /// </summary>
        public long? PostId { get; set; }

        /// <summary>
        /// PostType, Page and the other filters are all nullable, so any of them may be left unset.
        /// </summary>
        public long? PostType { get; set; }

        public int? Page { get; set; }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public int? Type { get; set; }

        /// <summary>
        /// Gets or sets the ResourceWidth
        /// </summary>
        public int? ResourceWidth { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Signs from the current field values.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // No paging or width checks are made.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
