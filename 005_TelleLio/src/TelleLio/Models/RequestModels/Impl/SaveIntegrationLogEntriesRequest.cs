/*
 * Batches integration log entries in one signed request; Entries starts empty, and each element is
 * itself a full SaveIntegrationLogEntryRequest with its own base fields. Validate does not
 * validate the entries.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class SaveIntegrationLogEntriesRequest : CoreRequestModel
    {
        public SaveIntegrationLogEntriesRequest()
        {
            Entries = new List<SaveIntegrationLogEntryRequest>();
        }
        public List<SaveIntegrationLogEntryRequest> Entries { get; set; }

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
