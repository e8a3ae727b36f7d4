/*
 * Runs the web client against a loopback HTTP listener that answers every request with the JSON
 * held in reply. It checks what the app does with replies that end the session or report it out of
 * date: the alert shown, how many Ping requests reached the server, the page opened and whether
 * the login survives. The static constructor starts the server once and points the Dev endpoint at
 * it. Each test's constructor saves a fresh login, makes it BookItApp.Auth, starts a blank
 * activity to host dialogs and resets the count. xUnit runs the tests of one class one at a time,
 * so setting the shared reply before each request is enough.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using BookItCore.AppLocalization;
using SharedCore;
using SharedCore.AuthServices;
using SharedCore.Domain;
using SharedCore.WebServices;
using TelleLio.Models.Models;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// Replies of the booking server that end the session or ask for an update, from a small server in the test.
    /// The web client keeps its first endpoint, so one server serves every test.
    /// </summary>
    public class WebServiceBaseTests
    {
        /// <summary>
        /// The server loop reads this on every request, so a test must set it before it sends.
        /// </summary>
        static string reply;
        static int pingRequests;

        static WebServiceBaseTests()
        {
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released for the HttpListener to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    // The loop runs on a pool thread while the test reads the count, so the
                    // increment goes through Interlocked.
                    if (context.Request.Url.AbsolutePath == "/Ping/") Interlocked.Increment(ref pingRequests);
                    var body = Encoding.UTF8.GetBytes(reply);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            SharedConfig.AppEnvironment = AppEnvironment.Dev;
            SharedConfig.DevServiceEndpoint = "http://127.0.0.1:" + port + "/";
        }

        public WebServiceBaseTests()
        {
            Host.NewHome();
            new LocalAuth(Host.PackageName).SaveCredentials("anna", "Secret1", 12, "device-1", 720, "Android",
                new APPUser { UserId = 7, RoleId = 3, AuthToken = "token-7" }, 0);
            BookItApp.Auth = new LocalAuth(Host.PackageName);
            Host.StartBlankActivity();
            // Reset here so each test counts only its own requests.
            pingRequests = 0;
        }

        [Theory]
        [InlineData("Unauthorized", 1)]
        [InlineData("TokenExpired", 2)]
        public async Task SessionEndingReply_AlertsOnce_ThenSignsOutToLogin(string status, int requests)
        {
            reply = "{\"Success\":false,\"Status\":\"" + status + "\",\"UserId\":7}";

            await new WebServiceBase().MakeRequest<SvcReturn>("Ping", "{}", BookItApp.Auth);
            AndroidHost.WaitForIdle();

            // A TokenExpired reply leads to two Ping requests and an Unauthorized reply to one,
            // and in both cases only one dialog is shown.
            Assert.Equal(requests, pingRequests);
            Assert.Equal(status == "Unauthorized" ? Labels.common_something_changed : Labels.common_sessionExpired, AndroidHost.TopDialog?.Title);
            Assert.Single(AndroidHost.Dialogs);

            Assert.True(AndroidHost.PressDialogButton(Labels.common_ok));
            AndroidHost.WaitForIdle();
            Assert.False(new LocalAuth(Host.PackageName).IsLoggedIn());
            Assert.IsType<LoginActivity>(AndroidHost.CurrentActivity);
        }

        [Fact]
        public async Task OutOfDateReply_OpensTheVersionPrompt()
        {
            reply = "{\"Success\":false,\"Status\":\"Error\",\"SubStatus\":\"OutOfDate\",\"UserId\":7}";

            await new WebServiceBase().MakeRequest<SvcReturn>("Ping", "{}", BookItApp.Auth);
            AndroidHost.WaitForIdle();

            // An OutOfDate reply brings no second request and leaves the login saved.
            Assert.Equal(1, pingRequests);
            Assert.IsType<VersionPromptActivity>(AndroidHost.CurrentActivity);
            Assert.True(new LocalAuth(Host.PackageName).IsLoggedIn());
        }
    }
}
