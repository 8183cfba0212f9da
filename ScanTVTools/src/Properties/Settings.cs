using System.Configuration;

namespace ScanTV.Properties
{
    /// <summary>
    /// The ScanTV program's user settings: the chosen scanner, its colour mode and its resolution,
    /// kept in the user's settings file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Device
        {
            get { return (string)this["Device"]; }
            set { this["Device"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Couleur
        {
            get { return (int)this["Couleur"]; }
            set { this["Couleur"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DPI
        {
            get { return (int)this["DPI"]; }
            set { this["DPI"] = value; }
        }
    }
}
