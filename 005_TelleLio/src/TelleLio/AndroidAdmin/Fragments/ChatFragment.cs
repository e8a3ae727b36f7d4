/*
 * Shows one chat tied to an appointment or consultation id and keeps it current from three
 * sources. These are paged history from WebHandler, live "receiveMessage" calls on the app's chat
 * hub, and NewChat local broadcasts that reload the newest page. mMessages, oldest first, is the
 * one list that the adapter, history loads, hub callbacks and sends all read or change on the UI
 * thread; network work runs on thread-pool items that post back with RunOnUiThread. Photos are
 * fetched after their page and kept by MessageGuid as Bitmaps and as raw bytes. The hub handler
 * and receiver exist only for a saved chat and are released in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNet.SignalR.Client;
using SharedCore.Domain;
using SharedCore.Helpers;
using SharedCore.WebServices;
using TelleLio.Models.Models;

namespace TelleLio.AndroidAdmin.Fragments
{
    /// <summary>
    /// The chat of one appointment or one consultation with the other party (the recipient): its history by page,
    /// photo messages, and a compose box that sends through the chat hub the app keeps open. Until the consultation
    /// exists (no id yet), typed messages stay in the list and go with its request (GetDisplayedMessages).
    /// </summary>
    public class ChatFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// A page that comes back with exactly this many messages is taken to mean older ones may
        /// exist, e.g. 20 shows the Earlier button and 13 hides it.
        /// </summary>
        const int PAGE_SIZE = 20;

        public APPUser mRecipient;
        public long? mAppointmentId;
        public long? mConsultationId;
        private List<BIChat> mMessages;
        private bool mDisableSend;
        private int mPage;
        private bool mHasMorePages;
        /// <summary>
        /// Decoded bitmaps by MessageGuid, read by ChatAdapter; mPhotoData below keeps the same
        /// photos' bytes for PreviewPhotoActivity. Both are only added to, on the UI thread.
        /// </summary>
        private Dictionary<Guid, Bitmap> mPhotos = new Dictionary<Guid, Bitmap>();
        private Dictionary<Guid, byte[]> mPhotoData = new Dictionary<Guid, byte[]>();

        private ListView mlvMessages;
        private Button mbtnEarlier;
        private View mllCompose;
        private EditText mtxtMessage;
        private Button mbtnSend;
        private IDisposable mHubSubscription;
        private NewChatReceiver mChatListener;

        public ChatFragment(APPUser pRecipient, long? pAppointmentId, long? pConsultationId, List<BIChat> pMessages, bool pDisableSend = false)
        {
            mRecipient = pRecipient;
            mAppointmentId = pAppointmentId;
            mConsultationId = pConsultationId;
            mMessages = pMessages ?? new List<BIChat>();
            mDisableSend = pDisableSend;
        }

        /// <summary>True once the chat belongs to a saved appointment or consultation, so the server holds it.</summary>
        bool IsSaved
        {
            // A null id and an id of 0 count alike, e.g. appointment null with consultation 0 is
            // unsaved, while consultation 12 is saved.
            get { return (mAppointmentId ?? 0) > 0 || (mConsultationId ?? 0) > 0; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_chat, container, false);
            mlvMessages = view.FindViewById<ListView>(Resource.Id.lvChatMessages);
            // The adapter reads the fragment's mMessages on every call, so replacing that list in
            // LoadPage needs no new adapter, only RefreshList.
            mlvMessages.Adapter = new ChatAdapter(this);
            // A photo message opens the app's photo preview.
            mlvMessages.ItemClick += (sender, e) =>
            {
                // Only messages whose photo bytes have arrived open the preview; a text row or a
                // photo still loading does nothing.
                if (mPhotoData.TryGetValue(mMessages[e.Position].MessageGuid, out var photo))
                {
                    PreviewPhotoActivity.OpenActivity(Activity, photo);
                }
            };
            mbtnEarlier = view.FindViewById<Button>(Resource.Id.btnChatEarlier);
            mbtnEarlier.Visibility = ViewStates.Gone;
            mbtnEarlier.Click += (sender, e) => LoadPage(mPage + 1);
            mllCompose = view.FindViewById<View>(Resource.Id.llChatCompose);
            mtxtMessage = view.FindViewById<EditText>(Resource.Id.txtChatMessage);
            mbtnSend = view.FindViewById<Button>(Resource.Id.btnChatSend);
            mbtnSend.Click += SendMessage;
            // Applied now because a SetDisableSend call made before the view existed could only
            // store the flag.
            SetDisableSend(mDisableSend);

            // An unsaved chat has nothing on the server yet, so it neither loads history nor
            // listens for new messages; it shows only the messages passed in or typed.
            if (IsSaved)
            {
                LoadPage(0);
                ListenToChatHub();
                mChatListener = new NewChatReceiver(this);
                LocalBroadcastManager.GetInstance(Activity).RegisterReceiver(mChatListener, new IntentFilter(BroadcastKeys.NewChat));
            }
            return view;
        }

        public override void OnDestroyView()
        {
            // Disposing the subscription detaches this fragment's receiveMessage handler from the
            // shared hub proxy, so it stops touching a destroyed view.
            mHubSubscription?.Dispose();
            mHubSubscription = null;
            if (mChatListener != null)
            {
                LocalBroadcastManager.GetInstance(Activity).UnregisterReceiver(mChatListener);
                mChatListener = null;
            }
            base.OnDestroyView();
        }

        /// <summary>
        /// Closed and cancelled appointments take no new messages: the compose box goes.
        /// </summary>
        public void SetDisableSend(bool pDisable)
        {
            mDisableSend = pDisable;
            if (mllCompose != null)
            {
                mllCompose.Visibility = pDisable ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>
        /// The messages the chat list shows now, in the order shown.
        /// </summary>
        public List<BIChat> GetDisplayedMessages()
        {
            // Returns a copy, so the caller can keep or change it without affecting the shown
            // list.
            return mMessages.ToList();
        }

        /// <summary>
        /// Loads a page of the history (0: the latest messages), then the photos of its photo messages. Page 0 replaces
        /// the list and marks the chat read; later pages go above it.
        /// </summary>
        void LoadPage(int pPage)
        {
            // Activity is read here, on the calling thread, and the captured value is used by the
            // worker for every post back to the UI thread.
            var activity = Activity;
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                var handler = new WebHandler();
                var ret = await handler.GetChatHistory(BookItApp.Auth, mAppointmentId, mConsultationId, pPage);
                // A failed or empty reply changes nothing: the list, page and Earlier button stay
                // as they were.
                if (ret == null || !ret.Success || ret.Messages == null)
                {
                    return;
                }
                activity.RunOnUiThread(() =>
                {
                    // Server messages are sorted oldest first; page 0 replaces the list and a
                    // later page is prepended, e.g. loading page 1 puts its 20 older messages
                    // above the current ones.
                    var older = ret.Messages.OrderBy(x => x.SentOn).ToList();
                    if (pPage == 0)
                    {
                        mMessages = older;
                    }
                    else
                    {
                        mMessages.InsertRange(0, older);
                    }
                    mPage = pPage;
                    mHasMorePages = ret.Messages.Count == PAGE_SIZE;
                    mbtnEarlier.Visibility = mHasMorePages ? ViewStates.Visible : ViewStates.Gone;
                    RefreshList();
                });
                if (pPage == 0)
                {
                    // Only page 0 is marked read, after its list update has been queued, because
                    // only that page holds the latest messages.
                    await handler.UpdateLastReadFor(BookItApp.Auth, mAppointmentId ?? 0, mConsultationId ?? 0);
                }
                // Photos are fetched one at a time, skipping messages whose bitmap is already
                // cached, so reloading page 0 does not fetch them again; a failed fetch leaves
                // that row without a photo.
                foreach (var chat in ret.Messages.Where(x => x.HasBinaryContent && !mPhotos.ContainsKey(x.MessageGuid)))
                {
                    var content = await handler.GetBinaryContentFor(BookItApp.Auth, chat.MessageGuid, mAppointmentId ?? 0, mConsultationId ?? 0);
                    if (content != null && content.Success && content.BinaryContent != null)
                    {
                        var bitmap = BitmapFactory.DecodeByteArray(content.BinaryContent, 0, content.BinaryContent.Length);
                        activity.RunOnUiThread(() =>
                        {
                            mPhotos[chat.MessageGuid] = bitmap;
                            mPhotoData[chat.MessageGuid] = content.BinaryContent;
                            RefreshList();
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Messages of this chat that the hub delivers ("receiveMessage") are added as they come; the chat hub is
        /// connected first when the app has not done it yet.
        /// </summary>
        void ListenToChatHub()
        {
            var activity = Activity;
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                try
                {
                    if (BookItApp.ChatHubProxy == null)
                    {
                        // The hub is connected here only if the app has no proxy yet; if it still
                        // has none afterwards, no handler is added and new messages arrive only
                        // through the NewChat broadcast.
                        await BookItApp.ConnectToChatHub();
                    }
                    var proxy = BookItApp.ChatHubProxy;
                    if (proxy == null)
                    {
                        return;
                    }
                    mHubSubscription = proxy.On<long, long, BIChat>("receiveMessage", (appointmentId, consultationId, chat) =>
                    {
                        // Hub messages for every chat arrive here; only those whose two ids match
                        // this chat, with null ids compared as 0, are appended and marked read.
                        if (appointmentId == (mAppointmentId ?? 0) && consultationId == (mConsultationId ?? 0))
                        {
                            activity.RunOnUiThread(() =>
                            {
                                mMessages.Add(chat);
                                RefreshList();
                            });
                            // The task is discarded, so the hub callback does not wait for the
                            // server.
                            _ = new WebHandler().UpdateLastReadFor(BookItApp.Auth, appointmentId, consultationId);
                        }
                    });
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Sends the typed message through the chat hub and adds the stored message to the list. Before the
        /// consultation exists, the message only joins the list.
        /// </summary>
        void SendMessage(object sender, EventArgs e)
        {
            var text = mtxtMessage.Text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!IsSaved)
            {
                // Before a save nothing is sent: the message is kept locally, stamped with the
                // signed-in user's id and the device clock.
                mMessages.Add(new BIChat { FromUserId = BookItApp.Auth.UserId, Message = text, SentOn = DateTime.Now });
                mtxtMessage.Text = "";
                RefreshList();
                return;
            }

            var activity = Activity;
            // The button stays disabled until the hub replies, so a second tap cannot send the
            // same text twice.
            mbtnSend.Enabled = false;
            ThreadPool.QueueUserWorkItem(async (state) =>
            {
                BIChat sent = null;
                try
                {
                    if (BookItApp.ChatHubProxy == null)
                    {
                        await BookItApp.ConnectToChatHub();
                    }
                    // The hub returns the stored message, which is appended instead of the typed
                    // text; any failure, including a proxy still missing after the connect
                    // attempt, is tracked and leaves sent null.
                    sent = await BookItApp.ChatHubProxy.Invoke<BIChat>("Send", mAppointmentId ?? 0, mConsultationId ?? 0, text);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
                activity.RunOnUiThread(() =>
                {
                    mbtnSend.Enabled = true;
                    // On failure the typed text stays in the box for another try, and a toast asks
                    // the user to try again later.
                    if (sent != null)
                    {
                        mMessages.Add(sent);
                        mtxtMessage.Text = "";
                        RefreshList();
                    }
                    else
                    {
                        Toast.MakeText(activity, BookItCore.AppLocalization.Messages.common_pleaseTryAgainLater, ToastLength.Short).Show();
                    }
                });
            });
        }

        /// <summary>
        /// Does nothing when the list or its adapter is not there yet, e.g. before OnCreateView.
        /// </summary>
        void RefreshList()
        {
            (mlvMessages?.Adapter as ChatAdapter)?.NotifyDataSetChanged();
        }

        /// <summary>A NewChat broadcast (the chat push) for this chat reloads its latest page.</summary>
        private class NewChatReceiver : BroadcastReceiver
        {
            private ChatFragment mFragment;

            public NewChatReceiver(ChatFragment pFragment)
            {
                mFragment = pFragment;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                // The extras default to 0 when absent, matching this chat's null ids; a match
                // reloads page 0, which replaces the list and marks it read.
                long apptId = intent.GetLongExtra("appointmentId", 0);
                long consultId = intent.GetLongExtra("consultId", 0);
                if (apptId == (mFragment.mAppointmentId ?? 0) && consultId == (mFragment.mConsultationId ?? 0))
                {
                    mFragment.LoadPage(0);
                }
            }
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
                // Recycled rows are reused; every field, including the photo's visibility, is set
                // on each bind so nothing from an earlier message remains.
                View view = convertView ?? mFragment.Activity.LayoutInflater.Inflate(Resource.Layout.item_chat, null);

                // Messages from the recipient carry the recipient's name; the others are the signed-in user's.
                view.FindViewById<TextView>(Resource.Id.tvChatFrom).Text = chat.FromUserId == mFragment.mRecipient?.UserId ? mFragment.mRecipient.GetFullName() : BookItApp.CurrentUser?.GetFullName();
                view.FindViewById<TextView>(Resource.Id.tvChatMessage).Text = chat.Message;
                view.FindViewById<TextView>(Resource.Id.tvChatTime).Text = StringFormatHelper.GetActivityDateFormat(chat.SentOn);
                var photo = view.FindViewById<ImageView>(Resource.Id.ivChatPhoto);
                Bitmap bitmap;
                if (chat.HasBinaryContent && mFragment.mPhotos.TryGetValue(chat.MessageGuid, out bitmap))
                {
                    photo.SetImageBitmap(bitmap);
                    photo.Visibility = ViewStates.Visible;
                }
                else
                {
                    photo.Visibility = ViewStates.Gone;
                }

                return view;
            }
        }
    }
}
