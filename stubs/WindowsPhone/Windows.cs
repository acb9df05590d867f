// Stand-in for Silverlight for Windows Phone 7.1 (System.Windows and its input, media, navigation,
// resources and threading namespaces): only the types and members HangzhouBus and its views use.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.UI; } }
    }

    public class UIElement : DependencyObject
    {
        internal UIElement parent;
        public Visibility Visibility { get; set; }
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;
        public event KeyEventHandler KeyDown;
        public event TextCompositionEventHandler TextInput;

        /// <summary>Element and its parents, as a routed event bubbles.</summary>
        internal IEnumerable<UIElement> Route()
        {
            for (UIElement e = this; e != null; e = e.parent) yield return e;
        }

        internal void RaiseTap()
        {
            var args = new GestureEventArgs();
            foreach (var e in Route().ToList())
            {
                if (e.Tap != null) e.Tap(e, args);
                if (args.Handled) break;
            }
        }

        /// <summary>
        /// KeyDown reaches only this element's own handlers and does not bubble to parents as the
        /// real routed KeyDown does; nothing reads Handled.
        /// </summary>
        internal void RaiseKeyDown(Key key) { if (KeyDown != null) KeyDown(this, new KeyEventArgs(key)); }

        internal virtual IEnumerable<UIElement> VisualChildren() { return Enumerable.Empty<UIElement>(); }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;
        public string Name { get; set; }
        public DependencyObject Parent { get { return parent; } }
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            foreach (var e in Route())
            {
                var scope = (e as FrameworkElement)?.NameScope;
                if (scope != null) return scope.TryGetValue(name, out var found) ? found : null;
            }
            return null;
        }

        internal void RaiseLoaded() { if (Loaded != null) Loaded(this, new RoutedEventArgs()); }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception e) { ExceptionObject = e; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public UIElement RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; private set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        internal bool Exited;

        /// <summary>Reads "/Assembly;component/path" from that assembly's embedded resources; null when missing.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string s = uriResource.OriginalString;
            // Only "/Assembly;component/path" URIs are read, from manifest resources; any other
            // URI gives null, where the real method also resolves paths into the application
            // package's content files.
            int at = s.IndexOf(";component/", StringComparison.Ordinal);
            if (at < 0) return null;
            string name = s.Substring(1, at - 1);
            var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            Stream stream = asm == null ? null : asm.GetManifestResourceStream(s.Substring(at + ";component/".Length));
            return stream == null ? null : new StreamResourceInfo(stream);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var info = GetResourceStream(resourceLocator);
            if (info == null) throw new XamlParseException("No XAML was found at " + resourceLocator);
            using (var reader = new StreamReader(info.Stream)) XamlLoader.Load(component, reader.ReadToEnd());
        }

        /// <summary>The app ends: Closing is raised and the end printed, once.</summary>
        internal void Terminate(string why)
        {
            if (Exited) return;
            Exited = true;
            PhoneApplicationService.Current?.RaiseClosing();
            Phone.Print("[app ended" + (why == null ? "" : ": " + why) + "]");
        }

        internal void RaiseUnhandled(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex);
            if (UnhandledException != null) UnhandledException(this, args);
            if (!args.Handled) Terminate("unhandled " + ex.GetType().Name + ": " + ex.Message);
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>Prints the box; an OKCancel box returns the answer the host was given.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // Nothing waits for the user as the real modal box does; an OK-only box always returns
            // OK, and an OKCancel box returns whatever answer was set beforehand.
            var result = button == MessageBoxButton.OKCancel ? Phone.Answer : MessageBoxResult.OK;
            Phone.Print("[MessageBox] " + (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText
                + (button == MessageBoxButton.OKCancel ? " -> " + result : ""));
            return result;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        /// <summary>
        /// Setting this changes nothing here; the real setting shows frame-rate counters on screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>The host's UI thread: work posted here runs when the host pumps it.</summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher UI = new Dispatcher();
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        /// <summary>
        /// Returns nothing, where the real BeginInvoke returns a DispatcherOperation; the action
        /// only runs when the host takes it with RunOne.
        /// </summary>
        public void BeginInvoke(Action a) { queue.Add(a); }
        public void BeginInvoke(Delegate d, params object[] args) { queue.Add(() => d.DynamicInvoke(args)); }

        internal bool RunOne(TimeSpan timeout)
        {
            if (!queue.TryTake(out var a, timeout < TimeSpan.Zero ? TimeSpan.Zero : timeout)) return false;
            Phone.Guard(a);
            return true;
        }

        internal void Clear() { while (queue.TryTake(out _)) { } }
    }

    /// <summary>Replies to WebClient calls made on the UI thread come back through this.</summary>
    class DispatcherSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) { Dispatcher.UI.BeginInvoke(() => d(state)); }
        /// <summary>
        /// Send runs the callback at once on the calling thread, where the real dispatcher context
        /// runs it on the UI thread.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) { d(state); }
        public override SynchronizationContext CreateCopy() { return this; }
    }
}

namespace System.Windows.Input
{
    public enum Key { None, Enter, Back, Space }

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class TextCompositionEventArgs : RoutedEventArgs
    {
        public TextCompositionEventArgs(string text) { Text = text; }
        public string Text { get; private set; }
    }
    public delegate void TextCompositionEventHandler(object sender, TextCompositionEventArgs e);
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }

        /// <summary>The name in Colors when there is one, else #AARRGGBB.</summary>
        public override string ToString()
        {
            // The real Color.ToString always gives the #AARRGGBB form; the lookup of a name in
            // Colors happens only in this stub.
            var self = this;
            var named = typeof(Colors).GetProperties().FirstOrDefault(p => ((Color)p.GetValue(null)).Equals(self));
            return named != null ? named.Name : string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() { return Color.ToString(); }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return (reference as UIElement)?.parent;
        }
    }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode) { Content = content; Uri = uri; NavigationMode = mode; }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationContext
    {
        public NavigationContext(IDictionary<string, string> queryString) { QueryString = queryString; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class JournalEntry
    {
        internal JournalEntry(Uri source, Microsoft.Phone.Controls.PhoneApplicationPage page) { Source = source; Page = page; }
        public Uri Source { get; private set; }
        internal Microsoft.Phone.Controls.PhoneApplicationPage Page;
    }

    /// <summary>The frame's navigation as a page sees it.</summary>
    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
        public bool CanGoBack { get { return frame.CanGoBack; } }
        public IEnumerable<JournalEntry> BackStack { get { return frame.BackStack; } }
        public JournalEntry RemoveBackEntry() { return frame.RemoveBackEntry(); }
    }
}

namespace System.Windows.Markup
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }
}
