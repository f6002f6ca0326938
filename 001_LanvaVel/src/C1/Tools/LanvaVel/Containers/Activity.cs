namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// One record of what the user did (install, repair, uninstall, activate); kept in the
    /// activities file and reported as usage data.
    /// </summary>
    public class Activity
    {
        #region Properties
        public string ID { get => _id; set => _id = value; }
        /// <summary>
        /// Ticks of the moment the activity ended.
        /// </summary>
        public long Time { get => _time; set => _time = value; }
        /// <summary>
        /// An ActivityType value.
        /// </summary>
        public int Type { get => _type; set => _type = value; }
        public string Version { get => _version; set => _version = value; }
        public string Edition { get => _edition; set => _edition = value; }
        public string ProductSKU { get => _productSku; set => _productSku = value; }
        /// <summary>
        /// Comma-separated tags of the frameworks the activity covered.
        /// </summary>
        public string FrameWorks { get => _frameWorks; set => _frameWorks = value; }
        #endregion
        #region Fields
        string _id;
        long _time;
        int _type;
        string _version;
        string _edition;
        string _productSku;
        string _frameWorks;
        #endregion
    }
}
