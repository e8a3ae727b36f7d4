using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace TelleLio.AndroidNS.Tests
{
    /// <summary>
    /// The customer app's sign-in and booking as a user runs them: the booking server stand-in on a free loopback
    /// port, and the device program driven by a script of commands.
    /// </summary>
    public class CustomerFlowTests : IDisposable
    {
        static readonly string[] SignIn = { "tap btnLandingLogin", "type txtCompany 1", "type txtLogin clara", "type txtPassword clara123", "tap btnLogin" };

        readonly Process server;
        readonly string service;
        readonly string data = Path.Combine(Path.GetTempPath(), "tellelio-flow-" + Guid.NewGuid().ToString("N"));

        public CustomerFlowTests()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            service = "http://127.0.0.1:" + port + "/BookItSvc.svc/";
            server = Start("BookItSvc", "--urls http://127.0.0.1:" + port);
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            using var client = new HttpClient();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    var reply = client.PostAsync(service + "CheckVersion/", new StringContent("{\"req\":{\"CompanyId\":0}}")).Result;
                    if (reply.IsSuccessStatusCode) return;
                }
                catch (AggregateException) { }
                Thread.Sleep(300);
            }
            throw new TimeoutException("the booking server stand-in did not start");
        }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill(true);
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }

        [Fact]
        public void SignInShowsHomeWithTheClientsUpcomingAppointments()
        {
            // The appointments come in the background: a few more looks give a loaded machine time for them.
            var output = Device(SignIn.Concat(Enumerable.Repeat("screen", 6)).ToArray());
            Assert.StartsWith("== LandingActivity", Screen(output, 0));
            var home = Screen(output, 11);
            Assert.Contains("== HomeActivity", home);
            Assert.Contains("tvRowText ThemeTextView \"Deep Tissue Massage\"", home);
            Assert.Contains(" · Ben N. · Uptown\"", home);
        }

        [Fact]
        public void BookingThroughTheWizardShowsInTheClientsAppointments()
        {
            // Service (Classic Facial) -> staff (Anna) -> tomorrow at 10:00 -> review -> book; each step waits for its data.
            var steps = new[] { "tap tabAppointments", "tap btnBookAppointment", "item lvCategories 0", "item lvItems 1",
                "item lvAWStaffSelector 2", "tap ivNextDay", "item lvTimes 2", "tap btnBook", "tap btnResultDone" };
            var commands = SignIn.Concat(Enumerable.Repeat("screen", 4))
                .Concat(steps.SelectMany(c => new[] { c, "screen", "screen" })).ToArray();
            var output = Device(commands);
            var review = Screen(output, commands.Length - 6);
            Assert.Contains("tvWhoDetail ThemeTextView \"Anna\"", review);
            Assert.Contains("btnBook LoadingButton \"Book\"", review);
            Assert.Contains("tvResultMessage ThemeTextView \"Your appointment is booked.\"", Screen(output, commands.Length - 3));
            var booked = DateTime.Today.AddDays(1).ToString("dddd, MMMM d", CultureInfo.InvariantCulture) + " 10:00 AM - Downtown";
            Assert.Contains("tvRowDetail ThemeTextView \"" + booked + "\"", Screen(output, commands.Length));
        }

        /// <summary>The screen printed after command n (0: after the start), with the app's log lines left out.</summary>
        static string Screen(string output, int n)
        {
            var screens = ("\n" + output).Split("\n> ");
            var lines = screens[n].Split('\n').SkipWhile(l => !l.StartsWith("== "));
            return string.Join("\n", lines);
        }

        string Device(params string[] commands)
        {
            var device = Start("Device", "customer --service " + service + " --data " + data);
            device.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            device.StandardInput.Close();
            var output = device.StandardOutput.ReadToEndAsync();
            Assert.True(device.WaitForExit(180000), "the device did not finish");
            return output.Result;
        }

        static Process Start(string program, string arguments)
        {
            var baseDir = new DirectoryInfo(AppContext.BaseDirectory);
            var root = baseDir;
            while (!File.Exists(Path.Combine(root.FullName, "TelleLio.sln"))) root = root.Parent;
            var dir = Path.Combine(root.FullName, "stubs", program, "bin", baseDir.Parent.Name, baseDir.Name);
            var info = new ProcessStartInfo("dotnet", Path.Combine(dir, program + ".dll") + " " + arguments)
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            var process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            return process;
        }
    }
}
