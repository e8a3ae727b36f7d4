// Stand-in for the chat host's ASP.NET SignalR 2.x server: the wire protocol that Microsoft.AspNet.SignalR.Client 2.4.2
// (the apps' HubConnection) speaks, written from what that client sends and expects. One transport, long polling:
// negotiate, connect, start, send, poll, reconnect, ping and abort under /signalr (the client's default path below
// the hub endpoint). The other transports are refused at connect, so the client's automatic transport falls back to
// long polling. Hub calls ({"H","M","A","I"} posted to send) go to Invoke; calls to the client's hub methods are
// queued per connection and handed over at its next poll.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookItSvc
{
    /// <summary>One client connection: its hubs, who it is (from the Company and username headers) and its queue.</summary>
    public class HubClient
    {
        public string Id;
        public List<string> Hubs = new List<string>();
        public long CompanyId;
        public string UserName;
        /// <summary>The user this connection belongs to once it called the chat hub's Connect (0: not online).</summary>
        public long OnlineUserId;
        /// <summary>The company whose appointment changes this connection receives (appointment hub's Connect).</summary>
        public long? AppointmentCompanyId;
        internal readonly List<(long Id, JToken Message)> Queue = new List<(long, JToken)>();
        internal long LastId;
        internal SemaphoreSlim Signal = new SemaphoreSlim(0);
        internal DateTime LastSeen = DateTime.UtcNow;
    }

    public class SignalRHost
    {
        readonly object mLock;
        readonly Dictionary<string, HubClient> mClients = new Dictionary<string, HubClient>();
        static readonly TimeSpan PollTimeout = TimeSpan.FromSeconds(10);
        /// <summary>A connection that has not polled for this long is gone (its device stopped without an abort).</summary>
        static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(40);

        /// <summary>Runs a hub method (hub, method, arguments) for a connection and returns its result; called under the lock.</summary>
        public Func<HubClient, string, string, JArray, object> Invoke;

        public SignalRHost(object pLock)
        {
            mLock = pLock;
        }

        public List<HubClient> Clients(string pHub)
        {
            lock (mClients)
            {
                foreach (var gone in mClients.Values.Where(c => DateTime.UtcNow - c.LastSeen > DisconnectTimeout).ToList())
                    mClients.Remove(gone.Id);
                return mClients.Values.Where(c => c.Hubs.Contains(pHub, StringComparer.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>Queues a call of the client-side hub method pMethod for the connection; its next poll carries it.</summary>
        public void Call(HubClient pClient, string pHub, string pMethod, params object[] pArgs)
        {
            var message = new JObject
            {
                ["H"] = pHub,
                ["M"] = pMethod,
                ["A"] = JArray.FromObject(pArgs, JsonSerializer.Create(Json.Reply)),
            };
            lock (pClient.Queue)
            {
                pClient.Queue.Add((++pClient.LastId, message));
            }
            pClient.Signal.Release();
        }

        public void Map(WebApplication pApp)
        {
            pApp.MapGet("/signalr/negotiate", (HttpContext ctx) =>
            {
                var client = new HubClient { Id = Guid.NewGuid().ToString() };
                var hubs = JArray.Parse(ctx.Request.Query["connectionData"].FirstOrDefault() ?? "[]");
                client.Hubs = hubs.Select(h => (string)h["Name"] ?? (string)h["name"]).ToList();
                Identify(client, ctx);
                lock (mClients) mClients[client.Id] = client;
                return Reply(new JObject
                {
                    ["Url"] = "/signalr",
                    ["ConnectionToken"] = client.Id,
                    ["ConnectionId"] = client.Id,
                    ["KeepAliveTimeout"] = null,
                    ["DisconnectTimeout"] = 30.0,
                    ["ConnectionTimeout"] = 110.0,
                    ["TryWebSockets"] = false,
                    ["ProtocolVersion"] = ctx.Request.Query["clientProtocol"].FirstOrDefault() ?? "1.5",
                    ["TransportConnectTimeout"] = 5.0,
                    ["LongPollDelay"] = 0.0,
                });
            });
            pApp.MapMethods("/signalr/connect", new[] { "GET", "POST" }, (HttpContext ctx) =>
            {
                var client = Find(ctx);
                if (client == null || ctx.Request.Query["transport"] != "longPolling")
                    return Results.NotFound();
                return Reply(new JObject { ["C"] = Cursor(client), ["S"] = 1, ["M"] = new JArray() });
            });
            pApp.MapMethods("/signalr/start", new[] { "GET", "POST" }, (HttpContext ctx) =>
                Find(ctx) == null ? Results.NotFound() : Reply(new JObject { ["Response"] = "started" }));
            pApp.MapMethods("/signalr/ping", new[] { "GET", "POST" }, () => Reply(new JObject { ["Response"] = "pong" }));
            // Cast, so that the reply is written (a bare method group would be taken as a RequestDelegate).
            pApp.MapMethods("/signalr/poll", new[] { "GET", "POST" }, (Func<HttpContext, Task<IResult>>)Poll);
            pApp.MapMethods("/signalr/reconnect", new[] { "GET", "POST" }, (Func<HttpContext, Task<IResult>>)Poll);
            pApp.MapPost("/signalr/send", async (HttpContext ctx) =>
            {
                var client = Find(ctx);
                if (client == null)
                    return Results.NotFound();
                // The client posts "data=<call>" form-encoded, without a content type.
                var form = QueryHelpers.ParseQuery(await new StreamReader(ctx.Request.Body).ReadToEndAsync());
                var call = JObject.Parse(form["data"].ToString());
                var reply = new JObject { ["I"] = call["I"] };
                try
                {
                    object result;
                    lock (mLock)
                    {
                        result = Invoke(client, (string)call["H"], (string)call["M"], call["A"] as JArray ?? new JArray());
                    }
                    reply["R"] = result == null ? null : JToken.FromObject(result, JsonSerializer.Create(Json.Reply));
                }
                catch (Exception e)
                {
                    reply["E"] = e.Message;
                }
                return Reply(reply);
            });
            pApp.MapPost("/signalr/abort", (HttpContext ctx) =>
            {
                var client = Find(ctx);
                if (client != null)
                {
                    lock (mClients) mClients.Remove(client.Id);
                    client.Signal.Release();
                }
                return Results.Ok();
            });
        }

        /// <summary>Hands over the queued messages after the client's messageId, waiting up to PollTimeout for one.</summary>
        async Task<IResult> Poll(HttpContext ctx)
        {
            var client = Find(ctx);
            if (client == null)
                return Results.NotFound();
            long.TryParse(ctx.Request.Query["messageId"].FirstOrDefault(), out var after);
            lock (client.Queue)
            {
                client.Queue.RemoveAll(m => m.Id <= after);
            }
            var until = DateTime.UtcNow + PollTimeout;
            while (true)
            {
                lock (client.Queue)
                {
                    client.LastSeen = DateTime.UtcNow;
                    if (client.Queue.Count > 0 || DateTime.UtcNow >= until || Find(ctx) == null)
                        return Reply(new JObject { ["C"] = Cursor(client), ["M"] = new JArray(client.Queue.Select(m => m.Message)) });
                }
                try
                {
                    await client.Signal.WaitAsync(until - DateTime.UtcNow, ctx.RequestAborted);
                }
                catch (OperationCanceledException)
                {
                    return Results.Empty;
                }
            }
        }

        static string Cursor(HubClient pClient)
        {
            lock (pClient.Queue) return pClient.LastId.ToString();
        }

        HubClient Find(HttpContext ctx)
        {
            HubClient client;
            lock (mClients) mClients.TryGetValue(ctx.Request.Query["connectionToken"].FirstOrDefault() ?? "", out client);
            if (client != null)
            {
                client.LastSeen = DateTime.UtcNow;
                Identify(client, ctx);
            }
            return client;
        }

        static void Identify(HubClient pClient, HttpContext ctx)
        {
            long.TryParse(ctx.Request.Headers["Company"].ToString(), out pClient.CompanyId);
            pClient.UserName = ctx.Request.Headers["username"].ToString();
        }

        static IResult Reply(JObject pBody) => Results.Content(pBody.ToString(Formatting.None), "application/json; charset=utf-8");
    }
}
