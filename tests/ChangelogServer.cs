/*
 * Runs an HttpListener on a free loopback port, with a background thread that answers each request
 * from Files, keyed by the path without its leading slash; Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PDMIR.Tests
{
    /// <summary>
    /// Serves fixed texts over HTTP on 127.0.0.1 for the update checker tests; other paths get 404.
    /// Each answer waits a little, so the checker's delegator is set before the changelog arrives.
    /// </summary>
    public sealed class ChangelogServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        public readonly string Url;

        public ChangelogServer()
        {
            // Port 0 lets the system pick a free port, which is read back and released so the
            // HttpListener can take it for Url.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread, so it does not keep the test process alive.
            new Thread(serve) { IsBackground = true }.Start();
        }

        private void serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    // Blocks until a request arrives; once Dispose closes the listener it throws,
                    // and the catch ends the thread.
                    HttpListenerContext context = listener.GetContext();
                    Thread.Sleep(300);
                    string text;
                    // A request for /changelog.txt looks up the key changelog.txt.
                    if (Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out text))
                    {
                        byte[] body = Encoding.UTF8.GetBytes(text);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
