using System.IO;
using System.IO.IsolatedStorage;
using PhoneHost;
using Xunit;

// The app and the stand-in keep static state, as on the phone: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HangzhouBus.Tests
{
    /// <summary>Starts the app as the host does and runs the host's commands on it.</summary>
    static class TestPhone
    {
        /// <summary>A fresh phone: the app's store is emptied.</summary>
        public static void Fresh()
        {
            using (var isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                isf.Remove();
            }
        }

        /// <summary>One start of the app: the commands, then the app closes; returns what it printed.</summary>
        public static string Run(params string[] commands)
        {
            var output = new StringWriter();
            var host = new Host(output);
            host.Start();
            foreach (var command in commands)
            {
                host.Execute(command);
            }
            host.Close();
            return output.ToString();
        }

        public static IsolatedStorageFile Store()
        {
            return IsolatedStorageFile.GetUserStoreForApplication();
        }
    }
}
