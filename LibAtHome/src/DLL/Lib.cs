using LibAtHome.Tools;
using System;
using System.IO;
using LibEntite.Tools;
using LibAtHome.Trace_Exception;

namespace LibAtHome.DLL
{
    /// <summary>
    /// Holds the loaded settings. While the field is null, Infos throws ERR_DLL_NON_CHARGEE.
    /// </summary>
    public static class Lib
    {
        private static Entite s_Infos = null;

        static Lib() { }

        /// <summary>
        /// Charge l'ensemble des informations de la dll grace aux infos passées en paramètres
        /// </summary>
        /// <param name="Opt">Données nécessaires au chargement de la DLL :
        /// <list type="bullet">
        /// <item>api_key</item>
        /// <item>api_secret</item>
        /// <item>instance_code</item>
        /// <item>ressources [optionnel, par défaut map sur le nom du dossier courant]</item>
        /// </list>
        /// </param>
        public static void Chargement(Entite Opt)
        {
            // Checks run in this order, so the first missing value decides the code: key, then
            // secret, then instance code, then folder.
            string clef = Opt.GetProp<string>("api_key", "");
            if( String.IsNullOrEmpty( clef ) ) throw new ExceptionsAtHome( CodeErreurAtHome.ERR_API_KEY_INVALIDE );
            string secret = Opt.GetProp<string>("api_secret", "");
            if( String.IsNullOrEmpty( secret ) ) throw new ExceptionsAtHome( CodeErreurAtHome.ERR_API_SECRET_INVALIDE );
            string instance = Opt.GetProp<string>("instance_code", "");
            if( String.IsNullOrEmpty( instance ) ) throw new ExceptionsAtHome( CodeErreurAtHome.ERR_CODE_INSTANCE_INVALIDE );
            // When no folder is given, it defaults to the current directory at load time.
            string ressources = Opt.GetProp<string>( "ressources", Directory.GetCurrentDirectory() );
            if( !Directory.Exists( ressources ) ) throw new ExceptionsAtHome( CodeErreurAtHome.ERR_DOSSIER_INTROUVABLE, "Dossier " + ressources + " introuvable." );

            // Set only once every check has passed, so a failed load keeps the previous settings.
            s_Infos = new Entite();
            s_Infos["api_key"] = clef;
            // Only the SHA-256 hex of the secret is kept, never the secret as given.
            s_Infos["api_secret"] = SHA256Helper.HashPassword(secret);
            s_Infos["instance_code"] = instance;
            s_Infos["ressources"] = ressources;
        }

        /// <summary>
        /// Déchargement de toutes les infomations de la dll.
        /// </summary>
        public static void Dechargement()
        {
            s_Infos = null;
            GC.Collect();
        }

        public static bool EstChargee { get { return (s_Infos != null); } } 

        // Accesseur sur les informations de la dll
        public static Entite Infos { get { VerifieSiChargee();  return s_Infos; } }

        /// <summary>
        /// Construit un chemin à partir du chemin des ressources de la DLL
        /// </summary>
        /// <param name="nomRessource">Nom de la ressource de la DLL</param>
        /// <returns>Le chemin de la ressource</returns>
        public static string CreerCheminRessource( string nomRessource )
        {
            // Without a configured folder, or before loading, the current directory is used. A
            // relative folder is made absolute before the name is appended.
            string direc = EstChargee ? s_Infos.GetProp<string>( "ressources", Directory.GetCurrentDirectory() ) : Directory.GetCurrentDirectory();
            string fullDirec = Path.GetFullPath( direc );
            return Path.Combine( fullDirec, nomRessource );
        }

        private static void VerifieSiChargee()
        {
            if( !EstChargee ) throw new ExceptionsAtHome( CodeErreurAtHome.ERR_DLL_NON_CHARGEE );
        }
    }
}
