/*
 * Every filter here is nullable, so an unset one stays null rather than 0; signing passes
 * GetDictionary's entries with the API key to GenerateSigningString, and Validate only relays the
 * base result.
 */
using TelleLio.Models.Converters;
using Newtonsoft.Json;
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetClassesRequest : CoreRequestModel
    {
        public GetClassesRequest() : base()
        {

        }

        public long? ClassId { get; set; }
        public long? LocationId { get; set; }

        /// <summary>
        /// Only StartDate uses DateTimeJsonConverter under Json.NET.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime? StartDate { get; set; }

        public long? NumberOfDays { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        public bool Validate()
        {
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
