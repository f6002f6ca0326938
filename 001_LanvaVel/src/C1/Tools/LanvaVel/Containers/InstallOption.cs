using System.Collections.ObjectModel;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One node of an edition's install-options tree: the edition at level 0, its frameworks and
    /// samples at level 1. Tag names what a checked node installs.
    /// </summary>
    public class InstallOption
    {
        #region Properties
        public string Display { get => _display; set => _display = value; }
        public bool IsExpanded { get => _isExpanded; set => _isExpanded = value; }
        public bool IsSelected { get => _isSelected; set => _isSelected = value; }
        public int Level { get => _level; set => _level = value; }
        public bool IsChecked { get => _isChecked; set => _isChecked = value; }
        public string Tag { get => _tag; set => _tag = value; }
        public ObservableCollection<InstallOption> InstallOptions { get => _installOptions; set => _installOptions = value; }
        #endregion
        #region Fields
        string _display;
        bool _isExpanded;
        bool _isSelected;
        int _level;
        bool _isChecked;
        string _tag;
        ObservableCollection<InstallOption> _installOptions;
        #endregion
    }
}
