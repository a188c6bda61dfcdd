// Part of the GIS server stand-in: its web server for files (exported images, raster files). It
// serves one folder over HTTP on 127.0.0.1 at a free port, started at first use.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs.Server
{
    /// <summary>Serves the files of the server's folder at http://127.0.0.1:port/name.</summary>
    public static class FileServer
    {
        private static readonly object sync = new object();
        private static HttpListener listener;
        private static string prefix;

        /// <summary>The folder whose files are served.</summary>
        public static string Folder
        {
            get
            {
                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gis-server-files");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>The URL of a file of the folder ("dir/name"), starting the server if need be.</summary>
        public static string Url(string name)
        {
            lock (sync)
            {
                if (listener == null)
                    Start();
                return prefix + name;
            }
        }

        private static void Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            prefix = string.Format("http://127.0.0.1:{0}/", port);
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "GIS server files" }.Start();
        }

        private static void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = null;
                try
                {
                    context = listener.GetContext();
                    string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                    string path = System.IO.Path.GetFullPath(System.IO.Path.Combine(Folder, relative));
                    if (!path.StartsWith(Folder + System.IO.Path.DirectorySeparatorChar) || !File.Exists(path))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.ContentType = ContentType(path);
                        byte[] data = File.ReadAllBytes(path);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                }
                catch (Exception)
                {
                    // A dropped client or a stopped listener: go on with the next request.
                }
                finally
                {
                    if (context != null)
                        context.Response.Close();
                }
            }
        }

        private static string ContentType(string path)
        {
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".bmp": return "image/bmp";
                case ".tif": return "image/tiff";
                default: return "application/octet-stream";
            }
        }
    }
}
