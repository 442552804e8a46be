using System;
using System.Runtime.Remoting;

namespace Agilent.SA.Web
{
    /// <summary>
    /// Process-wide singleton; the protected constructor keeps callers on Instance, which resolves
    /// the instrument port once and reuses it for every connection.
    /// </summary>
    public class WebHelper
    {
        protected WebHelper()
        {
            GetInstrumentPort();
        }

        /// <summary>
        /// Attempts to read from the Registry where the Instrument Port is stored
        /// </summary>
        private void GetInstrumentPort()
        {
            // Paths are tried in order and the first one holding an InstrumentPort value wins, so
            // the Keysight path takes precedence over the AGILENT path.
            string[] regPaths = new string[]{
                @"SOFTWARE\Keysight\SA", //Test Agent
                @"SOFTWARE\AGILENT\SA"}; //CXA 
            try
            {
                foreach (string regPath in regPaths)
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath, false))
                    {
                        if (key != null)
                        {
                            // A key that exists but lacks the value is skipped and the next path
                            // is tried.
                            object value = key.GetValue("InstrumentPort");
                            if (value != null)
                            {
                                // The cast only succeeds for a DWORD value; a string value throws,
                                // is logged, and the default port is kept.
                                _instrumentPort = (int)value;
                                break;
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                // Failure here is not rethrown, so construction still succeeds and connections use
                // the default port.
                System.Diagnostics.EventLog.WriteEntry("Application", "Keysight WebHelper: Exception retrieving InstrumentPort value from Registry\n" + ex.Message);
            }
        }

        #region Singlaton Members

        private static WebHelper _instance = null;
        /// <summary>
        /// Default used when no registry path supplies a port.
        /// </summary>
        private static int _instrumentPort = 3574;

        /// <summary>
        /// returns the singleton instance
        /// </summary>
        public static WebHelper Instance
        {
            get
            {
                // Not locked: concurrent first calls can each build an instance, though they all
                // read the same registry values.
                if (_instance == null)
                {
                    _instance = new WebHelper();
                }
                return _instance;
            }
        }
        #endregion


        /// <summary>
        /// Returns a reference to the Instrument's WebInterface
        /// </summary>
        /// <returns></returns>
        public IWebInstrument GetWebInstrument()
        {
            return GetWebInstrument(System.Environment.MachineName);
        }

        /// <summary>
        /// Returns a reference to the Instrument's WebInterface
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public IWebInstrument GetWebInstrument(string hostName)
        {
            string URL = string.Format("tcp://{0}:{1}/{2}", hostName, _instrumentPort, typeof(IWebInstrument).ToString());
			// Connect only builds a proxy and does not contact the host, so an unreachable
			// instrument is not detected until a call is made.
			IWebInstrument instrument = (IWebInstrument)RemotingServices.Connect(typeof(IWebInstrument), URL);
			
            // The ToString call is sent across the proxy, so a missing or unreachable service
            // shows up here, and callers get null instead of a proxy that fails later.
            try
            {
				 // Perform a method call on the Remote Object
				 instrument.ToString();
			} 
			catch (Exception)
            {
				instrument = null;
			}
			
			return instrument;
        }

        /// <summary>
        /// Returns a reference to the Instrument's front panel
        /// </summary>
        /// <returns></returns>
        public IFrontPanel GetFrontPanel()
        {
            return GetFrontPanel(System.Environment.MachineName);
        }

        /// <summary>
        /// Returns a reference to the Instrument's front panel
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public IFrontPanel GetFrontPanel(string hostName)
        {
            string URL = string.Format("tcp://{0}:{1}/{2}", hostName, _instrumentPort, typeof(IFrontPanel).ToString());
			// Same probe-then-null pattern as GetWebInstrument: callers must check for null.
			IFrontPanel instrument = (IFrontPanel)RemotingServices.Connect(typeof(IFrontPanel), URL);
			
            try
            {
				 // Perform a method call on the Remote Object
				 instrument.ToString();
			} 
			catch (Exception)
            {
				instrument = null;
			}
			
			return instrument;
        }

        /// <summary>
        /// Returns a reference to the Instrument's softkey panel diagnostics
        /// </summary>
        /// <returns></returns>
        public IHelpDiagnostics GetHelpDiagnostics()
        {
            return GetHelpDiagnostics(System.Environment.MachineName);
        }

        /// <summary>
        /// Returns a reference to the Instrument's softkey panel diagnostics
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public IHelpDiagnostics GetHelpDiagnostics(string hostName)
        {
            string URL = string.Format("tcp://{0}:{1}/{2}", hostName, _instrumentPort, typeof(IHelpDiagnostics).ToString());
			// Same probe-then-null pattern as GetWebInstrument: callers must check for null.
			IHelpDiagnostics instrument = (IHelpDiagnostics)RemotingServices.Connect(typeof(IHelpDiagnostics), URL);
			
            try
            {
				 // Perform a method call on the Remote Object
				 instrument.ToString();
			} 
			catch (Exception)
            {
				instrument = null;
			}
			
			return instrument;
        }
    }
}
