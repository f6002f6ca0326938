/*
 * Event arguments for a download report: a URL, a target path and an integer percentage, held as
 * internal get-set properties over private fields with no validation.
 */
using System;
using System.Windows;

namespace C1.Tools.LanvaVel.Containers
{
    public class DownloadFileLiveArg : EventArgs
    {
        #region Proeprties
        internal string Url { get => url; set => url = value; }
        internal int Percentage { get => percentage; set => percentage = value; }
        internal string TargetPath { get => targetPath; set => targetPath = value; }
        #endregion
        #region Fields
        string url;
        int percentage;
        string targetPath;
        #endregion
    }

}
