using System.Collections.Generic;
using Android.Widget;
using TelleLio.Models.Models;

namespace TelleLio.AndroidNS.fragments
{
    public static class ChatFragmentExtensions
    {
        /// <summary>
        /// The messages the chat list shows now, in the order shown.
        /// </summary>
        public static List<BIChat> GetDisplayedMessages(this ChatFragment pFragment)
        {
            var messages = new List<BIChat>();
            var adapter = pFragment.View?.FindViewById<ListView>(Resource.Id.lvChatMessages).Adapter as BaseAdapter<BIChat>;
            for (int i = 0; adapter != null && i < adapter.Count; i++)
            {
                messages.Add(adapter[i]);
            }
            return messages;
        }
    }
}
