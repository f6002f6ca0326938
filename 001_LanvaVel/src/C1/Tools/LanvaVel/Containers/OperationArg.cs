using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Custom EventArg for Finished event
    /// </summary>
    public class OperationArg : EventArgs

    {
        /// <summary>
        /// Whether the operation succeeded.
        /// </summary>
        private bool _error;
        /// <summary>
        /// Gets or sets whether the operation succeeded.
        /// </summary>
        internal bool Succeeded
        {
            // Backed by a field named _error, but true means success; set it with that meaning.
            get { return _error; }
            set { _error = value; }
        }
        /// <summary>
        /// Whether the operation was aborted.
        /// </summary>
        private bool _aborted;
        /// <summary>
        /// Gets or sets whether the operation was aborted.
        /// </summary>
        internal bool Aborted
        {
            // Aborted and Succeeded are separate flags, so a handler should check Aborted before
            // reading Succeeded as a failure.
            get { return _aborted; }
            set { _aborted = value; }
        }
        /// <summary>
        /// The log entry.
        /// </summary>
        private Log _log;
        /// <summary>
        /// Gets or sets the log entry.
        /// </summary>
        internal Log LogEntry
        {
            get { return _log; }
            set { _log = value; }
        }

        private Activity _activity;

        /// <summary>
        /// May be null when the event is not tied to an activity.
        /// </summary>
        internal Activity CurrentActivity
        {
            get { return _activity; }
            set { _activity = value; }
        }
    }
}
