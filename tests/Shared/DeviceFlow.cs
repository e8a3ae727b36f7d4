using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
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
        readonly string data = Path.Combine(Path.GetTempPath(), "tellelio-flow-" + Guid.NewGuid().ToString("N"));

        /// <summary>The booking server stand-in's service address (its pages are served beside it).</summary>
        protected string Service => service;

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
