/*
 * Reads and writes registry data: an install folder from the machine-wide App Paths entry and a
 * device name under the current user's key. The constructor loads both into static properties
 * shared by every instance. getCheminFichierINI builds its path from that stored folder, so it
 * returns null until a BDR has been constructed and found a folder.
 */
using Microsoft.Win32;
namespace ScanTV.Tools
{
    class BDR
    {
        private const string m_nomFichierINI = "scan.txt";
        private const string m_cheminTVInBDR = @"SOFTWARE\EVROVIK";
        private const string m_telescan_device = "telescan_device";
        private const string m_cheminTelescanDevice = @"SOFTWARE\EVROVIK\telescan_device";
        private const string m_cheminInstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\App.exe";
        private const string m_path = "Path";
        private const string m_cheminPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\App.exe\Path";

        /// <summary>
        /// Static with private setters, so every new BDR overwrites these for all callers; they are
        /// null when the registry has no usable value.
        /// </summary>
        public static string m_device { get; private set; }
        public static string m_cheminTV { get; private set; }

        public BDR()
        {
            m_cheminTV = getCheminTV();
            m_device = getDevice();
        }

        /// <summary>
        /// Opens the HKLM key read-only and returns null when the key, its Path value, or that
        /// value's text is missing or empty, so callers get either null or a non-empty string.
        /// </summary>
        public string getCheminTV()
        {
            var cheminTV = "";

            RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            using (var nestedKey = localMachine.OpenSubKey(m_cheminInstall, false))
            {
                if (nestedKey == null)
                {
                    return null;
                }

                if (nestedKey.GetValue(m_path) == null)
                {
                    return null;
                }

                cheminTV = nestedKey.GetValue(m_path).ToString();
            }

            return string.IsNullOrEmpty(cheminTV) ? null : cheminTV;
        }


        public string getDevice()
        {
            var device = "";

            RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;

            // The key is opened writable although this method only reads it; a missing key yields
            // null and is not created here.
            using (var nestedKey = currentUser.OpenSubKey(m_cheminTVInBDR, true))
            {
                if (nestedKey == null)
                {
                    return null;
                }

                if (nestedKey.GetValue(m_telescan_device) == null)
                {
                    return null;
                }

                device = nestedKey.GetValue(m_telescan_device).ToString();
            }

            return string.IsNullOrEmpty(device) ? null : device;
        }

        /// <summary>
        /// Creates the current-user key on first save, then writes the value; m_device keeps its
        /// old value until a new BDR is constructed.
        /// </summary>
        public void saveDevice(string deviceAEnregistrer)
        {
            RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;

            var nestedKey = currentUser.OpenSubKey(m_cheminTVInBDR, true);

            if (nestedKey == null)
            {
                nestedKey = currentUser.CreateSubKey(m_cheminTVInBDR);
            }


            // Disposes the key whether it was opened or just created.
            using (nestedKey)
                nestedKey.SetValue(m_telescan_device, deviceAEnregistrer);
        }

        /// <summary>
        /// Joins with a forward slash, and a null or empty name falls back to the default; for
        /// example, a folder of C:\ScanTV gives C:\ScanTV/scan.txt.
        /// </summary>
        public string getCheminFichierINI(string nomDuFichierINI = m_nomFichierINI)
        {
            return string.IsNullOrEmpty(m_cheminTV)
                ? null
                : string.IsNullOrEmpty(nomDuFichierINI) ? m_cheminTV + "/" + m_nomFichierINI : m_cheminTV + "/" + nomDuFichierINI;
        }

    }
}
