using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Class provides Custom EventArgs for Downloading percentage event
    /// </summary>
    public class DownloadFileArg : EventArgs

    {
        /// <summary>
        /// The file path.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        internal string FilePath
        {
            // DepositedFile never fills this in its progress callback, so handlers get null here.
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// The download percentage.
        /// </summary>
        private int _percentage;
        /// <summary>
        /// Gets or sets the download percentage.
        /// </summary>
        internal int Percent
        {
            // Whole percent rounded by Convert.ToInt32, for example 512 of 2048 bytes gives 25; it
            // is negative when the server sent no Content-Length.
            get { return _percentage; }
            set { _percentage = value; }
        }
    }
}
