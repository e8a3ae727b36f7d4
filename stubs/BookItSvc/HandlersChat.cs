// Stand-in for the booking server (BookItSvc.svc) and its chat host, written from the apps' calls: the chat store (one chat
// per appointment and per consultation, seeded from seed.json's "Chats"), its service calls, the two hubs the apps keep
// open (LannenixHub: chat; LannenixAppointmentHub: live appointment changes) and the broadcast of appointment changes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TelleLio.Models.Enums;
using TelleLio.Models.Models;
using TelleLio.Models.RequestModels.Impl;

namespace BookItSvc
{
    /// <summary>A message of the chat of an appointment (AppointmentId) or of a consultation (ConsultationId), 0 for the other.</summary>
    public class ChatMessage
    {
        public long AppointmentId;
        public long ConsultationId;
        public BIChat Chat;
        public byte[] Photo;
    }

    public partial class Handlers
    {
        const int ChatPageSize = 20;
        public const string ChatHub = "LannenixHub";
        public const string AppointmentHub = "LannenixAppointmentHub";

        readonly List<ChatMessage> mChats = new List<ChatMessage>();
        /// <summary>When each user last read each chat: (user, appointment, consultation).</summary>
        readonly Dictionary<(long, long, long), DateTime> mLastRead = new Dictionary<(long, long, long), DateTime>();
        SignalRHost mHubs;

        void AddChat()
        {
            var today = DateTime.Today;
            foreach (JObject o in S.Seed["Chats"] as JArray ?? new JArray())
            {
                var photo = (string)o["Photo"];
                mChats.Add(new ChatMessage
                {
                    AppointmentId = (long?)o["AppointmentId"] ?? 0,
                    ConsultationId = (long?)o["ConsultationId"] ?? 0,
                    Photo = photo == null ? null : Convert.FromBase64String(photo),
                    Chat = new BIChat
                    {
                        FromUserId = (long)o["FromUserId"],
                        Message = (string)o["Message"],
                        SentOn = today.AddDays((int?)o["DayOffset"] ?? 0) + TimeSpan.Parse((string)o["Time"]),
                        MessageGuid = Guid.NewGuid(),
                        HasBinaryContent = photo != null,
                    },
                });
            }

            Methods["GetChatHistory"] = c => Authed<BIChatReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetChatHistoryRequest>();
                ret.Messages = Chat(req.AppointmentId ?? 0, req.ConsultId ?? 0).OrderByDescending(x => x.Chat.SentOn)
                    .Skip(req.Page * ChatPageSize).Take(ChatPageSize).Select(x => x.Chat).ToList();
            });

