// Stand-in for the licence/account server of the licence scripts: an HTTP server on 127.0.0.1 that refuses every request.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns
{
    /// <summary>
    /// Answers every request with HTTP 403 and the body "REFUSED".
    /// </summary>
    public static class LicenceServer
    {
        static HttpListener listener;
        static string baseUrl;

        /// <summary>Starts the server on a free port (once) and returns its base URL, ending in "/".</summary>
        public static string Start()
        {
            if (listener != null)
            {
                return baseUrl;
            }
            for (int attempt = 0; ; attempt++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://127.0.0.1:" + port + "/";
                HttpListener candidate = new HttpListener();
                candidate.Prefixes.Add(url);
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException)
                {
                    candidate.Close();
                    if (attempt >= 10)
                    {
                        throw;
                    }
                    continue;
                }
                listener = candidate;
                baseUrl = url;
                Thread thread = new Thread(() => Serve(candidate));
                thread.IsBackground = true;
                thread.Start();
                return baseUrl;
            }
        }

        public static void Stop()
        {
            if (listener == null)
            {
                return;
            }
            listener.Close();
            listener = null;
            baseUrl = null;
        }

        static void Serve(HttpListener server)
        {
            byte[] body = Encoding.UTF8.GetBytes("REFUSED");
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = server.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    context.Response.StatusCode = 403;
                    context.Response.ContentType = "text/plain";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
