using System.IO;
using Xunit;

namespace Agilent.SA.Web.Tests
{
    /// <summary>
    /// Runs against the stand-in instrument. The cases share the helper's port, so they stay in one
    /// class and do not run in parallel.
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
        /// Builds a fresh helper that reads the registry again.
        /// </summary>
        private class FreshHelper : WebHelper
        {
        }

        [Fact]
        public void PortComesFromTheFirstRegistryPathHoldingADword()
        {
            try
            {
                // The first path wins over the second.
                StandInFixture.SetPort(StandInFixture.FirstPath, _fixture.SilentPort);
                StandInFixture.SetPort(StandInFixture.SecondPath, _fixture.Port);
                WebHelper helper = new FreshHelper();
                Assert.Null(helper.GetWebInstrument(Host));
                Assert.Null(helper.GetFrontPanel(Host));
                Assert.Null(helper.GetHelpDiagnostics(Host));

                // A key without the value is skipped for the next path.
                StandInFixture.SetPort(StandInFixture.FirstPath, null);
                Assert.NotNull(new FreshHelper().GetWebInstrument(Host));

                // A string value is logged; the port is kept, and the next path is not read.
                StandInFixture.SetPort(StandInFixture.FirstPath, _fixture.SilentPort.ToString());
                StandInFixture.SetPort(StandInFixture.SecondPath, _fixture.SilentPort);
                Assert.NotNull(new FreshHelper().GetWebInstrument(Host));
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(_fixture.Folder, "eventlog"), "*", SearchOption.AllDirectories));
            }
            finally
            {
                StandInFixture.SetPort(StandInFixture.FirstPath, _fixture.Port);
                StandInFixture.SetPort(StandInFixture.SecondPath, null);
                new FreshHelper();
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
            Assert.Equal(help.KeyHelpIdByPosition(2), help.KeyHelpIdByName(name));
            Assert.NotEmpty(help.KeyScpiCommand(2));
            Assert.Equal(help.KeyScpiCommand(2), help.KeyScpiCommand(name));

            help.Enable(3, false);
            help.Activate(3);
            Assert.False(help.IsSoftkeySelected(3));
            help.Enable(3, true);
            help.Activate(3);
            Assert.True(help.IsSoftkeySelected(3));
        }
    }
}