            Methods["UpdateLastReadFor"] = c => Authed<BIAppointmentChatReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetAppointmentChatRequest>();
                mLastRead[(acc.User.UserId, req.AppointmentId, req.ConsultationId)] = DateTime.Now;
            });

            Methods["GetBinaryContentFor"] = c => Authed<BIAppointmentChatReturn>(c, (acc, ret) =>
            {
                var req = c.Read<GetAppointmentChatRequest>();
                var message = Chat(req.AppointmentId, req.ConsultationId).FirstOrDefault(x => x.Chat.MessageGuid == req.MessageGuid);
                if (message?.Photo == null)
                    Fail(ret, ReturnCodes.NotFound.ToString(), "This photo no longer exists.");
                else
                    ret.BinaryContent = message.Photo;
            });

            Methods["GetConfirmedAppointmentChats"] = c => Authed<BIAppointmentChatReturn>(c, (acc, ret) =>
            {
                ret.AppointmentChats = S.Appointments.Where(a => (acc.IsStaff || a.CustomerId == acc.User.UserId) && IsOpen(a) && IsUpcoming(a))
                    .Select(a => ChatSummary(acc, a.AppointmentId, 0, acc.User.UserId == a.CustomerId ? a.EmployeeId : a.CustomerId)).ToList();
                ret.ConsultationChats = S.Consultations.Where(x => acc.IsStaff || x.Customer.UserId == acc.User.UserId)
                    .Select(x => ChatSummary(acc, 0, x.ServiceConsultationId,
                        acc.User.UserId == x.Customer.UserId ? x.SelectedEmployee.EmployeeId : x.Customer.UserId)).ToList();
            });
        }

        /// <summary>A chat's messages; a consultation's also holds those that came with its request.</summary>
        IEnumerable<ChatMessage> Chat(long pAppointmentId, long pConsultationId)
        {
            var consult = pAppointmentId == 0 ? S.Consultations.FirstOrDefault(x => x.ServiceConsultationId == pConsultationId) : null;
            return mChats.Where(x => x.AppointmentId == pAppointmentId && x.ConsultationId == pConsultationId)
                .Concat((consult?.Messages ?? new List<BIChat>()).Select(x => new ChatMessage { ConsultationId = pConsultationId, Chat = x }));
        }

        BIAppointmentChat ChatSummary(Account pAcc, long pAppointmentId, long pConsultationId, long pOtherUserId)
        {
            var messages = Chat(pAppointmentId, pConsultationId).OrderBy(x => x.Chat.SentOn).ToList();
            mLastRead.TryGetValue((pAcc.User.UserId, pAppointmentId, pConsultationId), out var lastRead);
            var last = messages.LastOrDefault();
            return new BIAppointmentChat
            {
                AppointmentId = pAppointmentId,
                ServiceConsultationId = pConsultationId,
                Name = S.Account(pOtherUserId)?.Name,
                LastMessage = last?.Chat.Message,
                LastMessageOn = last?.Chat.SentOn ?? default,
                UnreadCount = messages.Count(x => x.Chat.FromUserId != pAcc.User.UserId && x.Chat.SentOn > lastRead),
            };
        }

        /// <summary>The client and the staff member of a chat.</summary>
        (long Client, long Staff) ChatParties(long pAppointmentId, long pConsultationId)
        {
            var appt = S.Appointment(pAppointmentId);
            if (appt != null)
                return (appt.CustomerId, appt.EmployeeId);
            var consult = S.Consultations.FirstOrDefault(x => x.ServiceConsultationId == pConsultationId);
            return consult == null ? (0, 0) : (consult.Customer.UserId, consult.SelectedEmployee.EmployeeId);
        }

        /// <summary>Serves the two hubs on pHubs: their methods run here, on the store.</summary>
        public void AttachHubs(SignalRHost pHubs)
        {
            mHubs = pHubs;
            pHubs.Invoke = (client, hub, method, args) =>
            {
                var acc = S.FindUser(client.CompanyId, client.UserName);
                if (acc == null)
                    throw new InvalidOperationException("Unknown user.");
                if (string.Equals(hub, AppointmentHub, StringComparison.OrdinalIgnoreCase) && method == "Connect")
                {
                    client.AppointmentCompanyId = (long)args[0];
                    return null;
                }
                if (!string.Equals(hub, ChatHub, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("No hub " + hub + ".");
                switch (method)
                {
                    case "Connect":
                        client.OnlineUserId = acc.User.UserId;
                        return null;
                    case "Disconnect":
                        client.OnlineUserId = 0;
                        return null;
                    case "CtxIsOnline":
                        return pHubs.Clients(ChatHub).Any(x => x.Id == (string)args[0] && x.OnlineUserId != 0);
                    case "IsOnline":
                        return pHubs.Clients(ChatHub).Any(x => x.OnlineUserId == (long)args[0]);
                    case "Send":
                        return SendChat(acc, (long)args[0], (long)args[1], (string)args[2]);
                }
                throw new InvalidOperationException("No method " + method + " on " + hub + ".");
            };
        }

        /// <summary>Stores a message from pAcc and delivers it ("receiveMessage") to the other party's connections.</summary>
        BIChat SendChat(Account pAcc, long pAppointmentId, long pConsultationId, string pMessage)
        {
            var parties = ChatParties(pAppointmentId, pConsultationId);
            if (parties.Client == 0)
                throw new InvalidOperationException("This chat no longer exists.");
            var chat = new BIChat { FromUserId = pAcc.User.UserId, Message = pMessage, SentOn = DateTime.Now, MessageGuid = Guid.NewGuid() };
            mChats.Add(new ChatMessage { AppointmentId = pAppointmentId, ConsultationId = pConsultationId, Chat = chat });
            mLastRead[(pAcc.User.UserId, pAppointmentId, pConsultationId)] = chat.SentOn;
            var other = pAcc.User.UserId == parties.Client ? parties.Staff : parties.Client;
            foreach (var client in mHubs.Clients(ChatHub).Where(x => x.OnlineUserId == other))
                mHubs.Call(client, ChatHub, "receiveMessage", pAppointmentId, pConsultationId, chat);
            return chat;
        }

        /// <summary>What of each appointment a change is told by: status, arrival, check-in, time, staff.</summary>
        public Dictionary<long, string> AppointmentStates() =>
            S.Appointments.ToDictionary(a => a.AppointmentId, State);

        static string State(BIAppointment a) =>
            string.Join("|", a.StatusId, a.ArrivalReceived, a.CheckedIn, a.AppointmentDate, a.StartTime, a.EmployeeId, a.Paid);

        /// <summary>
        /// After a service call: each appointment that is new or changed since pBefore goes out as "broadcastMessage"
        /// (appointment, activity, user name) to the appointment hub's connections of its company.
        /// </summary>
        public void BroadcastChanges(Dictionary<long, string> pBefore, Call pCall)
        {
            if (mHubs == null)
                return;
            foreach (var a in S.Appointments)
            {
                pBefore.TryGetValue(a.AppointmentId, out var before);
                if (before == State(a))
                    continue;
                var activity = Activity(before?.Split('|'), a);
                S.Fill(a);
                var by = S.FindUser((long?)pCall.Req["CompanyId"] ?? 0, (string)pCall.Req["UserName"]);
                foreach (var client in mHubs.Clients(AppointmentHub).Where(x => x.AppointmentCompanyId == a.CompanyId))
                    mHubs.Call(client, AppointmentHub, "broadcastMessage", a, activity, by?.Name);
            }
        }

        /// <summary>The AppointmentActivityType of a change; from 12 on, 12 plus the sub-status reached (arrived, checked in).</summary>
        static int Activity(string[] pBefore, BIAppointment a)
        {
            if (pBefore == null)
                return (int)(a.StatusId == AppointmentStatus.Requested ? AppointmentActivityType.Requested : AppointmentActivityType.Booked);
            var wasRequested = pBefore[0] == AppointmentStatus.Requested.ToString();
            if (a.StatusId.ToString() != pBefore[0])
            {
                if (a.StatusId == AppointmentStatus.Cancelled)
                    return (int)(wasRequested ? AppointmentActivityType.RequestCancelled : AppointmentActivityType.Cancelled);
                if (a.StatusId == AppointmentStatus.Complete)
                    return (int)AppointmentActivityType.Completed;
                if (wasRequested && a.StatusId == AppointmentStatus.Booked)
                    return (int)AppointmentActivityType.RequestConfirmed;
            }
            if (a.CheckedIn.ToString() != pBefore[2] && a.CheckedIn)
                return 12 + 6;
            if (a.ArrivalReceived.ToString() != pBefore[1] && a.ArrivalReceived)
                return 12 + 5;
            return (int)(a.StatusId == AppointmentStatus.Requested ? AppointmentActivityType.RequestEdited : AppointmentActivityType.ConfirmedEdited);
        }
    }
}
