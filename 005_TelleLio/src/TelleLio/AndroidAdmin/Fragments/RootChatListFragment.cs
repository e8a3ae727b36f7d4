/*
 * Lists the signed-in user's chats from DataHelper.GetChatList, reloads them each time the tab
 * resumes, and routes a tap by the chat's ids. mChats and the adapter are replaced together on
 * each load, so a tapped position always indexes the list on screen. Each load also sets the tab's
 * unread badge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.AndroidAdmin.Helpers;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// Chat tab: the chats of the confirmed appointments and of the consultations, in the server's
    /// order. A tap opens the appointment on its chat, or the consultation.
    /// </summary>
    public class RootChatListFragment : Android.Support.V4.App.Fragment
    {
        private ListView mLvChats;
        private List<APPChatInfo> mChats = new List<APPChatInfo>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.root_chat_list, container, false);

            mLvChats = view.FindViewById<ListView>(Resource.Id.lvChats);
            mLvChats.ItemClick += ClickChat;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume refreshes order, last messages and unread counts after
            // another screen closes.
            LoadChats();
        }

        /// <summary>
        /// Callers cannot await an async void method, so errors are handled here; a failed load is
        /// tracked and leaves the previous list and badge in place.
        /// </summary>
        public async void LoadChats()
        {
            try
            {
                var chats = await DataHelper.GetChatList(BookItApp.Auth);
                var activity = Activity;

                // Activity is null once the fragment is detached, and the result is then dropped.
                activity?.RunOnUiThread(() =>
                {
                    // The badge is the sum of unread counts, e.g. chats with 2, 0 and 3 unread
                    // give 5.
                    mChats = chats;
                    mLvChats.Adapter = new ChatListAdapter(activity, chats);
                    (activity as HomeActivity)?.UpdateTabBadge(HomeTabs.Chat, chats.Sum(x => x.UnreadCount));
                });
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private void ClickChat(object sender, AdapterView.ItemClickEventArgs e)
        {
            e.View.ShowSelectedView();

            var chat = mChats[e.Position].Chat;
            // A positive ServiceConsultationId marks a consultation chat; anything else is opened
            // as an appointment chat by AppointmentId.
            if (chat.ServiceConsultationId > 0)
            {
                Data.ShowConsultationDetails(Activity, chat.ServiceConsultationId);
            }
            else
            {
                AppointmentDetailActivity.OpenActivity(Activity, chat.AppointmentId, true);
            }
        }

        private class ChatListAdapter : BaseAdapter<APPChatInfo>
        {
            private Activity mContext;
            private List<APPChatInfo> mItems;

            public ChatListAdapter(Activity pContext, List<APPChatInfo> pItems)
            {
                mContext = pContext;
                mItems = pItems;
            }

            public override APPChatInfo this[int position]
            {
                get { return mItems[position]; }
            }

            public override int Count
            {
                get { return mItems.Count; }
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var chat = mItems[position].Chat;
                // The timeline row layout is reused for chats; every field is reset on bind, so
                // recycled rows show no stale text.
                View view = convertView ?? mContext.LayoutInflater.Inflate(Resource.Layout.item_timeline, null);

                view.FindViewById<ThemeTextView>(Resource.Id.tvTitle).Text = chat.Name;
                view.FindViewById<ThemeTextView>(Resource.Id.tvContent).Text = chat.LastMessage;
                view.FindViewById<ThemeTextView>(Resource.Id.tvTimeSince).Text = StringFormatHelper.GetActivityDateFormat(chat.LastMessageOn);
                // Invisible rather than Gone keeps the icon's space, so rows with and without
                // unread messages line up.
                view.FindViewById<ImageView>(Resource.Id.ivUnreadIcon).Visibility = chat.UnreadCount > 0 ? ViewStates.Visible : ViewStates.Invisible;

                return view;
            }
        }
    }
}
