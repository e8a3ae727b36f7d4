using TelleLio.Models.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="UpdateNotificationsRequest" />
    /// </summary>
    public class UpdateNotificationsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateNotificationsRequest"/> class.
        /// </summary>
        public UpdateNotificationsRequest() : base()
        {

        }

        /// <summary>
        /// Gets or sets the Settings
        /// </summary>
        public List<BIUserNotificationSetting> Settings { get; set; }

        /// <summary>
        /// Gets or sets the UserId
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // Settings is never created in the constructor, so it stays null unless assigned
            // before signing.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Neither a null Settings list nor a zero UserId is rejected here.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
