/*
 * Serves the update files to the app under test over HTTP on the loopback address. The constructor
 * finds the solution folder, picks a free port, starts the listener and a background thread that
 * answers each request in turn with the requested file. Text files have the fixed address inside
 * them rewritten to this server's Url before they are sent, and Dispose closes the listener, which
 * ends the serving loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HangzhouBus.Tests
{
    /// <summary>The update server's files from stubs/update-server, served on 127.0.0.1 at a free
    /// port, the notice's zip address pointed at that port.</summary>
    sealed class UpdateServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;
        public int Requests;

        public UpdateServer()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "HangzhouBus.slnx"))) dir = Path.GetDirectoryName(dir);
            folder = Path.Combine(dir, "stubs", "update-server", "HZBusData");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Port 0 lets the system pick a free port, which is then freed and used for the HTTP
            // listener.
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/HZBusData"; } }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes GetContext throw, which ends the thread.
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                // Requests is incremented atomically, so a test can count the fetches made from
                // the serving thread.
                Interlocked.Increment(ref Requests);
                // Only the file name of the request path is used, so every request maps to a file
                // directly in the served folder.
                string file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
                byte[] body = File.ReadAllBytes(file);
                if (file.EndsWith(".txt")) body = System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("http://127.0.0.1:8000/HZBusData", Url));
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }
    }
}
