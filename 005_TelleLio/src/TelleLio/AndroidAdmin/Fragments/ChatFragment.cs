using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using SharedCore.Domain;
using SharedCore.Helpers;
using TelleLio.Models.Models;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// The chat log of one appointment or one consultation with the client (the recipient).
    /// </summary>
    public class ChatFragment : Android.Support.V4.App.Fragment
    {
        public APPUser mRecipient;
        public long? mAppointmentId;
        public long? mConsultationId;
        private List<BIChat> mMessages;

        public ChatFragment(APPUser pRecipient, long? pAppointmentId, long? pConsultationId, List<BIChat> pMessages, bool pDisableSend = false)
        {
            mRecipient = pRecipient;
            mAppointmentId = pAppointmentId;
            mConsultationId = pConsultationId;
            mMessages = pMessages ?? new List<BIChat>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_chat, container, false);
            view.FindViewById<ListView>(Resource.Id.lvChatMessages).Adapter = new ChatAdapter(this);
            return view;
        }

        /// <summary>
        /// Closed and cancelled appointments take no new messages. This log has no compose box (the web
        /// handler and the chat hub have no send call), so there is nothing to disable.
        /// </summary>
        public void SetDisableSend(bool pDisable)
        {
        }

        private class ChatAdapter : BaseAdapter<BIChat>
        {
            private ChatFragment mFragment;

            public ChatAdapter(ChatFragment pFragment)
            {
                mFragment = pFragment;
            }

            public override BIChat this[int position]
            {
                get { return mFragment.mMessages[position]; }
            }

            public override int Count
            {
                get { return mFragment.mMessages.Count; }
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var chat = mFragment.mMessages[position];
                View view = convertView ?? mFragment.Activity.LayoutInflater.Inflate(Resource.Layout.item_timeline, null);

                // Messages from the client carry the client's name; the others are the staff's.
                view.FindViewById<ThemeTextView>(Resource.Id.tvTitle).Text = chat.FromUserId == mFragment.mRecipient.UserId ? mFragment.mRecipient.GetFullName() : BookItApp.CurrentUser.GetFullName();
                view.FindViewById<ThemeTextView>(Resource.Id.tvContent).Text = chat.Message;
                view.FindViewById<ThemeTextView>(Resource.Id.tvTimeSince).Text = StringFormatHelper.GetActivityDateFormat(chat.SentOn);
                view.FindViewById<ImageView>(Resource.Id.ivUnreadIcon).Visibility = ViewStates.Gone;

                return view;
            }
        }
    }
}
