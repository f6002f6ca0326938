using System;
using System.IO;
using System.Net;
using System.Threading;
using C1.Tools.LanvaVel.Properties;

namespace C1.Tools.LanvaVel.Containers
{
    public class Downloader
    {
        /// <summary>
        /// Signalled by Stop to break the waits for the response and each read; Download resets it
        /// at the start.
        /// </summary>
        private ManualResetEvent _downloadingTimerWaitHandle = new ManualResetEvent(false);
        private const int BufferSize = 1024;
        
        public bool DownloadCancelled { get; set; }

        /// <summary>
        /// Download the specified named url and monitors the download progress.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="progressHandler">Invokes when the progess is updated</param>
        /// <param name="userData">User defined data</param>
        /// <param name="data">Downloaded data</param>
        public void Download(string url, DownloadProgressHandler progressHandler, object userData, out byte[] data)
        {
            // Reset per call, so an earlier Stop cannot cancel this download; a Stop made before
            // this line is lost.
            _downloadingTimerWaitHandle.Reset();
            DownloadCancelled = false;
            WebRequest webRequest = null;
            WebResponse webResponse = null;
            Stream stream = null;
            var success = true;
            MemoryStream dataStream = null;
            data = null;
            
            Uri originalDownloadUri, replaceDownloadUri;
            // Rewrites the link only when both settings are absolute URIs; the match is an ordinal
            // substring replace on the raw string.
            if (Uri.TryCreate(Settings.Default.OriginalDownloadLink, UriKind.Absolute, out originalDownloadUri) &&
            Uri.TryCreate(Settings.Default.ReplaceDownloadLink, UriKind.Absolute, out replaceDownloadUri))
            {
                url = url.Replace(Settings.Default.OriginalDownloadLink, Settings.Default.ReplaceDownloadLink);
            }
            
            try
            {
                webRequest = WebRequest.Create(new Uri(url));

                if (!string.IsNullOrEmpty(Settings.Default.ProxyUri))
                {
                    // true bypasses the proxy for local addresses.
                    var proxy = new WebProxy(Settings.Default.ProxyUri, true)
                    {
                        Credentials = new NetworkCredential(Settings.Default.ProxyUser, Settings.Default.ProxyPassword)
                    };
                    webRequest.Proxy = proxy;
                }
                // Timeout applies only to synchronous calls, so the async wait below also ends
                // after it.
                webRequest.Timeout = 30000;
                if (webRequest is HttpWebRequest)
                {
                    ( (HttpWebRequest) webRequest).UserAgent = "mozDev";
                }
                IAsyncResult asyncResult = webRequest.BeginGetResponse(null, null);
                // Index 0 means Stop was called; 1 means the response arrived; else the time ran out.
                if (WaitHandle.WaitAny(new WaitHandle[] { _downloadingTimerWaitHandle, asyncResult.AsyncWaitHandle }, webRequest.Timeout) == 1)
                {
                    webResponse = webRequest.EndGetResponse(asyncResult);

                    long sizeOfFile;
                    string strSizeOfFile = webResponse.Headers["Content-Length"];
                    // -1 marks an unknown total for the progress handler.
                    if (strSizeOfFile == null || !Int64.TryParse(strSizeOfFile, out sizeOfFile))
                        sizeOfFile = -1;

                    stream = webResponse.GetResponseStream();
                    // Like Timeout, ReadTimeout has no effect on BeginRead, so each wait below
                    // ends after it.
                    stream.ReadTimeout = 5 * 60 * 1000;
                    var readData = new byte[BufferSize];
                    while (true)
                    {
                        asyncResult = stream.BeginRead(readData, 0, readData.Length, null, null);
                        // Stop or a stalled read ends the loop mid-transfer, and the partial data is
                        // thrown away.
                        if (WaitHandle.WaitAny(new WaitHandle[] { _downloadingTimerWaitHandle, asyncResult.AsyncWaitHandle }, stream.ReadTimeout) != 1)
                        {
                            success = false;
                            break;
                        }
                        int byteCount = stream.EndRead(asyncResult);

                        // A zero-byte read means end of stream.
                        if (byteCount <= 0)
                            break;

                        // Created lazily, so an empty body leaves data null, which callers treat
                        // as failure.
                        if (dataStream == null)
                            dataStream = new MemoryStream();
                        dataStream.Write(readData, 0, byteCount);

                        if (progressHandler != null)
                            progressHandler(dataStream.Length, sizeOfFile, userData);
                    }
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                if (webRequest != null)
                {
                    // Abort runs even after success; it also ends any pending async operation.
                    webRequest.Abort();
                    webRequest = null;
                }

                if (webResponse != null)
                {
                    webResponse.Close();
                    webResponse = null;
                }

                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }

            // Any failure or cancel leaves data null, never partial.
            if (success)
            {
                if (dataStream != null)
                    data = dataStream.ToArray();
            }
        }

        /// <summary>
        /// Stops the Download.
        /// </summary>
        public void Stop()
        {
            DownloadCancelled = true;
            _downloadingTimerWaitHandle.Set();
        }
    }
}
