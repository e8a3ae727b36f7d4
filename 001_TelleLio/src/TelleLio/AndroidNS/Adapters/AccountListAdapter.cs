using System.Collections.Generic;
using Android.App;
using BookItCore.AppLocalization;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// The account switcher on the home screen: one row per saved business account with its open
    /// appointments and unread chats.
    /// </summary>
    public class AccountListAdapter : SimpleRowAdapter<AccountItem>
    {
        public AccountListAdapter(Activity pActivity, List<AccountItem> pItems)
            : base(pActivity, pItems, x => x.IsCurrent ? "✓ " + x.CompanyName : x.CompanyName,
                  x => string.Format("{0}: {1}  {2}: {3}", Labels.appt_appointments, x.OpenAppointments, Labels.common_chat, x.UnreadChats))
        {
        }

        public void UpdateUnread(int pIndex, long pOpenAppointments, long pUnreadChats)
        {
            mItems[pIndex].OpenAppointments = pOpenAppointments;
            mItems[pIndex].UnreadChats = pUnreadChats;
        }
    }

    /// <summary>A saved account: its business, the sign-in it switches to, and its counts.</summary>
    public class AccountItem
    {
        public long CompanyId { get; set; }
        public string CompanyName { get; set; }
        public long UserId { get; set; }
        public string Username { get; set; }
        public string ClearPassword { get; set; }
        public byte[] Photo { get; set; }
        public int LoginMethod { get; set; }
        public bool IsCurrent { get; set; }
        public long OpenAppointments { get; set; }
        public long UnreadChats { get; set; }
    }
}
