namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One install reported in the usage data.
    /// </summary>
    public class S1Transaction
    {
        #region Properties
        public string Action { get => _action; set => _action = value; }
        public string ProductSKU { get => _productSku; set => _productSku = value; }
        public string ProductVersion { get => _productVersion; set => _productVersion = value; }
        public string FrameWorks { get => _frameWorks; set => _frameWorks = value; }
        public bool Success { get => _success; set => _success = value; }
        #endregion
        #region Fields
        string _action;
        string _productSku;
        string _productVersion;
        string _frameWorks;
        bool _success;
        #endregion
    }
}
