using Newtonsoft.Json;

namespace TelleLio.Models.RequestModels.Impl
{
    /// <summary>
    /// Defines the <see cref="GetPastAppointmentsRequest" />
    /// </summary>
    public class GetPastAppointmentsRequest : CoreRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPastAppointmentsRequest"/> class.
        /// </summary>
        public GetPastAppointmentsRequest() : base()
        {
        }

        /// <summary>
        /// Gets or sets the NumberOfAppointments
        /// </summary>
        public int NumberOfAppointments { get; set; }
        /// <summary>
        /// Not nullable, so an unset start index goes out as 0.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Gets or sets the LocationId
        /// </summary>
        public long? LocationId { get; set; }

        /// <summary>
        /// Gets or sets the EmployeeId
        /// </summary>
        public long? EmployeeId { get; set; }


        /// <summary>
        /// The BuildSigningString
        /// </summary>
        /// <param name="pApiKey">The pApiKey<see cref="string"/></param>
        public override void BuildSigningString(string pApiKey)
        {
            // LocationId and EmployeeId may stay null; the signature follows the values present at
            // call time.
            var RequestParms = GetDictionary();
            GenerateSigningString(pApiKey, RequestParms);
        }

        /// <summary>
        /// The Validate
        /// </summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool Validate()
        {
            // Adds no range checks on the count or on StartIndex.
            bool pIsValid = base.Validate();
            return pIsValid;
        }
    }
}
