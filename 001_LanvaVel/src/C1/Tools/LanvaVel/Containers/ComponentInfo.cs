namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// A user of a component, as InstallerHelper.BuildComponentXml lists them.
    /// </summary>
    public class ComponentInfo
    {
        #region Properties
        public string Name { get => _name; set => _name = value; }
        public string Email { get => _email; set => _email = value; }
        #endregion
        #region Fields
        string _name;
        string _email;
        #endregion
    }
}
