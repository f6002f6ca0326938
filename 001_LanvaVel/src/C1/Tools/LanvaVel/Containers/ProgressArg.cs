using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Class provides custom EventArgs for the count of proccesing event
    /// </summary>
    public class ProgressArg : EventArgs

    {
        /// <summary>
        /// The progress value.
        /// </summary>
        private int _count;
        /// <summary>
        /// Gets or sets the progress value.
        /// </summary>
        internal int Progress
        {
            // DownloadFileArg.Percent is on a 0 to 100 scale, but nothing here bounds this value,
            // so keep producer and consumer in step.
            get { return _count; }
            set { _count = value; }
        }
        /// <summary>
        /// The progress message.
        /// </summary>
        private string _message;
        /// <summary>
        /// Gets or sets the progress message.
        /// </summary>
        internal string Message
        {
            // May be null when only the number changes.
            get { return _message; }
            set { _message = value; }
        }
    }
}
