using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Custom EventArg for Downloading event
    /// </summary>
    public class DownloadedDataArg : EventArgs

    {
        /// <summary>
        /// The downloaded data.
        /// </summary>
        private byte[] _downloadedData;
        /// <summary>
        /// Gets or sets the downloaded data.
        /// </summary>
        public byte[] DownloadedData
        {
            // Null when the file was taken from disk or the download failed; DepositedFile never
            // sets it, so handlers should read the file at FilePath instead.
            get { return _downloadedData; }
            set { _downloadedData = value; }
        }
        /// <summary>
        /// Whether the download failed.
        /// </summary>
        private bool _isError;
        /// <summary>
        /// Gets or sets whether the download failed.
        /// </summary>
        internal bool IsFailed
        {
            // True only when the download or the disk write threw, or no bytes arrived.
            get { return _isError; }
            set { _isError = value; }
        }
        /// <summary>
        /// The error message.
        /// </summary>
        private string _message;
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        internal string ErrorMessage
        {
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// Whether the file was already available.
        /// </summary>
        private bool _aborted;
        /// <summary>
        /// Gets or sets whether the file was already available.
        /// </summary>
        internal bool IsCached
        {
            // DepositedFile never sets this flag; a file already on disk is reported with IsFailed
            // false and nothing more.
            get { return _aborted; }
            set { _aborted = value; }
        }
        /// <summary>
        /// The path of the downloaded file.
        /// </summary>
        private string _fileDownloaded;
        /// <summary>
        /// Gets or sets the path of the downloaded file.
        /// </summary>
        internal string FilePath
        {
            get { return _fileDownloaded; }
            set { _fileDownloaded = value; }
        }

        private bool _fileExists;
        /// <summary>
        /// Set together with IsFailed false when a download is stopped, so handlers must check this
        /// before treating the file as present.
        /// </summary>
        internal bool Cancelled
        {
            get { return _fileExists; }
            set { _fileExists = value;}
        }
    }
}
