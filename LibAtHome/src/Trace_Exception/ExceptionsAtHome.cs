/*
 * Carries a CodeErreurAtHome through an exception and maps each code to a French message. A static
 * table, filled once before the type is first used, supplies the default message for the code-only
 * constructor. The same table backs GetLibelle, which AtHome_GetLibelleErreur copies into a
 * caller's buffer. The exported functions catch this type and return its code, and ToString sets
 * the text that TraceExc logs.
 */
using LibAtHome.Tools;
using System;
using System.Collections.Generic;
using System.Text;

namespace LibAtHome.Trace_Exception
{
    public class ExceptionsAtHome : ApplicationException
    {
        #region - ATTRIBUTS
        private CodeErreurAtHome m_CodErr;
        #endregion

        /// <summary>
        /// The message comes from the table, so a code without an entry gets the ERR_INCONNUE text.
        /// </summary>
        public ExceptionsAtHome( CodeErreurAtHome CodErr )
            : base( GetLibelle( CodErr ) )
        {
            m_CodErr = CodErr;
        }

        /// <summary>
        /// Used when the message must carry detail, such as the missing folder name in
        /// Lib.Chargement. The code is still kept separately from the text.
        /// </summary>
        public ExceptionsAtHome( CodeErreurAtHome CodErr, string Message )
            : base( Message )
        {
            m_CodErr = CodErr;
        }

        #region - CLASSE
        static SortedDictionary<CodeErreurAtHome, string> s_TabLib;

        static ExceptionsAtHome()
        {
            s_TabLib = new SortedDictionary<CodeErreurAtHome, string>();

            s_TabLib[CodeErreurAtHome.SUCCES] = "Aucune erreur.";
            s_TabLib[CodeErreurAtHome.ERR_DATE_INVALIDE] = "Format de date invalide.";
            s_TabLib[CodeErreurAtHome.ERR_DOSSIER_INTROUVABLE] = "Dossier introuvable.";
            s_TabLib[CodeErreurAtHome.ERR_FICHIER_INTROUVABLE] = "Fichier introuvable.";

            s_TabLib[CodeErreurAtHome.ERR_DLL_NON_CHARGEE] = "Cette fonction requiert un chargement de la DLL.";

            s_TabLib[CodeErreurAtHome.ERR_NOM_PATIENT_INVALIDE] = "Le nom du patient est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_PRENOM_PATIENT_INVALIDE] = "Le prénom du patient est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_NOM_NAISSANCE_PATIENT_INVALIDE] = "Le nom de naissance du patient est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_SEXE_PATIENT_INVALIDE] = "Le sexe du patient est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_DATE_NAISSANCE_PATIENT_INVALIDE] = "La date de naissance patient est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE] = "L'ID du patient est invalide.";

            s_TabLib[CodeErreurAtHome.ERR_CODE_INSTANCE_INVALIDE] = "Le code d'instance est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_API_KEY_INVALIDE] = "Le login est invalide.";
            s_TabLib[CodeErreurAtHome.ERR_API_SECRET_INVALIDE] = "Le mot de passe est invalide.";

            s_TabLib[CodeErreurAtHome.ERR_PROBLEME_CONNEXION] = "Un problème de connexion est survenu.";
            s_TabLib[CodeErreurAtHome.ERR_SERVEUR_TIMEOUT] = "Le serveur ne répond pas.";
            s_TabLib[CodeErreurAtHome.ERR_PARAMETRES_CONNEXION] = "Les paramètres de connexion sont erronés.";


            s_TabLib[CodeErreurAtHome.ERR_INCONNUE] = "Erreur inconnue.";
        }

        public static string GetLibelle( CodeErreurAtHome CodErr )
        {
            // A code with no entry, such as a short like -5 cast to the enum, falls back to the
            // ERR_INCONNUE text instead of throwing.
            if( !s_TabLib.ContainsKey( CodErr ) )   return s_TabLib[CodeErreurAtHome.ERR_INCONNUE];
            else                                    return s_TabLib[CodErr];
        } 
        #endregion

        #region - PROPRIETES
        public CodeErreurAtHome CodeErreur { get { return m_CodErr; } }
        #endregion

        #region - AFFICHAGE
        /// <summary>
        /// Affiche les propiétés de l'exception.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder S = new StringBuilder();

            // TraceExc passes the exception to WriteLine, which calls this override, so these
            // three lines are what appear in the trace log.
            S.AppendLine( "[Exception] Code    : " + CodeErreur );
            S.AppendLine( "            Source  : " + TargetSite );
            S.AppendLine( "            Message : " + Message );

            return S.ToString();
        }
        #endregion
    }
}
