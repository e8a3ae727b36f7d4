/*
 * Links integration items by type, code and id, carrying a list of BIIntegrationItem that starts
 * empty. Signing and validation use the base members, and ToString gives a short text summary.
 */
using TelleLio.Models.Models;
using System;
using System.Collections.Generic;
using System.Text;

namespace TelleLio.Models.RequestModels.Impl
{
    public class LinkIntegrationItemRequest : CoreRequestModel
    {
        public LinkIntegrationItemRequest()
        {
            IntegrationItems = new List<BIIntegrationItem>();
        }

        public string LinkType { get; set; }
        public string LinkCode { get; set; }
        public string LinkId { get; set; }
        public List<BIIntegrationItem> IntegrationItems { get; set; }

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

        /// <summary>
        /// Builds four CRLF-ended lines from CompanyId, LinkCode, LinkType and LinkId, and leaves
        /// IntegrationItems out. Example: CompanyId 5 and LinkCode "ABC" begin the text with
        /// "Company: 5" and then "Code: ABC"; null strings print as empty.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("Company: {0}\r\n", this.CompanyId);
            sb.AppendFormat("Code: {0}\r\n", this.LinkCode);
            sb.AppendFormat("Type: {0}\r\n", this.LinkType);
            sb.AppendFormat("ID: {0}\r\n", this.LinkId);

            return sb.ToString();
        }
    }
}
