/*
 * Holds a list of user ids for a count query; the list starts empty, and signing and validation
 * rely entirely on the base members.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GenericCountRequest : CoreRequestModel
    {
        public GenericCountRequest() : base()
        {
            UserIds = new List<long>();
        }


        public List<long> UserIds { get; set; }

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
