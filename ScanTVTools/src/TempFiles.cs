namespace ScanTV.Tools
{
    ///////////////////////////////////////////////////////////
    ///
    /// <summary>
    ///  Set des outils permettant de gérer un dossier de
    ///  fichiers temporaires
    /// </summary>
    /// 
    ///////////////////////////////////////////////////////////
    internal class TempFiles : System.IDisposable    
    {
        #region nom des dossiers et fichiers temporaires
        const string    m_nomDossierTempTV  = "outils/temp";
        const string    m_nomDossierTemp    = "temp";
        #endregion
        #region accesseurs
        /// <summary>
        /// Null until createTempDirectory runs, so deleteTempFiles called before it fails on a null
        /// folder path.
        /// </summary>
        public static string m_dossierTemp
        {
            get;
            private set;
        }
        /// <summary>
        /// Process id as decimal text. Session files are deleted when their file name holds this
        /// number, not as part of a longer one.
        /// </summary>
        public static string m_idSession
        {
            get;
            private set;
        }
        #endregion
        #region créateur
        /// <summary>
        /// Création du dossier temporaire
        /// </summary>
        public static string createTempDirectory()
        {
            //## récupère id session
            m_idSession = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            ////## sans BDR TV
            if (string.IsNullOrEmpty(BDR.m_cheminTV))
            {
                // Backslashes become slashes, so "C:\Scan" gives "C:/Scan/temp".
                m_dossierTemp = (System.IO.Directory.GetCurrentDirectory() + "/" + m_nomDossierTemp).Replace("\\", "/");
                // création dossier temporaire
                if (!System.IO.Directory.Exists(m_dossierTemp))
                {
                    System.IO.Directory.CreateDirectory(m_dossierTemp);
                }
           }
            ////## avec BDR TV
            else
            {
                // Same slash rewrite as the working-directory branch, under the host's tools
                // folder.
                m_dossierTemp = (BDR.m_cheminTV + "/" + m_nomDossierTempTV).Replace("\\", "/");
                // création dossier temporaire
                if (!System.IO.Directory.Exists(m_dossierTemp))
                {
                    // CreateDirectory also builds a missing "outils" parent in the same call.
                    System.IO.Directory.CreateDirectory(m_dossierTemp);
                }
            }
            // renvoie nom
            return m_dossierTemp;
        }
        #endregion
        #region raz
        /// <summary>
        /// Supprime les fichiers temporaires de cette session
        /// </summary>
        public static void    deleteTempFiles()
        {
            // récupère liste fichiers
            string[] filesList = System.IO.Directory.GetFiles(m_dossierTemp);
            // pour chaque fichier
            for (int i = 0; i < filesList.Length; i++)
            {
                // si fichier appartient à cette session
                if (System.Text.RegularExpressions.Regex.IsMatch(System.IO.Path.GetFileName(filesList[i]), "(?<![0-9])" + m_idSession + "(?![0-9])"))
                {
                    // supprime fichier
                    System.IO.File.Delete(filesList[i]);
                }
            }
        }
        #endregion
        #region gestion dispose
        /// <summary>
        /// Destructeur de l'objet
        /// </summary>
        public void Dispose()
        {
            // Dispose this class and suppress its finalizer to make sure it 
            // does not get called again when object is garbage collected.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The session id and folder are static, so disposing any instance removes the scratch
        /// files of the whole process.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // We can dispose managed resources here.
            if (disposing)
            {
                // Supprime les fichiers temporaires de la session
                deleteTempFiles();
            }
        }
        #endregion
    }
}
