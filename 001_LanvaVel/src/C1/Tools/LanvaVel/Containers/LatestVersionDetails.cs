namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// The answer of the update check: the newest control panel and the checksums of the
    /// catalogue files.
    /// </summary>
    public class LatestVersionDetails
    {
        #region Properties
        public string LatestVersion { get => _latestVersion; set => _latestVersion = value; }
        public string LatestUrl { get => _latestUrl; set => _latestUrl = value; }
        public string LatestSHA { get => _latestSha; set => _latestSha = value; }
        public string ControlPanelJsonSha { get => _controlPanelJsonSha; set => _controlPanelJsonSha = value; }
        public string UpdatesJsonSha { get => _updatesJsonSha; set => _updatesJsonSha = value; }
        #endregion
        #region Fields
        string _latestVersion;
        string _latestUrl;
        string _latestSha;
        string _controlPanelJsonSha;
        string _updatesJsonSha;
        #endregion
    }
}
