/*
 * Event arguments that carry a single Activity instance to the handlers of an event.
 */
using System;

internal class ActivityEventArg : EventArgs
{
    #region Properties
    internal C1.Tools.LanvaVel.Containers.Activity Activity { get => activity; set => activity = value; }
    #endregion
    #region Fields
    C1.Tools.LanvaVel.Containers.Activity activity;
    #endregion
}
