using System;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// Class provides Custom EventArgs for message box event
    /// </summary>
    public class MessageArgWithResult : EventArgs

    {
        private string _message;
        private bool _result;
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message
        {
            // Text shown to the user in the message box.
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public bool Result
        {
            // Written by the handler to pass the user's answer back to the raiser; it defaults to
            // false if no handler sets it.
            get { return _result; }
            set { _result = value; }
        }
    }
}
