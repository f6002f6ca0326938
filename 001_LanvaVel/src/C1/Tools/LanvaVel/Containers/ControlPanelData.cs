/*
 * Settings container: observable edition, build-repository and app collections for binding, plus
 * fallback folders, a service connection type and URL, a news link and common installation items,
 * all as plain auto-properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace C1.Tools.LanvaVel.Containers
{
    public class ControlPanelData
    {
        #region Properties
        public ObservableCollection<Edition> Editions { get; set; }
        public ObservableCollection<C1LiveSub> BuildRepository { get; set; }
        public ObservableCollection<C1App> Apps { get; set; }
        public List<FallBackFolder> FallBackFolders { get; set; }
        public int ServiceConnectionType { get; set; }
        public string Service1Url { get; set; }
        public string LatestNewsLink { get; set; }
        public List<string> CommonInstallationItems { get; set; }
        #endregion
    }
}
