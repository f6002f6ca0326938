/*
 * Event arguments wrapping one Log, which the log handlers cast to.
 */
using C1.Tools.LanvaVel.Containers;
using System;

internal class LogArg : EventArgs
{
    #region Properties
    internal Log Log { get => log; set => log = value; }
    #endregion
    #region Fields
    Log log;
    #endregion
}
