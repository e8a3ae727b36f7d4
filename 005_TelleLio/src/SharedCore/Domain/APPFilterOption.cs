using TelleLio.Models.Models;

namespace SharedCore.Domain
{
    /// <summary>
    /// One choice of a client filter (a service, a loyalty tier, an amount): its filter type, the text shown
    /// and the value sent to the server.
    /// </summary>
    public class APPFilterOption
    {
        public long OptionType { get; set; }
        public string Text { get; set; }
        public long Value { get; set; }

        public APPFilterOption()
        {
        }

        public APPFilterOption(BIFilterOption pOption)
        {
            this.OptionType = pOption.OptionType;
            this.Text = pOption.Text;
            this.Value = pOption.Value;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// One chat of the chat list: an appointment's or a consultation's.
    /// </summary>
    public class APPChatInfo
    {
        public BIAppointmentChat Chat { get; set; }
        public long UnreadCount => Chat.UnreadCount;

        public APPChatInfo(BIAppointmentChat pChat)
        {
            this.Chat = pChat;
        }
    }

    /// <summary>
    /// When an appointment reached each sub-status (confirmed, reminded, arrived, checked in, cancelled).
    /// </summary>
    public class APPApptSubStatusDates
    {
        public System.DateTime? ConfirmationReceivedOn { get; set; }
        public System.DateTime? ReminderSentOn { get; set; }
        public System.DateTime? ArrivalReceivedOn { get; set; }
        public System.DateTime? CheckedInOn { get; set; }
        public System.DateTime? CancellationReceivedOn { get; set; }

        public APPApptSubStatusDates() { }

        public APPApptSubStatusDates(BIAppointment pItem)
        {
            this.ConfirmationReceivedOn = pItem.ConfirmationReceivedOn;
            this.ReminderSentOn = pItem.ReminderSentOn;
            this.ArrivalReceivedOn = pItem.ArrivalReceivedOn;
            this.CheckedInOn = pItem.CheckedInOn;
            this.CancellationReceivedOn = pItem.CancellationReceivedOn;
        }

        public APPApptSubStatusDates(BICachedAppointment pItem)
        {
            this.ConfirmationReceivedOn = pItem.ConfirmationReceivedOn;
            this.ReminderSentOn = pItem.ReminderSentOn;
            this.ArrivalReceivedOn = pItem.ArrivalReceivedOn;
            this.CheckedInOn = pItem.CheckedInOn;
            this.CancellationReceivedOn = pItem.CancellationReceivedOn;
        }
    }
}
