/*
 * Request booking a list of appointments together with a list of receipts. Both lists start empty
 * so items can be added directly. Signing and validation are those of the credential base.
 */
using System.Collections.Generic;
using TelleLio.Models.Models;

namespace TelleLio.Models.RequestModels.Impl
{
    public class BookAppointmentsRequest : CoreRequestModel
    {

        public BookAppointmentsRequest()
        {
            Appointments = new List<BookAppointmentRequest>();
            Receipts = new List<BIAppointmentIntReceipt>();
        }
        public List<BookAppointmentRequest> Appointments { get; set; }

        public List<BIAppointmentIntReceipt> Receipts { get; set; }

        public override void BuildSigningString(string pApiKey)
        {
            Dictionary<string, string> values = this.GetDictionary();
            this.GenerateSigningString(pApiKey, values);
        }

        public bool Validate()
        {
            bool retVal = base.Validate();

            return retVal;
        }
    }
}
