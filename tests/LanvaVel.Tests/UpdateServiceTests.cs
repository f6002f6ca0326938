using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using C1.Tools.LanvaVel.Containers;
using C1.Tools.LanvaVel.Properties;
using Xunit;

namespace LanvaVel.Tests
{
    public class UpdateServiceTests : IDisposable
    {
        public void Dispose()
        {
            Settings.Default["IsProxy"] = false;
            Settings.Default["ProxyUri"] = string.Empty;
        }

        [Fact]
        public void DownloadFile_GoesThroughTheConfiguredProxy()
        {
            // A proxy on 127.0.0.1 that answers one request and keeps its request line.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string requestLine = null;
            new Thread(() =>
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    requestLine = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 4\r\nConnection: close\r\n\r\nbody");
                    stream.Write(answer, 0, answer.Length);
                }
            }) { IsBackground = true }.Start();
            try
            {
                int port = ((IPEndPoint)proxy.LocalEndpoint).Port;
                Settings.Default["IsProxy"] = true;
                Settings.Default["ProxyUri"] = "http://127.0.0.1:" + port + "/";
                // Not a local name, so the proxy is not bypassed; the address is never reached itself.
                string url = "http://0.0.0.0:" + port + "/LanvaVel.exe";
                DownloadedDataArg result = null;
                AutoResetEvent done = new AutoResetEvent(false);
                UpdateService service = new UpdateService();
                service.DownloadCompleted += (sender, e) => { result = (DownloadedDataArg)e; done.Set(); };

                service.DownloadFile(url, "LanvaVel.exe", "{0}");

                Assert.True(done.WaitOne(30000));
                Assert.False(result.IsFailed, result.ErrorMessage);
                Assert.Equal("body", Encoding.ASCII.GetString(result.DownloadedData));
                Assert.Equal("GET " + url + " HTTP/1.1", requestLine);
            }
            finally
            {
                proxy.Stop();
            }
        }
    }
}
