/*
 * Event arguments that carry one C1LiveSub instance to handlers through an internal property.
 */
using System;
using System.Windows;

internal class LiveSubArg : EventArgs
{
    #region Properties
    internal C1.Tools.LanvaVel.Containers.C1LiveSub LiveSub { get => liveSub; set => liveSub = value; }
    #endregion
    #region Fields
    C1.Tools.LanvaVel.Containers.C1LiveSub liveSub;
    #endregion
}
