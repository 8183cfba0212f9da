/*
 * Mirrors three application settings in static properties: Load copies them from the settings
 * store, and each Save method writes one value, persists the store and then reloads all three.
 */
namespace ScanTV.Tools
{
    public static class UserPreferences
    {
        /// <summary>
        /// Setting these changes only the cached copy; the next Load or Save overwrites any such
        /// change with the stored value.
        /// </summary>
        public static string m_Device { get; set; }
        public static int m_Couleur { get; set; }
        public static int m_DPI { get; set; }

        /// <summary>
        /// Does nothing beyond calling Load.
        /// </summary>
        public static void Refresh()
        {
            Load();
        }

        public static void Load()
        {
            m_Device = ScanTV.Properties.Settings.Default.Device;
            m_Couleur = ScanTV.Properties.Settings.Default.Couleur;
            m_DPI = ScanTV.Properties.Settings.Default.DPI;
        }

        public static void SaveDeviceId(string DeviceId)
        {
            ScanTV.Properties.Settings.Default.Device = DeviceId;
            ScanTV.Properties.Settings.Default.Save();
            Load();
        }

        public static void SaveCouleur(int Couleur)
        {
            ScanTV.Properties.Settings.Default.Couleur = Couleur;
            ScanTV.Properties.Settings.Default.Save();
            Load();
        }

        public static void SaveDPI(int DPI)
        {
            ScanTV.Properties.Settings.Default.DPI = DPI;
            ScanTV.Properties.Settings.Default.Save();
            Load();
        }
    }
}
