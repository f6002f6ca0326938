/*
 * Two event argument types for status updates: MessageArg carries only text, which Update sends
 * through its message callback, and MessageArgWithPercent adds an integer percentage beside the
 * text.
 */
using System;
using System.Windows;

namespace C1.Tools.LanvaVel.Containers
{
    public class MessageArg : EventArgs
    {
        #region Properties
        public string Message { get => dataItem; set => dataItem = value; }
        #endregion
        #region Fields
        string dataItem;
        #endregion
    }
    public class MessageArgWithPercent : EventArgs
    {
        #region Properties
        public string Message { get => dataItem; set => dataItem = value; }
        public int Percentage { get => percentage; set => percentage = value; }
        #endregion
        #region Fields
        string dataItem;
        int percentage;
        #endregion
    }
}
