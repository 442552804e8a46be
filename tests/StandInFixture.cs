using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;

namespace Agilent.SA.Web.Tests
{
    /// <summary>
    /// Points Mono's registry and event log at a temporary folder, writes the stand-in's port under
    /// the first registry path, and starts the stand-in instrument on that port.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string Password = "secret";
        public const string FirstPath = @"SOFTWARE\Keysight\SA";
        public const string SecondPath = @"SOFTWARE\AGILENT\SA";

        public readonly int Port = FreePort();
        /// <summary>
        /// A port on which nothing listens.
        /// </summary>
        public readonly int SilentPort = FreePort();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Process _standIn;

        public StandInFixture()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Folder, "eventlog"));
            SetPort(FirstPath, Port);
            _standIn = Process.Start(new ProcessStartInfo(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInInstrument.exe"), Port + " " + Password)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The stand-in prints one line once it listens.
            _standIn.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Writes the InstrumentPort value under the path, or removes it when value is null.
        /// </summary>
        public static void SetPort(string path, object value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path))
            {
                if (value == null)
                    key.DeleteValue("InstrumentPort", false);
                else
                    key.SetValue("InstrumentPort", value);
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _standIn.Kill();
            Directory.Delete(Folder, true);
        }
    }
}
