using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace TelleLio.AndroidAdmin.Tests
{
    /// <summary>
    /// The admin app's start and sign-in as a user runs it: the booking server stand-in on a free loopback port,
    /// and the device program driven by a script of commands.
    /// </summary>
    public class AdminFlowTests : IDisposable
    {
        readonly Process server;
        readonly string service;
        readonly string data = Path.Combine(Path.GetTempPath(), "tellelio-flow-" + Guid.NewGuid().ToString("N"));

        public AdminFlowTests()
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
        public void SignInOpensTodaysScheduleTheSavedLoginReturnsAndLogoutLeaves()
        {
            // The schedule comes in the background: a few more looks give a loaded machine time for it.
            var first = Device(new[] { "type txtCompany 1", "type txtLogin owner", "type txtPassword wrong", "tap btnMain",
                "dialog OK", "type txtPassword owner123", "tap btnMain", "dialog No" }.Concat(Enumerable.Repeat("screen", 8)).ToArray());
            Assert.StartsWith("== LoginActivity", Screen(first, 0));
            Assert.Contains("-- dialog: Login failed", Screen(first, 4));
            Assert.Contains("== LoginActivity", Screen(first, 4));
            var home = Screen(first, 16);
            Assert.Contains("== HomeActivity", home);
            Assert.Contains("tv_title ThemeTextView \"Today (4)\"", home);
            Assert.Contains("tv_apptCustomerName ThemeTextView \"Clara Moss\"", home);
            Assert.Contains("tvUser ThemeTextView \"Olivia Grant\"", home);

            var second = Device("screen", "screen", "item left_drawer 2", "dialog OK");
            Assert.Contains("== HomeActivity", Screen(second, 2));
            Assert.Contains("== LoginActivity", Screen(second, 4));

            var third = Device("screen", "screen");
            Assert.Contains("== LoginActivity", Screen(third, 2));
        }

        static readonly string[] SignIn = { "type txtCompany 1", "type txtLogin owner", "type txtPassword owner123", "tap btnMain", "dialog No", "screen", "screen", "screen" };

        [Fact]
        public void ApprovingARequestMovesItFromRequestsToTheSchedule()
        {
            var faridsFacial = new Regex("\"Farid Haddad\"\\s+tv_apptService ThemeTextView \"Classic Facial\"");
            // 9: the Requests tab; 18: Requests again after the approval; 19: the Appointments tab.
            var run = Device(SignIn.Concat(new[] { "item tlControlTabs 1", "item lsvAppointments 0", "screen", "screen",
                "tap btnApprove", "dialog yes", "screen", "screen", "back", "screen", "item tlControlTabs 0" }).ToArray());
            Assert.Matches(faridsFacial, Screen(run, 9));
            Assert.DoesNotMatch(faridsFacial, Screen(run, 18));
            Assert.Contains("\"Clara Moss\"", Screen(run, 18));
            Assert.Matches(faridsFacial, Screen(run, 19));
        }

        [Fact]
        public void CompletingAnAppointmentPaidInCashTakesItOffTodaysSchedule()
        {
            // 10: Clara Moss's 9:00 facial; 12: how the client paid; 13: completed; 16: the schedule.
            var run = Device(SignIn.Concat(new[] { "item lsvAppointments 2", "screen", "tap btnComplete", "dialog Client paid elsewhere",
                "dialog Cash", "screen", "back", "screen" }).ToArray());
            Assert.Contains("tvProfileTitle ThemeTextView \"Clara Moss\"", Screen(run, 10));
            Assert.Contains("-- dialog: How did the client pay $124.30", Screen(run, 12));
            Assert.Contains("tvPageStatus ThemeTextView \"Completed\"", Screen(run, 13));
            var schedule = Screen(run, 16);
            Assert.Contains("tv_title ThemeTextView \"Today (3)\"", schedule);
            Assert.DoesNotContain("Clara Moss", schedule);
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
            var device = Start("Device", "admin --service " + service + " --data " + data);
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
