using System;

/// <summary>
/// Event data carrying one activity record.
/// </summary>
internal class ActivityEventArg : EventArgs
{
    #region Properties
    internal ActivityInfo Activity { get => activity; set => activity = value; }
    #endregion
    #region Fields
    ActivityInfo activity;
    #endregion
}
