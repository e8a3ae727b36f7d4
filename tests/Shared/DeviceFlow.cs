using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace TelleLio.Tests
{
    /// <summary>
    /// An app's jobs as a user runs them: the booking server stand-in on a free loopback port, and the device
    /// program running the app with a script of commands. Shared by the two apps' test projects.
    /// </summary>
    public abstract class DeviceFlow : IDisposable
    {
        readonly string app;
        readonly Process server;
        readonly string service;
        /// <summary>The device's folder (the app's files and database), kept between the runs of one test.</summary>
        protected readonly string data = Path.Combine(Path.GetTempPath(), "tellelio-flow-" + Guid.NewGuid().ToString("N"));

        /// <summary>The booking server stand-in's service address (its pages are served beside it).</summary>
        protected string Service => service;

        /// <summary>
        /// The seed's appointments stand at fixed hours of today, and a client's upcoming ones are those still ahead:
        /// the server and the device run in the time zone where this test run starts between 7 and 8 a.m.
        /// </summary>
        static readonly string Zone = ZoneAtSeven();

        static string ZoneAtSeven()
        {
            int hoursEast = (7 - DateTime.UtcNow.Hour + 24) % 24;
            if (hoursEast > 14) hoursEast -= 24;
            return hoursEast == 0 ? "Etc/GMT" : "Etc/GMT" + (hoursEast > 0 ? "-" : "+") + Math.Abs(hoursEast);
        }

        /// <summary>Today on the device and the server.</summary>
        protected static DateTime Today => TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, Zone).Date;

        protected DeviceFlow(string app)
        {
            this.app = app;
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

        /// <summary>The screen printed after command n (0: after the start), with the app's log lines left out.</summary>
        protected static string Screen(string output, int n)
        {
            var screens = ("\n" + output).Split("\n> ");
            var lines = screens[n].Split('\n').SkipWhile(l => !l.StartsWith("== "));
            return string.Join("\n", lines);
        }

        /// <summary>Starts the app on the device (its folder kept between runs of one test), runs the commands, quits.</summary>
        protected string Device(params string[] commands)
        {
            var device = Start("Device", app + " --service " + service + " --data " + data);
            device.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            device.StandardInput.Close();
            var output = device.StandardOutput.ReadToEndAsync();
            Assert.True(device.WaitForExit(180000), "the device did not finish");
            return output.Result;
        }

        /// <summary>
        /// Starts an app on a device of its own (its own folder) that keeps reading commands while other devices run:
        /// for jobs of two devices against one server.
        /// </summary>
        protected OpenDevice StartDevice(string pApp)
        {
            var folder = data + "-" + pApp;
            return new OpenDevice(Start("Device", pApp + " --service " + service + " --data " + folder), folder);
        }

        /// <summary>A running device: Run sends commands and returns once the screen after the last one is printed.</summary>
        protected sealed class OpenDevice : IDisposable
        {
            readonly Process process;
            readonly string folder;
            readonly StringBuilder output = new StringBuilder();
            int sent;

            internal OpenDevice(Process pProcess, string pFolder)
            {
                process = pProcess;
                folder = pFolder;
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
                process.BeginOutputReadLine();
            }

            /// <summary>All the device printed so far (read screens with Screen(Output, n)).</summary>
            public string Output { get { lock (output) return output.ToString(); } }

            public void Run(params string[] commands)
            {
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Flush();
                sent += commands.Length;
                var end = DateTime.UtcNow.AddSeconds(180);
                var length = -1;
                var quietSince = DateTime.UtcNow;
                while (DateTime.UtcNow < end)
                {
                    var text = Output;
                    if (text.Length != length)
                    {
                        length = text.Length;
                        quietSince = DateTime.UtcNow;
                    }
                    else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(500))
                    {
                        var screens = ("\n" + text).Split("\n> ");
                        if (screens.Length > sent && screens[sent].Contains("\n== ")) return;
                    }
                    Thread.Sleep(100);
                }
                throw new TimeoutException("the device did not finish its commands");
            }

            public void Dispose()
            {
                process.StandardInput.Write("quit\n");
                process.StandardInput.Close();
                if (!process.WaitForExit(30000)) process.Kill(true);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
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
            info.Environment["TZ"] = Zone;
            var process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            return process;
        }
    }
}
