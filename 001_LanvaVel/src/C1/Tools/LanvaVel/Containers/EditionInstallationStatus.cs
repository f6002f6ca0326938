using System;
using System.Collections.Generic;

namespace C1.Tools.LanvaVel.Containers
{
   /// <summary>
   ///  Gets the status for an individual edition.
   /// </summary>
   public class EditionInstallationStatus
   {
      #region fields

      /// <summary>
      /// Until set, this holds the zero value of InstallationStates.
      /// </summary>
      private InstallationStates _installationState;
      private bool _isSamplesInstalled;
      private string _uninstallString;
      /// <summary>
      /// Starts as null rather than an empty list, so callers must null-check FrameWorkInstalled
      /// until a list has been assigned.
      /// </summary>
      private List<string> _frameWorkInstalled = null;
      /// <summary>
      /// Stays null until assigned, so a null version is distinct from any real version.
      /// </summary>
      private Version _installedVersion;

      #endregion

      #region properties

      /// <summary>
      /// Gets the installation state for an individual edition.
      /// </summary>
      public InstallationStates InstallationState
      {
         get { return _installationState; }
         set { _installationState = value; }
      }

      /// <summary>
      /// Determines whether samples are installed.
      /// </summary>
      public bool IsSamplesInstalled
      {
         get { return _isSamplesInstalled; }
         set { _isSamplesInstalled = value; }
      }

      /// <summary>
      /// Gets the uninstall string used to uninstall an edition.
      /// </summary>
      public string UninstallString
      {
         get { return _uninstallString; }
         set { _uninstallString = value; }
      }

      /// <summary>
      /// Returns a list of frameworks that the edition is compatible with.
      /// </summary>
      public List<string> FrameWorkInstalled
      {
         get { return _frameWorkInstalled; }
         // Stores the caller's list reference as is, so later changes made through either
         // reference show up in both places.
         set { _frameWorkInstalled = value; }
      }

      /// <summary>
      /// Gets the installed version of an edition.
      /// </summary>
      public Version InstalledVersion
      {
         get { return _installedVersion; }
         set { _installedVersion = value; }
      }
      #endregion
   }
}
