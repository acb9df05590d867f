using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using HangzhouBus.Common;
using System.Diagnostics;
using CommonLib;
using System.IO.IsolatedStorage;
using HangzhouBus.LocalInfo;

namespace HangzhouBus
{
    public partial class App : Application
    {
        /// <summary>
        /// Static so every page shares one instance; nothing shown fills it, because startup
        /// settings are loaded into Global.allConfigs.
        /// </summary>
        public static Dictionary<string, string> Configs = new Dictionary<string, string>();

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
            // The app ID must be registered before any AdView is created, so this runs in the
            // constructor ahead of any page.
            SmartMad.Ads.WindowsPhone7.WPF.AdView.SetApplicationID("YOUR_SMARTMAD_APP_ID");
        }
        public List<BusLineInfo> lineInfolst;

        public List<BusStation> stationlst;

        public List<LocalLineStation> lcllslst;

        public Dictionary<int, string> lineIdAndName;

        /// <summary>
        /// Shared images for the one-way and two-way station markers; they are static, so any page
        /// can reach them through the App class.
        /// </summary>
        public static Image singleDirection;
        public static Image doubleDirection;

        public List<StationRoute> srlst;
        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Outside the debugger the exception is neither logged nor marked handled, so the
            // runtime ends the app.
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Loger.writeWithFile(e.ExceptionObject.Message);
                Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Guards against a second call registering the Navigated and NavigationFailed handlers
            // twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Runs once, on the first navigation, so the splash screen stays up until the local data
        /// below has loaded.
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            using (IsolatedStorageFile isfile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Must run before the reads below, which open files in the same store.
                LocalFiles.InitNew(isfile);
                // Fills the shared Global lists that the pages query, so they must be complete
                // before any page's Loaded handler runs.
                Global.allConfigs = LocalFiles.DeserializeSpecificFile<SerializableDictionary<string, string>>(isfile, "Configs", "data", true);
                Global.allStationlst = LocalFiles.GetStationsFromFile(isfile);
                Global.allLinelst = LocalFiles.GetLinesFromFile(isfile);
                // Runs after the station and line lists are read, in case it builds on them.
                Global.lineIdAndName = LocalData.GetAllLineIdAndName();
            }

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion
    }
}
