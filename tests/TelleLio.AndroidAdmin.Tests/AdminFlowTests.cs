using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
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
