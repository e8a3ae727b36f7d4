// Stand-in for the booking server (BookItSvc.svc), written from the apps' calls in SharedCore/WebServices.
// Run: dotnet run --project stubs/BookItSvc -- --urls http://127.0.0.1:PORT [--MinAppVersion 2.0]
// Test logins (business id 1) are listed in README.md.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BookItSvc
{
    public class Call
    {
        public JObject Req;
        /// <summary>The wrapper's value as sent, for methods whose request is a plain value (a number).</summary>
        public JToken Value;
        public HttpContext Http;

        public T Read<T>() => Req.ToObject<T>(Json.Reader);
        public string Header(string pName) => Http.Request.Headers[pName].ToString();
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"), app.Configuration["MinAppVersion"]);
            var handlers = new Handlers(store);
            var hubs = new SignalRHost(store);
            handlers.AttachHubs(hubs);
            hubs.Map(app);

            // The apps post {"<Wrapper>": {...}} to <ServiceEndpoint><Method>/; the wrapper's name varies by method.
            app.MapPost("/BookItSvc.svc/{method}", async (HttpContext ctx, string method) =>
            {
                if (!handlers.Methods.TryGetValue(method, out var handler))
                    return Results.NotFound();
                Call call;
                if (ctx.Request.HasFormContentType)
                {
                    // An upload (MakeUploadRequest): its fields, and each file in base64 under its field name.
                    var form = await ctx.Request.ReadFormAsync();
                    var fields = new JObject(form.Select(f => new JProperty(f.Key, f.Value.ToString())));
                    foreach (var file in form.Files)
                    {
                        using var bytes = new MemoryStream();
                        await file.CopyToAsync(bytes);
                        fields[file.Name] = Convert.ToBase64String(bytes.ToArray());
                    }
                    call = new Call { Req = fields, Http = ctx };
                }
                else
                {
                    var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                    var wrapper = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                    var value = wrapper.Properties().FirstOrDefault()?.Value;
                    call = new Call { Req = value as JObject ?? new JObject(), Value = value, Http = ctx };
                }
                object reply;
                lock (store)
                {
                    var before = handlers.AppointmentStates();
                    reply = handler(call);
                    handlers.BroadcastChanges(before, call);
                }
                return Results.Content(JsonConvert.SerializeObject(reply, Json.Reply), "application/json; charset=utf-8");
            });
            handlers.MapPayPalPages(app);
            app.Run();
        }
    }
}
