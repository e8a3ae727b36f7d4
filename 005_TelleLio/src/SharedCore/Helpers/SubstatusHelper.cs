/*
 * Turns an appointment's sub-status dates into display flags. A client cancellation ends the work
 * early. Otherwise up to two lines are built: a confirmation line and an arrival line. Each line
 * comes from the first date present in its order of priority. Line builds each entry and turns its
 * date into local short time.
 */
using System;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.SharedExtensions;

namespace SharedCore.Helpers
{
    /// <summary>
    /// One sub-status line of an appointment: its icon (a drawable name and tint), text and date.
    /// </summary>
    public class ApptSubStatus
    {
        public AppointmentSubStatuses StatusEnum { get; set; }
        public string StatusLabel { get; set; }
        public string StatusDateString { get; set; }
        public string IconName { get; set; }
        public string IconColorHex { get; set; }
    }

    /// <summary>
    /// What an appointment's sub-status dates show: the confirmation line (Status1), the arrival line
    /// (Status2), whether staff should check the client in, or that the client cancelled.
    /// </summary>
    public class ApptSubStatusFlags
    {
        public bool ShouldShowStatus { get; set; }
        public bool ClientCancelled { get; set; }
        public string ClientCancelLabel { get; set; }
        public ApptSubStatus Status1 { get; set; }
        public ApptSubStatus Status2 { get; set; }
        public bool PromptCheckIn { get; set; }
        public string CheckInButtonText { get; set; }
    }

    public static class SubstatusHelper
    {
        private const string Green = "#4AB667";
        private const string Amber = "#FF9800";

        public static ApptSubStatusFlags GeSubStatusFlags(APPApptSubStatusDates pDates)
        {
            var flags = new ApptSubStatusFlags();

            // Cancellation beats every other date. The method returns here with only the cancel
            // fields set, so Status1, Status2 and PromptCheckIn keep their defaults even when
            // other dates exist.
            if (pDates.CancellationReceivedOn.HasValue)
            {
                flags.ShouldShowStatus = true;
                flags.ClientCancelled = true;
                flags.ClientCancelLabel = Labels.appt_status_cancelled + " " + pDates.CancellationReceivedOn.Value.ToMonthDaySuffix(true);
                return flags;
            }

            // The confirmation line shows once the client was asked (the reminder) or answered.
            if (pDates.ConfirmationReceivedOn.HasValue)
            {
                // A received confirmation outranks the reminder, so when both dates are set only
                // the green Confirmed line shows.
                flags.Status1 = Line(AppointmentSubStatuses.Confirmed, Labels.substatus_confirmed, pDates.ConfirmationReceivedOn, "baseline_check_white_18", Green);
            }
            else if (pDates.ReminderSentOn.HasValue)
            {
                flags.Status1 = Line(AppointmentSubStatuses.NotConfirmed, Labels.substatus_notConfirmed, pDates.ReminderSentOn, "baseline_block_white_18", Amber);
            }

            // Check-in outranks arrival. The check-in prompt and its button text are set only
            // while an arrival is recorded without a check-in.
            if (pDates.CheckedInOn.HasValue)
            {
                flags.Status2 = Line(AppointmentSubStatuses.CheckedIn, Labels.subsatus_checkedIn, pDates.CheckedInOn, "baseline_check_white_18", Green);
            }
            else if (pDates.ArrivalReceivedOn.HasValue)
            {
                flags.Status2 = Line(AppointmentSubStatuses.Arrived, Labels.substatus_arrived, pDates.ArrivalReceivedOn, "lobby", Amber);
                flags.PromptCheckIn = true;
                flags.CheckInButtonText = Labels.substatus_checkIn;
            }

            // With no dates at all, both lines stay null and nothing is shown.
            flags.ShouldShowStatus = flags.Status1 != null || flags.Status2 != null;
            return flags;
        }

        /// <summary>
        /// pDate.Value is read without a check. Every caller passes a date it has just tested with
        /// HasValue. The "t" format is the current culture's short time, such as 14:05 or 2:05 PM.
        /// </summary>
        private static ApptSubStatus Line(AppointmentSubStatuses pStatus, string pLabel, DateTime? pDate, string pIcon, string pColor)
        {
            return new ApptSubStatus()
            {
                StatusEnum = pStatus,
                StatusLabel = pLabel,
                StatusDateString = pDate.Value.ToLocalTime().ToString("t"),
                IconName = pIcon,
                IconColorHex = pColor
            };
        }
    }
}
