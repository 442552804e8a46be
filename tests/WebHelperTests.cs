using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace Agilent.SA.Web.Tests
{
    /// <summary>
    /// Points Mono's registry and event log at a temporary folder, writes the stand-in's port under
    /// the first registry path, and starts the stand-in instrument on it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public const string Password = "secret";
        public readonly int Port = FreePort();
        /// <summary>
        /// Nothing listens on SilentPort, so a helper pointed there gets no instrument.
        /// </summary>
        public readonly int SilentPort = FreePort();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Process _standIn;

        public StandInFixture()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Folder, "eventlog"));
            SetPorts(Port, null);
            // The arguments follow StandInInstrument.Main's order: port first, then the control
            // password.
            _standIn = Process.Start(new ProcessStartInfo(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInInstrument.exe"), Port + " " + Password)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            _standIn.StandardOutput.ReadLine(); // printed once it listens
        }

        /// <summary>
        /// Writes InstrumentPort under the first and the second registry path; null removes it.
        /// </summary>
        public static void SetPorts(object first, object second)
        {
            string[] paths = { @"SOFTWARE\Keysight\SA", @"SOFTWARE\AGILENT\SA" };
            object[] values = { first, second };
            // CreateSubKey keeps each key in place, and a null value only deletes InstrumentPort,
            // with no error when it is already missing; SetPorts(null, Port) therefore leaves the
            // first key empty and the second holding Port.
            for (int i = 0; i < 2; i++)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(paths[i]))
                {
                    if (values[i] == null)
                        key.DeleteValue("InstrumentPort", false);
                    else
                        key.SetValue("InstrumentPort", values[i]);
                }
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
            // Deletes, recursively, the registry and event log files written during the run.
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The cases share the helper's port, so they stay in one class, which xunit runs in sequence.
    /// </summary>
    public class WebHelperTests : IClassFixture<StandInFixture>
    {
        private const string Host = "localhost";
        private readonly StandInFixture _fixture;

        public WebHelperTests(StandInFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// A fresh helper reads the registry again.
        /// </summary>
        private class FreshHelper : WebHelper
        {
        }

        [Fact]
        public void PortComesFromTheFirstRegistryPathHoldingADword()
        {
            try
            {
                // The first path holds SilentPort as a DWORD and the second holds the real port,
                // so the three null results show that the second path is not read.
                StandInFixture.SetPorts(_fixture.SilentPort, _fixture.Port);
                WebHelper helper = new FreshHelper();
                Assert.Null(helper.GetWebInstrument(Host));
                Assert.Null(helper.GetFrontPanel(Host));
                Assert.Null(helper.GetHelpDiagnostics(Host));

                // The key stays, without the value.
                StandInFixture.SetPorts(null, _fixture.Port);
                Assert.NotNull(new FreshHelper().GetWebInstrument(Host));

                // Logged; the port is kept, and the next path is not read.
                StandInFixture.SetPorts(_fixture.SilentPort.ToString(), _fixture.SilentPort);
                Assert.NotNull(new FreshHelper().GetWebInstrument(Host));
                // The event log write shows up as at least one file under the redirected eventlog
                // folder.
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(_fixture.Folder, "eventlog"), "*", SearchOption.AllDirectories));
            }
            finally
            {
                // Runs even when an assertion fails, so the later cases are not left pointed at
                // SilentPort.
                StandInFixture.SetPorts(_fixture.Port, null);
                new FreshHelper(); // the other cases use the stand-in's port again
            }
        }

        [Fact]
        public void WebInstrumentAndFrontPanelReachTheInstrument()
        {
            IWebInstrument instrument = WebHelper.Instance.GetWebInstrument(Host);
            Assert.True(instrument.AuthorizeSAControl(StandInFixture.Password));
            Assert.False(instrument.AuthorizeSAControl("wrong"));

            WebHelper.Instance.GetFrontPanel(Host).KeyEntry(KeyType.Single);
            Assert.Contains("Single", instrument.GetResults());
            Assert.NotEmpty(instrument.GetCaptureBytes());
        }

        [Fact]
        public void HelpDiagnosticsReadsThePanelThatAHardkeyOpened()
        {
            IHelpDiagnostics help = WebHelper.Instance.GetHelpDiagnostics(Host);
            IFrontPanel panel = WebHelper.Instance.GetFrontPanel(Host);
            panel.KeyEntry(KeyType.Frequency);
            string frequencyKey = help.SoftKeyName(2);
            panel.KeyEntry(KeyType.Amplitude);
            Assert.Equal("Amplitude", help.CurrentPanelName);
            Assert.NotEqual(frequencyKey, help.SoftKeyName(2));

            string name = help.SoftKeyName(2);
            // The name is resolved to its position on the current panel, position 2 here, before
            // the help id is computed.
            Assert.Equal(help.KeyHelpIdByPosition(2), help.KeyHelpIdByName(name));
            Assert.NotEmpty(help.KeyScpiCommand(2));
            Assert.Equal(help.KeyScpiCommand(2), help.KeyScpiCommand(name));

            // A disabled position cannot be activated; enabling it again afterwards restores the
            // shared state for other cases.
            help.Enable(3, false);
            help.Activate(3);
            Assert.False(help.IsSoftkeySelected(3));
            help.Enable(3, true);
            help.Activate(3);
            Assert.True(help.IsSoftkeySelected(3));
        }
    }
}
