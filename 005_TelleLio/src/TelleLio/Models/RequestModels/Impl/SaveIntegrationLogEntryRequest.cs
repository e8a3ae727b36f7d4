/*
 * Describes one integration log record: when and where it was logged, a key and message, a success
 * flag, an optional stack trace and the linked ids on both sides. It can be sent alone or inside a
 * batch, and it signs through GetDictionary and GenerateSigningString.
 */
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// One integration log entry. The Int* fields hold identifiers on the integration side, and the
    /// Lannenix* fields hold their counterparts on the other side.
    /// </summary>
    public class SaveIntegrationLogEntryRequest : CoreRequestModel
    {
        public SaveIntegrationLogEntryRequest() : base()
        {
        }

        /// <summary>
        /// LogDateTime has no DateTimeJsonConverter, so it is serialized with the default DateTime
        /// handling.
        /// </summary>
        public DateTime LogDateTime { get; set; }
        public string LogFrom { get; set; }
        public string LogArea { get; set; }
        public string LogSubArea { get; set; }
        public string LogKey { get; set; }
        public string LogMessage { get; set; }
        public bool Success { get; set; }
        public string StackTrace { get; set; }
        /// <summary>
        /// The ids are strings on both sides, so values are carried as given, without numeric
        /// parsing.
        /// </summary>
        public string IntAppt { get; set; }
        public string IntCustomer { get; set; }
        public string IntSvc { get; set; }
        public string IntEmp { get; set; }
        public string LannenixAppt { get; set; }
        public string LannenixCustomer { get; set; }
        public string LannenixSvc { get; set; }
        public string LannenixEmp { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var message = GetDictionary();
            GenerateSigningString(pApiKey, message);
        }

        public bool Validate()
        {
            var ret = base.Validate();
            return ret;
        }
    }
}
