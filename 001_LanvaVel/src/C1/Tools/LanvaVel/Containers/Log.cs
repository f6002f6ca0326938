using System;
using System.Collections.Generic;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// The log of one operation or step: its text, times, result and error, with the logs of its
    /// own steps in SubLogs. Saved as JSON beside the program's data.
    /// </summary>
    public class Log
    {
        #region Properties
        public string LogText { get => _logText; set => _logText = value; }
        public DateTime StartTime { get => _startTime; set => _startTime = value; }
        public DateTime EndTime { get => _endTime; set => _endTime = value; }
        public bool Result { get => _result; set => _result = value; }
        public string Error { get => _error; set => _error = value; }
        public string TotalTime { get => _totalTime; set => _totalTime = value; }
        /// <summary>
        /// The file the log was written to; empty until it is saved.
        /// </summary>
        public string SavedPath { get => _savedPath; set => _savedPath = value; }
        /// <summary>
        /// Never null, so steps can be added to a new log at once.
        /// </summary>
        public List<Log> SubLogs { get => _subLogs; set => _subLogs = value; }
        #endregion
        #region Methods
        /// <summary>
        /// Ends the step with its result and error, and the time it took.
        /// </summary>
        internal void Complete(bool result, string error)
        {
            EndTime = DateTime.Now;
            Result = result;
            Error = error;
            TimeSpan elapsed = EndTime - StartTime;
            TotalTime = string.Format("{0:00}:{1:00}.{2:000}", elapsed.Minutes, elapsed.Seconds, elapsed.Milliseconds);
        }
        #endregion
        #region Fields
        string _logText;
        DateTime _startTime;
        DateTime _endTime;
        bool _result;
        string _error;
        string _totalTime;
        string _savedPath;
        List<Log> _subLogs = new List<Log>();
        #endregion
    }
}
