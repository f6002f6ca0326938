using System;
using System.Collections.Generic;
using System.IO;
// ReSharper disable InconsistentNaming

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Provides a file that is downloaded for one of the components.
    /// </summary>
    public class DepositedFile
    {
        /// <summary>
        /// Occurs when some DeposittedFile is completely ready to download.
        /// </summary>
        public event EventHandler DownloadCompleted;

        /// <summary>
        /// Occurs when some DeposittedFile is completely ready to show generated log.
        /// </summary>
        public event EventHandler LogGenerated;

        private string _url;
        /// <summary>
        /// Gets or sets the URL of the DepositedFile.
        /// </summary>
        public string Url
        {
            // Source address; DownloadFile does nothing, not even raise an event, when this is
            // null or empty.
            get { return _url; }
            set { _url = value; }
        }

        private string _extractVal;
        /// <summary>
        /// Gets or sets the file name under which the DepositedFile is stored.
        /// </summary>
        public string ExtractVal
        {
            // Joined to the temp directory by Path.Combine, so it must be a valid file name; if it
            // is rooted, Path.Combine returns it alone.
            get { return _extractVal; }
            set { _extractVal = value; }
        }

        private List<String> _tags;
        /// <summary>
        /// Gets or sets the tags of the deposited file.
        /// </summary>
        public List<String> Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        /// <summary>
        /// Runs synchronously on the calling thread, and both events are raised on that thread;
        /// StopDownload has to come from another thread.
        /// </summary>
        internal void DownloadFile(Action<DownloadFileArg> progressChangedAction, string tempFileDirectory)
        {
            if (string.IsNullOrEmpty(Url))
                return;
            _progressChangedAction = progressChangedAction;
            _tempFileDirectory = tempFileDirectory;
            // A Stop of an earlier download does not cancel this one.
            _isCancelled = false;
            StartDownload();
        }

        private void StartDownload()
        {
            try
            {
                // The path is also the cache key: any file already there, even a partial one,
                // counts as done.
                string tempFilePath = Path.Combine(_tempFileDirectory, ExtractVal);
                _logObj = new Log
                {
                    LogText = @"Downloading File from URI - " + Url,
                    StartTime = DateTime.Now
                };                
                // Reuses a file already on disk and reports success without touching the network.
                if (File.Exists(tempFilePath))
                {
                    DownloadCompleted?.Invoke(this, new DownloadedDataArg{IsFailed = false});
                    LogFinal(true);
                    return;
                }
                byte[] downloadedData;                
                _downloader.Download(Url, Downloader_ProgressChanged, null, out downloadedData);
                // StopDownload has already raised the cancelled event, so leave now to avoid a
                // second completion and to skip the log.
                if (_isCancelled)
                    return;
                // Downloader returns null for a failed or stopped transfer, so treat that like an
                // exception and let the catch report failure.
                if (downloadedData == null || downloadedData.Length <= 0)
                    throw new Exception();
                File.WriteAllBytes(tempFilePath, downloadedData);
            }
            catch
            {
                DownloadCompleted?.Invoke(this, new DownloadedDataArg{IsFailed = true});
                LogFinal(false);
                return;
            }
            DownloadCompleted?.Invoke(this, new DownloadedDataArg{IsFailed = false});
            LogFinal(true);
        }

        private void Downloader_ProgressChanged(long totalBytes, long totalNumberOfBytes, object userData)
        {
            // With Content-Length missing the total is -1 and no percent is reported.
            if (totalNumberOfBytes <= 0)
                return;
            _progressChangedAction(new DownloadFileArg
            {
                Percent = Convert.ToInt32((Convert.ToDouble(totalBytes)/Convert.ToDouble(totalNumberOfBytes))*100)
            });
        }

        /// <summary>
        /// Cancels Downloading of the current DeposittedFile.
        /// </summary>
        internal void StopDownload()
        {
            // Set before Stop so that StartDownload, once Download returns, sees the flag and
            // leaves.
            _isCancelled = true;
            _downloader.Stop();
            DownloadCompleted?.Invoke(this, new DownloadedDataArg { IsFailed = false, Cancelled = true});
        }
        private void LogFinal(bool result)
        {
            _logObj.EndTime = DateTime.Now;
            _logObj.Result = result;
            TimeSpan ts = _logObj.EndTime - _logObj.StartTime;
            // Whole minutes, hours included, so 1h02m05s shows as 62:05.000.
            _logObj.TotalTime = $"{(int)ts.TotalMinutes:00}:{ts.Seconds:00}.{ts.Milliseconds:000}";
            LogGenerated?.Invoke(this, new LogArg{Log = _logObj});
        }
        private Action<DownloadFileArg> _progressChangedAction;
        private bool _isCancelled;
        private string _tempFileDirectory;
        private Log _logObj;
        private Downloader _downloader = new Downloader();
    }
}
