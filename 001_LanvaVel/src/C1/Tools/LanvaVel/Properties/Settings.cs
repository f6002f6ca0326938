using System.Configuration;

namespace C1.Tools.LanvaVel.Properties
{
    /// <summary>
    /// The program's settings, read from the applicationSettings section of LanvaVel.exe.config;
    /// a setting that is not there has the default given here.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Address of the update check; empty uses the address in the application resources.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string CheckUpdateLink
        {
            get { return (string)this["CheckUpdateLink"]; }
        }

        /// <summary>
        /// Address of the product catalogue; empty uses the address in the application resources.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ProductJsonLink
        {
            get { return (string)this["ProductJsonLink"]; }
        }

        /// <summary>
        /// A download address that starts with this is rewritten to start with ReplaceDownloadLink;
        /// both must be absolute addresses.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string OriginalDownloadLink
        {
            get { return (string)this["OriginalDownloadLink"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ReplaceDownloadLink
        {
            get { return (string)this["ReplaceDownloadLink"]; }
        }

        /// <summary>
        /// Shows the windows of the helper programs the installer runs.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool DisplayUnZip
        {
            get { return (bool)this["DisplayUnZip"]; }
        }

        /// <summary>
        /// Timeout of a web request, in milliseconds.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("100000")]
        public int InternetTimeOut
        {
            get { return (int)this["InternetTimeOut"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsProxy
        {
            get { return (bool)this["IsProxy"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyUri
        {
            get { return (string)this["ProxyUri"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyUser
        {
            get { return (string)this["ProxyUser"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyPassword
        {
            get { return (string)this["ProxyPassword"]; }
        }
    }
}
