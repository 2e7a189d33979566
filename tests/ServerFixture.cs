/*
 * Launches the state server executable under mono as a separate process on a loopback port, waits
 * until it accepts TCP connections, and hands out remoting proxies to its service object.
 * ServerFixture makes one such process for the whole test collection, sets SYDAVAN_SERVER in this
 * process so client code connects to it, and kills the process on disposal. Assembly-wide
 * parallelization is off, so tests that share this one server and the process-wide variable run
 * one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sydavan.StateServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sydavan.Tests
{
    /// <summary>Starts the stand-in server as its own process (mono SydavanServer.exe) on a free port.</summary>
    public sealed class ServerProcess : IDisposable
    {
        public readonly Process Process;
        public readonly int Port;

        public ServerProcess(params string[] args)
        {
            // The port is picked before launch and passed to the child only through
            // SYDAVAN_SERVER.
            Port = FreePort();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(StateServerService).Assembly.Location), "SydavanServer.exe");
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["SYDAVAN_SERVER"] = "localhost:" + Port;
            Process = Process.Start(psi);
            // Polls up to 100 times, 100 ms apart (about 10 seconds), until a TCP connect
            // succeeds; the probe connection is closed at once.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("stand-in server did not start");
        }

        /// <summary>Points this test process at the server.</summary>
        public void Use()
        {
            Environment.SetEnvironmentVariable("SYDAVAN_SERVER", "localhost:" + Port);
        }

        public StateServerService Service
        {
            get { return (StateServerService)Activator.GetObject(typeof(StateServerService), "tcp://localhost:" + Port + "/" + ServerAddress.ObjectName); }
        }

        public void Dispose()
        {
            // A process that has already exited throws InvalidOperationException, which is
            // ignored; the wait is capped at 5 seconds.
            try { Process.Kill(); Process.WaitForExit(5000); } catch (InvalidOperationException) { }
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>One stand-in server for the whole test run; each test class joins with [Collection("server")].</summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// The field initializer starts the server before the constructor body calls Use.
        /// </summary>
        public readonly ServerProcess Server = new ServerProcess();

        public ServerFixture() { Server.Use(); }

        public void Dispose() { Server.Dispose(); }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
