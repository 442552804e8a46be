// Stand-in for the instrument's application: the instrument is a device and is not rebuilt here.
// This program only serves the remote interfaces that WebHelper connects to, over a TcpChannel,
// from one shared state, so that the library's callers can be run and tested.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using Agilent.SA.Web;

namespace Agilent.SA.Web.StandIn
{
    /// <summary>
    /// One remote object per interface; all of them share the static state below.
    /// </summary>
    public class StandInInstrument : MarshalByRefObject, IWebInstrument, IFrontPanel
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _keysPressed = new List<string>();
        private static string _password;

        /// <summary>
        /// Arguments: [port (default 3574)] [control password]
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 3574;
            _password = args.Length > 1 ? args[1] : null;

            ChannelServices.RegisterChannel(new TcpChannel(port), false);
            RemotingServices.Marshal(new StandInInstrument(), typeof(IWebInstrument).ToString());
            RemotingServices.Marshal(new StandInInstrument(), typeof(IFrontPanel).ToString());
            Console.WriteLine("Stand-in instrument listening on tcp port {0}", port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Served objects are never dropped for being idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void KeyEntry(KeyType type)
        {
            lock (_lock)
            {
                _keysPressed.Add(type.ToString());
            }
        }

        public void KeyEntryEx(KeyType key, bool unlocked)
        {
            lock (_lock)
            {
                _keysPressed.Add(string.Format("{0} (unlocked: {1})", key, unlocked));
            }
        }

        public string GetResults()
        {
            lock (_lock)
            {
                return "Keys pressed: " + string.Join(", ", _keysPressed);
            }
        }

        /// <summary>
        /// No display here: the screen is plain text, and the one window answers every handle.
        /// </summary>
        public byte[] GetCaptureBytes()
        {
            return Encoding.UTF8.GetBytes("[Stand-in instrument screen]\n" + GetResults() + "\n");
        }

        public byte[] GetCaptureBytes(IntPtr handle)
        {
            return GetCaptureBytes();
        }

        public bool AuthorizeSAControl(string pwd)
        {
            return !string.IsNullOrEmpty(pwd) && pwd == _password;
        }
    }
}
