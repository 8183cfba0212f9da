/*
 * Defines the numeric codes passed to ExceptionsAtHome, matching the return codes listed in the
 * patient methods' documentation.
 */
namespace LibAtHome.Trace_Exception
{
    /// <summary>
    /// Backed by short: zero is success, errors are negative and grouped by tens (input fields,
    /// credentials, connection).
    /// </summary>
    public enum CodeErreurAtHome : short
    {
        SUCCES = 0,
        ERR_DATE_INVALIDE = -1,
        ERR_DOSSIER_INTROUVABLE = -2,
        ERR_FICHIER_INTROUVABLE = -3,
        ERR_DLL_NON_CHARGEE = -4,
        ERR_NOM_PATIENT_INVALIDE = -10,
        ERR_PRENOM_PATIENT_INVALIDE = -11,
        ERR_NOM_NAISSANCE_PATIENT_INVALIDE = -12,
        ERR_SEXE_PATIENT_INVALIDE = -13,
        ERR_DATE_NAISSANCE_PATIENT_INVALIDE = -14,
        /// <summary>
        /// Raised when the id is empty or does not parse as a Guid.
        /// </summary>
        ERR_ID_PATIENT_INVALIDE = -15,
        ERR_CODE_INSTANCE_INVALIDE = -20,
        ERR_API_KEY_INVALIDE = -21,
        ERR_API_SECRET_INVALIDE = -22,
        ERR_PROBLEME_CONNEXION = -30,
        ERR_SERVEUR_TIMEOUT = -31,
        /// <summary>
        /// Raised when the service returns AuthenticationFailed.
        /// </summary>
        ERR_PARAMETRES_CONNEXION = -32,
        ERR_INCONNUE = -1000,
    }
}
