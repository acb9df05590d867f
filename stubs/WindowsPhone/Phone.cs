// Stand-in for the Windows Phone 7.1 SDK (Microsoft.Phone.Controls, .Shell, .Tasks,
// Microsoft.Devices), the Windows Phone Toolkit's controls and the SmartMad ad SDK: only what
// HangzhouBus and its views use. Launchers print what they would open; no ads are shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { if (BackKeyPress != null) BackKeyPress(this, e); }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal bool BackKey() { var e = new CancelEventArgs(); OnBackKeyPress(e); return e.Cancel; }
    }

    /// <summary>Creates a page per navigation from its view's x:Class and keeps the journal.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        readonly List<JournalEntry> journal = new List<JournalEntry>();
        readonly NavigationService service;
        Uri current;

        public PhoneApplicationFrame() { service = new NavigationService(this); }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;
        public IEnumerable<JournalEntry> BackStack { get { return journal.AsEnumerable().Reverse().ToList(); } }
        public bool CanGoBack { get { return journal.Count > 0; } }
        internal Uri CurrentSource { get { return current; } }

        /// <summary>
        /// Navigation runs synchronously here: the old page's OnNavigatedFrom, the Navigated event,
        /// the new page's OnNavigatedTo and its Loaded event all run before Navigate returns,
        /// whereas the real frame navigates asynchronously and returns at once.
        /// </summary>
        public bool Navigate(Uri source)
        {
            string s = source.OriginalString;
            int q = s.IndexOf('?');
            string path = q < 0 ? s : s.Substring(0, q);
            var query = new Dictionary<string, string>();
            if (q >= 0)
                foreach (var pair in s.Substring(q + 1).Split('&').Where(p => p != ""))
                {
                    int eq = pair.IndexOf('=');
                    query[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            var appAssembly = Application.Current.GetType().Assembly;
            string cls = XamlLoader.ClassOf(appAssembly, path.TrimStart('/'));
            Type type = cls == null ? null : appAssembly.GetType(cls);
            if (type == null)
            {
                var failed = new NavigationFailedEventArgs(source, new InvalidOperationException("No XAML was found at the location '" + path + "'."));
                if (NavigationFailed != null) NavigationFailed(this, failed);
                if (!failed.Handled) throw failed.Exception;
                return false;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.NavigationContext = new NavigationContext(query);
            var old = Content as PhoneApplicationPage;
            if (old != null)
            {
                old.NavigatedFrom(new NavigationEventArgs(page, source, NavigationMode.New));
                journal.Add(new JournalEntry(current, old));
            }
            Show(page, source, NavigationMode.New);
            return true;
        }

        /// <summary>Returns to the previous page instance; with an empty journal the app ends.</summary>
        public void GoBack()
        {
            // The real frame throws InvalidOperationException when GoBack is called with nothing
            // to go back to; here the app is ended instead, and AppExitException is thrown.
            if (journal.Count == 0)
            {
                Application.Current.Terminate(null);
                throw new AppExitException();
            }
            var entry = RemoveBackEntry();
            (Content as PhoneApplicationPage)?.NavigatedFrom(new NavigationEventArgs(entry.Page, entry.Source, NavigationMode.Back));
            Show(entry.Page, entry.Source, NavigationMode.Back);
        }

        public JournalEntry RemoveBackEntry()
        {
            if (journal.Count == 0) throw new InvalidOperationException("The back stack is empty.");
            var entry = journal[journal.Count - 1];
            journal.RemoveAt(journal.Count - 1);
            return entry;
        }

        void Show(PhoneApplicationPage page, Uri source, NavigationMode mode)
        {
            Content = page;
            current = source;
            page.NavigationService = service;
            var e = new NavigationEventArgs(page, source, mode);
            if (Navigated != null) Navigated(this, e);
            page.NavigatedTo(e);
            page.RaiseLoaded();
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class Pivot : Selector
    {
        public object Title { get; set; }

        /// <summary>A pivot opens on its first item.</summary>
        internal override void Realize()
        {
            base.Realize();
            if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
        }
    }

    public class PerformanceProgressBar : ProgressBar { }

    public static class TiltEffect
    {
        public static List<Type> TiltableItems { get; } = new List<Type>();
    }

    /// <summary>The toolkit's switch: Checked and Unchecked are raised when IsChecked changes.</summary>
    public class ToggleSwitch : ContentControl
    {
        bool? isChecked = false;
        public object Header { get; set; }
        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked) return;
                isChecked = value;
                // A null IsChecked raises Unchecked here, whereas the toolkit's switch raises its
                // Indeterminate event for null.
                var handler = value == true ? Checked : Unchecked;
                if (handler != null) handler(this, new RoutedEventArgs());
            }
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        /// <summary>
        /// Activated and Deactivated are never raised by this stub, while the real service raises
        /// them when the app returns from or goes to the background.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
        internal void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
    }

    public class ApplicationBar
    {
        public List<object> Buttons { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        internal void RaiseClick() { if (Click != null) Click(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { WindowsPhone.Phone.Print("[EmailComposeTask] To: " + To + " | Subject: " + Subject + (Body == null ? "" : " | Body: " + Body)); }
    }

    public class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() { WindowsPhone.Phone.Print("[SmsComposeTask] To: " + To + "\n" + Body + "\n[/SmsComposeTask]"); }
    }

    public class MarketplaceReviewTask
    {
        public void Show() { WindowsPhone.Phone.Print("[MarketplaceReviewTask] the store's review page for " + Application.Current.GetType().Assembly.GetName().Name); }
    }
}

namespace Microsoft.Devices
{
    public enum DeviceType { Emulator, Device }

    public static class Environment
    {
        /// <summary>
        /// Always Device, even where the real property would give Emulator.
        /// </summary>
        public static DeviceType DeviceType { get { return DeviceType.Device; } }
    }
}

namespace SmartMad.Ads.WindowsPhone7.WPF
{
    /// <summary>The ad view: keeps the application id; no ads are fetched or shown.</summary>
    public class AdView : FrameworkElement
    {
        public static string ApplicationID { get; private set; }
        public static void SetApplicationID(string applicationID) { ApplicationID = applicationID; }
    }
}
