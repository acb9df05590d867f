// Stand-in for the phone itself, as the host (stubs/PhoneHost) drives it: its screen (printed),
// the user's taps, typing and keys, the Back key, the UI thread and the app's start and end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    /// <summary>Thrown out of the app's code when it leaves; the phone swallows it.</summary>
    class AppExitException : Exception { }

    public static class Phone
    {
        public static TextWriter Output = Console.Out;
        public static MessageBoxResult Answer = MessageBoxResult.OK;
        static PhoneApplicationFrame frame;

        public static bool Ended { get { return Application.Current == null || Application.Current.Exited; } }

        internal static void Print(string text) { Output.WriteLine(text); }

        /// <summary>Runs the app's code as the phone does: an exception out of it goes to
        /// Application.UnhandledException, and unhandled it ends the app.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                if (ex is AppExitException || Ended) return;
                Application.Current.RaiseUnhandled(ex);
            }
        }

        /// <summary>Starts the app: this thread becomes the UI thread, Launching is raised and the
        /// frame opens the first page.</summary>
        public static void Start(Func<Application> createApp, Func<Application, PhoneApplicationFrame> rootFrame, string firstPage)
        {
            Dispatcher.UI.Clear();
            Answer = MessageBoxResult.OK;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            Guard(() =>
            {
                var app = createApp();
                frame = rootFrame(app);
                PhoneApplicationService.Current?.RaiseLaunching();
                frame.Navigate(new Uri(firstPage, UriKind.Relative));
            });
            RunPending();
        }

        /// <summary>The end of input: the app closes.</summary>
        public static void Close() { if (!Ended) Application.Current.Terminate("closed"); }

        public static void RunPending() { while (!Ended && Dispatcher.UI.RunOne(TimeSpan.Zero)) { } }

        /// <summary>Lets background work (web replies) come back to the UI thread for a while.</summary>
        public static void Wait(double seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!Ended && DateTime.UtcNow < end) Dispatcher.UI.RunOne(end - DateTime.UtcNow);
        }

        static PhoneApplicationPage Page { get { return frame?.Content as PhoneApplicationPage; } }

        public static void Do(Action action) { if (!Ended) Guard(action); RunPending(); }

        public static void Go(string uri) { Do(() => frame.Navigate(new Uri(uri, UriKind.Relative))); }

        public static void Back() { Do(() => { if (!Page.BackKey()) frame.GoBack(); }); }

        public static void Type(string name, string text) { var box = (TextBox)Find(name); Do(() => box.Text = text); }

        public static void Key(string name, string key)
        {
            var target = Find(name);
            var k = (Key)Enum.Parse(typeof(Key), key, true);
            Do(() => target.RaiseKeyDown(k));
        }

        public static void Select(string name, int index) { var list = ListOf(Find(name), name, index); Do(() => list.SelectedIndex = index); }

        static Selector ListOf(UIElement element, string name, int index)
        {
            var list = (Selector)element;
            if (index < 0 || index >= list.Items.Count) throw new ArgumentException(name + " has no item " + index);
            return list;
        }

        /// <summary>Turns a switch on or off: a toolkit switch or a control that has IsChecked.</summary>
        public static void Check(string name, bool on)
        {
            var target = (object)Find(name);
            Do(() => target.GetType().GetProperty("IsChecked").SetValue(target, on));
        }

        /// <summary>Taps the element of that name, else the first visible one showing that text
        /// (an app-bar button: Click); inside a list the tapped item is selected first. With an
        /// index on a list, that item.</summary>
        public static void Tap(string nameOrText, int? index = null)
        {
            var button = Page.ApplicationBar?.Buttons.OfType<ApplicationBarIconButton>().FirstOrDefault(b => b.Text == nameOrText);
            var target = Find(nameOrText, button == null);
            if (target == null)
            {
                Do(() => button.RaiseClick());
                return;
            }
            var list = index == null ? null : ListOf(target, nameOrText, index.Value);
            Do(() =>
            {
                if (list != null) list.SelectedIndex = index.Value;
                foreach (var e in target.Route())
                    if (e.parent is Selector list && list.Containers.Contains(e)) list.SelectedIndex = list.Containers.IndexOf(e);
                target.RaiseTap();
                (target as Button)?.RaiseClick();
            });
        }

        static UIElement Find(string nameOrText, bool required = true)
        {
            var all = Visible(Page).ToList();
            var found = all.FirstOrDefault(e => (e as FrameworkElement)?.Name == nameOrText)
                ?? all.FirstOrDefault(e => Text(e) == nameOrText);
            if (found == null && required) throw new ArgumentException("nothing on the page is named or shows '" + nameOrText + "'");
            return found;
        }

        static IEnumerable<UIElement> Visible(UIElement e)
        {
            if (e == null || e.Visibility == Visibility.Collapsed) yield break;
            yield return e;
            foreach (var c in e.VisualChildren())
                foreach (var d in Visible(c)) yield return d;
        }

        static string Text(UIElement e)
        {
            switch (e)
            {
                case TextBlock t: return t.Text;
                case TextBox t: return t.Text;
                case ToggleSwitch t: return t.Header?.ToString();
                case ContentControl c: return c.Content as string;
                default: return null;
            }
        }

        /// <summary>Prints the page: its URI, then each visible element that has a name or shows
        /// text, in tree order and indented, a list's items under it.</summary>
        public static void Show()
        {
            if (Ended) return;
            Print("page: " + frame.CurrentSource);
            Print(Page, 1);
            var buttons = Page.ApplicationBar?.Buttons.OfType<ApplicationBarIconButton>().Select(b => "[" + b.Text + "]");
            if (buttons != null) Print("  ApplicationBar: " + string.Join(" ", buttons));
        }

        static void Print(UIElement e, int depth)
        {
            if (e.Visibility == Visibility.Collapsed) return;
            string line = Describe(e);
            if (line != null) Print(new string(' ', depth++ * 2) + line);
            var list = e as ItemsControl;
            foreach (var c in e.VisualChildren())
            {
                if (list == null) { Print(c, depth); continue; }
                int i = list.Containers.IndexOf(c);
                string mark = new string(' ', depth * 2) + "[" + i + "]" + (list is Selector s && s.SelectedIndex == i ? "*" : "");
                if (c is TextBlock t && !(list.Items[i] is UIElement) && list.ItemTemplate == null) Print(mark + " " + t.Text);
                else
                {
                    Print((mark + " " + Describe(c)).TrimEnd());
                    foreach (var d in c.VisualChildren()) Print(d, depth + 1);
                }
            }
        }

        static string Describe(UIElement e)
        {
            string name = (e as FrameworkElement)?.Name;
            string text = Text(e);
            string extra = "";
            switch (e)
            {
                case TextBlock t when t.Foreground != null: extra = " {" + t.Foreground + "}"; break;
                case Image i: extra = " " + i.Source; break;
                case ToggleSwitch t: extra = " " + (t.IsChecked == true ? "on" : "off") + " " + t.Content; break;
                case ProgressBar p: extra = p.IsIndeterminate ? " ..." : " " + p.Value; break;
                case Control c when !c.IsEnabled: extra = " (disabled)"; break;
            }
            if (e is PivotItem p2) text = p2.Header?.ToString();
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(text) && extra == "") return null;
            return e.GetType().Name + (string.IsNullOrEmpty(name) ? "" : " " + name) + (string.IsNullOrEmpty(text) ? "" : ": " + text) + extra;
        }
    }
}
