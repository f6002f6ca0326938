namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// A folder, below a base that DirectoryManager.ResolvePath resolves, written into the
    /// program's configuration under Key.
    /// </summary>
    public class FallBackFolder
    {
        #region Properties
        public string Base { get => _base; set => _base = value; }
        public string Path { get => _path; set => _path = value; }
        public string Key { get => _key; set => _key = value; }
        #endregion
        #region Fields
        string _base;
        string _path;
        string _key;
        #endregion
    }
}
