namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// A product that a licence key can be activated for.
    /// </summary>
    public class SerialKeyType
    {
        #region Properties
        public string ProductGuid { get => _productGuid; set => _productGuid = value; }
        public string ProductName { get => _productName; set => _productName = value; }
        #endregion
        #region Fields
        string _productGuid;
        string _productName;
        #endregion
    }
}
