// Stand-in for the phone's shell: starts HangzhouBus.App on the first page and turns typed
// commands (a user's taps and typing) into what the phone would do, printing the screen on `show`.
using System;
using System.IO;
using System.Windows;
using WindowsPhone;

namespace PhoneHost
{
    public class Host
    {
        public Host(TextWriter output) { Phone.Output = output; }

        public bool Ended { get { return Phone.Ended; } }

        public void Start()
        {
            Phone.Start(() => new HangzhouBus.App(), app => ((HangzhouBus.App)app).RootFrame, "/MainPage.xaml");
        }

        /// <summary>Runs one command line; a wrong command prints its usage.</summary>
        public void Execute(string line)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || Ended) return;
            string arg = w.Length > 1 ? w[1] : null;
            string rest = w.Length > 2 ? w[2] : "";
            try
            {
                switch (w[0])
                {
                    case "show": Phone.Show(); break;
                    case "type": Phone.Type(arg, rest); break;
                    case "key": Phone.Key(arg, rest); break;
                    case "tap": Phone.Tap(arg, rest == "" ? (int?)null : int.Parse(rest)); break;
                    case "select": Phone.Select(arg, int.Parse(rest)); break;
                    case "check": Phone.Check(arg, true); break;
                    case "uncheck": Phone.Check(arg, false); break;
                    case "answer": Phone.Answer = arg == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK; break;
                    case "back": Phone.Back(); break;
                    case "go": Phone.Go(arg); break;
                    case "wait": Phone.Wait(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                    default: Phone.Output.WriteLine("? commands: show, type NAME TEXT, key NAME KEY, tap NAME|TEXT [N], select NAME N, check NAME, uncheck NAME, answer ok|cancel, back, go URI, wait SECONDS"); break;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException)
            {
                Phone.Output.WriteLine("? " + ex.Message);
            }
        }

        public void Close() { Phone.Close(); }
    }
}
