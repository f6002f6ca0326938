/*
 * Event arguments carrying a progress message and an integer progress percentage, both stored
 * without validation.
 */
using System;

internal class ProgressArg : EventArgs
{
    #region Properties
    internal string ProgressMessage { get => progressMessage; set => progressMessage = value; }
    internal int ProgressPercentage { get => progressPercentage; set => progressPercentage = value; }
    #endregion
    #region Fields
    string progressMessage;
    int progressPercentage;
    #endregion
}
