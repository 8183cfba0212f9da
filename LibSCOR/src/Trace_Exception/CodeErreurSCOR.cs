/*
 * Lists the SCOR error codes as 16-bit values: zero is success and every error is negative.
 */
namespace LibSCOR.Trace_Exception
{
    /// <summary>
    /// Enumération des code d'erreur courant SCOR pour utilisation en .NET
    /// </summary>
    public enum CodeErreurSCOR : short
    {
        SUCCES = 0,
        ERR_MEMOIRE = - 1,
        ERR_PTR_INVALIDE = - 2,
        ERR_PARAMETRE_INVALIDE = - 3,
        ERR_BUFFER_TROP_PETIT = - 4,
        ERR_DATE_INVALIDE = - 5,
        ERR_DOSSIER_INTROUVABLE = - 6,
        ERR_FICHIER_INTROUVABLE = - 7,
        ERR_PROBLEME_CONNEXION = - 8,
        ERR_PROP_INTROUVABLE = - 30,
        ERR_PROP_INVALIDE = - 31,
        /// <summary>
        /// Codes are grouped by range: -1 to -8 general, -30s properties, -60s certificates and
        /// CRLs, -70s OpenSSL. They are not listed in numeric order.
        /// </summary>
        ERR_CERTIF_INTROUVABLE = - 60,
        ERR_CERTIF_INVALIDE = - 61,
        ERR_CERTIF_PERIME = - 67,
        ERR_CERTIF_REVOQUE = - 62,
        ERR_LISTE_REVOCATION_INVALIDE = - 63,
        ERR_LISTE_REVOCATION_INTROUVABLE = - 66,
        ERR_CHAINE_CERTIF_INVALIDE = - 64,
        ERR_CONNEXION_SERVEUR = - 65,
        ERR_OPENSSL_EXE_INTROUVABLE = - 70,
        ERR_OPENSSL = - 71,
        ERR_INCONNUE = - 1000,
    }
}
