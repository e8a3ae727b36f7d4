namespace TelleLio.Models.Enums
{
    /// <summary>
    /// Appointment state codes as constants, usable in switch cases.
    /// </summary>
    public class AppointmentStatus
    {
        public const long Requested = 1;
        public const long Booked = 2;
        public const long InProgress_C = 3;
        public const long InProgress_E = 4;
        public const long Cancelled = 5;
        public const long Complete = 6;

        // The same statuses under the names the schedule items (APPScheduleListItem) use.
        public const long Initial = Requested;
        public const long Confimred = Booked;
        public const long PendingClientApproval = InProgress_C;
        public const long PendingSalonApproval = InProgress_E;
        public const long Completed = Complete;

        // The customer app's names: the same statuses, and the payment states the server reports
        // for a client's appointment (after 7, Deleted).
        public const long Pending = Requested;
        public const long PendingApproval = InProgress_C;
        public const long ClientCancelled = Cancelled;
        public const long ClientCompleted = Complete;
        public const long AwaitingPayment = 8;
        public const long DelinquentPending = 9;
        public const long Paid = 10;
        public const long Redeemed = 11;
    }
}
