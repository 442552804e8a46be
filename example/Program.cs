/*
 * Connects through the WebHelper singleton to an instrument's remote interfaces, either on the
 * host given as the first argument or on this machine. It then authorizes control, presses the
 * named keys, prints the softkey panel and the results, and saves a screen capture. It returns 1
 * only when no instrument object is obtained, and 0 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using Agilent.SA.Web;

namespace Agilent.SA.Web.Example
{
    /// <summary>
    /// Arguments: [host] [password] [key ...], keys by their KeyType names; without a host the
    /// instrument on this machine is used.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            WebHelper helper = WebHelper.Instance;
            string host = args.Length > 0 ? args[0] : null;
            // A null instrument ends the run before the front panel and help objects are
            // requested, and those two are not checked for null.
            IWebInstrument instrument = host == null ? helper.GetWebInstrument() : helper.GetWebInstrument(host);
            if (instrument == null)
            {
                Console.WriteLine("No instrument answers at {0}", host ?? Environment.MachineName);
                return 1;
            }
            IFrontPanel frontPanel = host == null ? helper.GetFrontPanel() : helper.GetFrontPanel(host);
            IHelpDiagnostics help = host == null ? helper.GetHelpDiagnostics() : helper.GetHelpDiagnostics(host);

            // Without a second argument an empty string is passed; the returned bool is printed
            // and never stops the run.
            Console.WriteLine("AuthorizeSAControl: {0}", instrument.AuthorizeSAControl(args.Length > 1 ? args[1] : ""));
            foreach (string key in args.Skip(2))
            {
                // Enum.Parse is case-sensitive here, so "Frequency" parses but "frequency" throws
                // an ArgumentException that ends the program.
                frontPanel.KeyEntry((KeyType)Enum.Parse(typeof(KeyType), key));
            }

            Console.WriteLine("Panel: {0}", help.CurrentPanelName);
            for (int position = 1; position <= 7; position++)
            {
                Console.WriteLine("{0} {1,-12} selected: {2,-5} {3,-22} help id: {4,-5} {5}", position,
                    help.SoftKeyName(position), help.IsSoftkeySelected(position), help.SoftKeyType(position),
                    help.KeyHelpIdByPosition(position), string.Join(" ", help.KeyScpiCommand(position).Cast<string>()));
            }
            Console.WriteLine(instrument.GetResults());

            // GetTempFileName creates an empty file, which the capture bytes then overwrite; the
            // file is left in place.
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, instrument.GetCaptureBytes());
            Console.WriteLine("Capture written to {0}", file);
            return 0;
        }
    }
}
