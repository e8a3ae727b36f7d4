/*
 * Identifies a waiting-list entry for a class by schedule, class, customer, employee, location and
 * a single combined date-time, plus the WaitListId. Signing and validation go through the base
 * members.
 */
using System;

namespace TelleLio.Models.RequestModels.Impl
{
    public class ClassWaitingListRequest : CoreRequestModel
    {
        public ClassWaitingListRequest() : base()
        {
        }

        public long ClassScheduleMasterId { get; set; }
        public long ClassId { get; set; }
        public long CustomerId { get; set; }
        public long EmployeeId { get; set; }
        public long LocationId { get; set; }
        /// <summary>
        /// Unlike the class and appointment dates elsewhere, ClassDateTime has no
        /// DateTimeJsonConverter attribute.
        /// </summary>
        public DateTime ClassDateTime { get; set; }
        public long WaitListId { get; set; }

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
