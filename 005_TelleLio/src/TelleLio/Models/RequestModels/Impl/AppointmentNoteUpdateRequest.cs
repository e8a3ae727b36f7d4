/*
 * Request carrying an appointment note's ids, title and text. It signs only the inherited AppId,
 * Nonce and UserName values, and its Validate adds no checks beyond the user name and password
 * ones.
 */
using System.Collections.Generic;

namespace TelleLio.Models.RequestModels.Impl
{
    public class AppointmentNoteUpdateRequest : CoreRequestModel
    {

        public AppointmentNoteUpdateRequest()
        {

        }

        public long AppointmentId { get; set; }
        public long AppointmentNoteId { get; set; }
        public string AppointmentNote { get; set; }
        public string NoteTitle { get; set; }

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
