/*
 * Feeds the home schedule list. Items are sorted by day and then start time, titled by service
 * name and described by Detail, and each item's unread chat counter can be raised in place.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using BookItCore.AppLocalization;
using SharedCore.Domain;
using SharedCore.Enums;
using SharedCore.Helpers;

namespace TelleLio.AndroidNS.Adapters
{
    /// <summary>
    /// The home screen's schedule: the client's appointments, consultations, reminders and
    /// waiting-list places in date order, each with its time, staff, location and unread chats.
    /// </summary>
    public class HomeAppointmentsAdapter : SimpleRowAdapter<APPScheduleListItem>
    {
        public HomeAppointmentsAdapter(Activity pActivity, List<APPScheduleListItem> pItems)
            : base(pActivity, pItems.OrderBy(x => x.AppointmentDate.Date).ThenBy(x => x.StartTime).ToList(), x => x.ServiceName, Detail)
        {
        }

        public List<APPScheduleListItem> appointments => mItems;

        public APPScheduleListItem GetItemFromPosition(int pPosition) => mItems[pPosition];

        public void UpdateUnreadCountForItem(long pId, ScheduleItemType pType)
        {
            // Both id and type must match, so items of different kinds that share an id stay
            // separate. When nothing matches, nothing changes.
            var item = mItems.FirstOrDefault(x => x.AppointmentId == pId && x.Type == pType);
            if (item != null)
            {
                item.UnreadChatCount += 1;
                NotifyDataSetChanged();
            }
        }

        static string Detail(APPScheduleListItem pItem)
        {
            var parts = new List<string>();
            // Consultations show only their creation day. Other items show the appointment day and
            // the start time in 12-hour form.
            if (pItem.Type == ScheduleItemType.AppConsultation)
                parts.Add(pItem.CreatedOn.GetWeekdayMonthDayLong());
            else
                parts.Add(pItem.AppointmentDate.GetWeekdayMonthDayLong() + " " + pItem.StartTime.Get12HrTime());
            if (pItem.Type == ScheduleItemType.WaitingList)
                parts.Insert(0, Labels.class_waitlist);
            if (!string.IsNullOrWhiteSpace(pItem.EmployeeName))
                parts.Add(pItem.EmployeeName);
            if (!string.IsNullOrWhiteSpace(pItem.LocationName))
                parts.Add(pItem.LocationName);
            // Added only for a positive count. For example, 2 unread messages give the chat label
            // followed by "(2)".
            if (pItem.UnreadChatCount > 0)
                parts.Add(string.Format("{0} ({1})", Labels.common_chat, pItem.UnreadChatCount));
            return string.Join(" · ", parts);
        }
    }
}
