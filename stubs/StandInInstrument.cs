// Stand-in for the instrument's application (the instrument is a device, not rebuilt here): it
// serves the remote interfaces that WebHelper connects to from one plain shared state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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
    public class StandInInstrument : MarshalByRefObject, IWebInstrument, IFrontPanel, IHelpDiagnostics
    {
        /// <summary>
        /// A softkey; its queries are its commands followed by a question mark.
        /// </summary>
        private class SoftKey
        {
            public readonly string Name;
            public readonly SoftKeyVariants Variant;
            public readonly string[] Scpi;

            public SoftKey(string name, SoftKeyVariants variant, params string[] scpi)
            {
                Name = name;
                Variant = variant;
                Scpi = scpi;
            }
        }

        /// <summary>
        /// Softkey panels by the hardkey that opens them; the first softkey sits at position 1.
        /// </summary>
        private static readonly Dictionary<KeyType, SoftKey[]> _panels = new Dictionary<KeyType, SoftKey[]>
        {
            { KeyType.Frequency, new[] {
                new SoftKey("Center Freq", SoftKeyVariants.ActiveFunctionButton, ":FREQ:CENT"),
                new SoftKey("Span", SoftKeyVariants.ActiveFunctionButton, ":FREQ:SPAN"),
                new SoftKey("CF Step", SoftKeyVariants.AutoButton, ":FREQ:CENT:STEP", ":FREQ:CENT:STEP:AUTO") } },
            { KeyType.Amplitude, new[] {
                new SoftKey("Ref Level", SoftKeyVariants.ActiveFunctionButton, ":DISP:WIND:TRAC:Y:RLEV"),
                new SoftKey("Attenuation", SoftKeyVariants.BranchButton, ":POW:ATT", ":POW:ATT:AUTO"),
                new SoftKey("Scale Type", SoftKeyVariants.OneOfNSelectionButton, ":DISP:WIND:TRAC:Y:SPAC") } }
        };

        private static readonly object _lock = new object();
        private static readonly List<string> _keysPressed = new List<string>();
        private static readonly HashSet<int> _disabled = new HashSet<int>();
        private static KeyType _panel = KeyType.Frequency;
        /// <summary>
        /// Position of the selected softkey, 0 when none is.
        /// </summary>
        private static int _selected;
        private static bool _helpMode;
        private static bool _remoteControl;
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
            RemotingServices.Marshal(new StandInInstrument(), typeof(IHelpDiagnostics).ToString());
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

        /// <summary>
        /// The softkey at the position of the current panel, null when there is none.
        /// </summary>
        private static SoftKey Key(int position)
        {
            SoftKey[] keys = _panels[_panel];
            return position >= 1 && position <= keys.Length ? keys[position - 1] : null;
        }

        /// <summary>
        /// The position of the named softkey on the current panel, 0 when there is none.
        /// </summary>
        private static int Position(string name)
        {
            return Array.FindIndex(_panels[_panel], key => key.Name == name) + 1;
        }

        private static int HelpId(KeyType key)
        {
            return (int)key * 100;
        }

        /// <summary>
        /// Every key press, from the front panel or from help diagnostics.
        /// </summary>
        private void Press(KeyType key, string entry)
        {
            lock (_lock)
            {
                _keysPressed.Add(entry);
                if (_panels.ContainsKey(key))
                {
                    _panel = key;
                    _selected = 0;
                }
                else if (key >= KeyType.SoftKey1 && key <= KeyType.SoftKey7)
                {
                    Activate((int)key);
                }
            }
        }

        public void KeyEntry(KeyType type)
        {
            Press(type, type.ToString());
        }

        public void KeyEntryEx(KeyType key, bool unlocked)
        {
            Press(key, string.Format("{0} (unlocked: {1})", key, unlocked));
        }

        public string GetResults()
        {
            lock (_lock)
            {
                return string.Format("Panel: {0}, selected: {1}\nKeys pressed: {2}\nHelp mode: {3}\nControl: {4}\n",
                    CurrentPanelName, SoftKeyName(_selected), string.Join(", ", _keysPressed),
                    _helpMode ? "on" : "off", _remoteControl ? "remote" : "front panel");
            }
        }

        /// <summary>
        /// No display here: the screen is plain text, and the one window answers every handle.
        /// </summary>
        public byte[] GetCaptureBytes()
        {
            return Encoding.UTF8.GetBytes("[Stand-in instrument screen]\n" + GetResults());
        }

        public byte[] GetCaptureBytes(IntPtr handle)
        {
            return GetCaptureBytes();
        }

        public bool AuthorizeSAControl(string pwd)
        {
            bool authorized = !string.IsNullOrEmpty(pwd) && pwd == _password;
            _remoteControl |= authorized;
            return authorized;
        }

        public string CurrentPanelName
        {
            get { return _panel.ToString(); }
        }

        public string SoftKeyName(int position)
        {
            SoftKey key = Key(position);
            return key == null ? "" : key.Name;
        }

        public StringCollection CurrentSoftKeyNames()
        {
            StringCollection names = new StringCollection();
            for (int position = 1; position <= (int)KeyType.SoftKey7; position++)
            {
                names.Add(SoftKeyName(position));
            }
            return names;
        }

        public IDictionary<int, KeyValuePair<string, bool>> CurrentSoftKeySelectedStatus()
        {
            Dictionary<int, KeyValuePair<string, bool>> status = new Dictionary<int, KeyValuePair<string, bool>>();
            for (int position = 1; position <= (int)KeyType.SoftKey7; position++)
            {
                status[position] = new KeyValuePair<string, bool>(SoftKeyName(position), IsSoftkeySelected(position));
            }
            return status;
        }

        public bool IsSoftkeySelected(int position)
        {
            return position != 0 && position == _selected;
        }

        public SoftKeyVariants SoftKeyType(int position)
        {
            SoftKey key = Key(position);
            return key == null ? SoftKeyVariants.Unknown : key.Variant;
        }

        public void Enable(int position, bool enablestate)
        {
            lock (_lock)
            {
                if (enablestate)
                    _disabled.Remove(position);
                else
                    _disabled.Add(position);
            }
        }

        public int KeyHelpIdByPosition(int position)
        {
            return Key(position) == null ? 0 : PanelHelpId() + position;
        }

        public int KeyHelpIdByName(string nameofKey)
        {
            return KeyHelpIdByPosition(Position(nameofKey));
        }

        public int HardKeyHelpId(HardKeysWithoutSoftPanels keyEntry)
        {
            return HelpId((KeyType)Enum.Parse(typeof(KeyType), keyEntry.ToString()));
        }

        public StringCollection KeyScpiCommand(int position)
        {
            StringCollection commands = new StringCollection();
            SoftKey key = Key(position);
            if (key != null)
                commands.AddRange(key.Scpi);
            return commands;
        }

        public StringCollection KeyScpiCommand(string keyName)
        {
            return KeyScpiCommand(Position(keyName));
        }

        public StringCollection KeyScpiQuery(int position)
        {
            StringCollection queries = new StringCollection();
            foreach (string command in KeyScpiCommand(position))
            {
                queries.Add(command + "?");
            }
            return queries;
        }

        public StringCollection KeyScpiQuery(string keyName)
        {
            return KeyScpiQuery(Position(keyName));
        }

        public int PanelHelpId()
        {
            return HelpId(_panel);
        }

        public void Activate(int position)
        {
            lock (_lock)
            {
                if (Key(position) != null && !_disabled.Contains(position))
                    _selected = position;
            }
        }

        public void Activate(string name)
        {
            Activate(Position(name));
        }

        public void ActivateHardkey(KeyType entry)
        {
            KeyEntry(entry);
        }

        public void InitiateHelp()
        {
            _helpMode = true;
        }

        public void CloseHelp()
        {
            _helpMode = false;
        }

        public void Local()
        {
            _remoteControl = false;
        }
    }
}
