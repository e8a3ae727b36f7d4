/*
 * Carries four id-list filters plus a change date and an active-only flag; signing feeds
 * GetDictionary's entries to GenerateSigningString, and Validate returns the base result without
 * adding checks.
 */
using TelleLio.Models.Models;
using System;
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class GetCustomersRequest : CoreRequestModel
    {
        /// <summary>
        /// The constructor fills all four lists with empty instances, so a new request holds no
        /// null list here until a caller assigns null itself.
        /// </summary>
        public GetCustomersRequest() : base()
        {
            Services = new List<long>();
            Loyalty = new List<long>();
            Inactivity = new List<long>();
            Registration = new List<long>();
        }
        public List<long> Services { get; set; }
        public List<long> Loyalty { get; set; }
        public List<long> Inactivity { get; set; }
        public List<long> Registration { get; set; }
        public DateTime? LastChange { get; set; }
        public bool ActiveOnly { get; set; }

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
