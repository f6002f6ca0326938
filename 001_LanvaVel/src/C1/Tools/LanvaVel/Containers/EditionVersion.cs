using System;
using System.Collections.Generic;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One version of an edition and the install, repair or removal of it.
    /// </summary>
    public class EditionVersion
    {
        public event EventHandler OperationCompleted;
        public event EventHandler DownloadCompleted;

        #region Properties
        public string DisplayVersion { get => _displayVersion; set => _displayVersion = value; }
        public string Version { get => _version; set => _version = value; }
        public string FrameWorkVersions { get => _frameWorkVersions; set => _frameWorkVersions = value; }
        public string DefaultCheckFrameWorks { get => _defaultCheckFrameWorks; set => _defaultCheckFrameWorks = value; }
        public List<GacDll> UngacDlls { get => _ungacDlls; set => _ungacDlls = value; }
        public List<DbFactoryProvider> RemoveDbFactories { get => _removeDbFactories; set => _removeDbFactories = value; }
        public List<RegistryEntry> RemoveRegistryEntries { get => _removeRegistryEntries; set => _removeRegistryEntries = value; }
        public bool UpdateJsIntellispell { get => _updateJsIntellispell; set => _updateJsIntellispell = value; }
        public string ControlPanelEntry { get => _controlPanelEntry; set => _controlPanelEntry = value; }
        public ToolBox ToolBox { get => _toolBox; set => _toolBox = value; }
        public bool IsTrial { get => _isTrial; set => _isTrial = value; }
        public string ProductSku { get => _productSku; set => _productSku = value; }
        public string SpecialSku { get => _specialSku; set => _specialSku = value; }
        #endregion
        #region Fields
        string _displayVersion;
        string _version;
        string _frameWorkVersions;
        string _defaultCheckFrameWorks;
        List<GacDll> _ungacDlls;
        List<DbFactoryProvider> _removeDbFactories;
        List<RegistryEntry> _removeRegistryEntries;
        bool _updateJsIntellispell;
        string _controlPanelEntry;
        ToolBox _toolBox;
        bool _isTrial;
        string _productSku;
        string _specialSku;
        #endregion

        internal void ResetXml()
        {
            throw new NotImplementedException();
        }

        internal void PerformAction(Action<DownloadFileArg> action, Action<MessageArg> actionMessage, string downloadPath, List<BackUpDirectory> backUpDirectories, List<BackupFile> backupFiles, bool remove, MsiInstallArgs msiInstallArgs, List<string> earlierInstallation, List<string> tags, EditionInstallationStatus installationStatus, bool useOldVersion)
        {
            throw new NotImplementedException();
        }
    }
}
