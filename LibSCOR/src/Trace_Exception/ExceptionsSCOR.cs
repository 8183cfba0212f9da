/*
 * Maps each CodeErreurSCOR to a French label in a static table that the static constructor builds
 * once. Exceptions built here take either that label or a caller's text as their message. The code
 * stays readable through CodeErreur and appears in a three-line ToString.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LibSCOR.Trace_Exception
{
    /// <summary>
    /// Exception qui porte un CodeErreurSCOR, que les fonctions exportées rendent à l'hôte comme
    /// code de retour.
    /// </summary>
    public class ExceptionsSCOR : ApplicationException
    {
        #region - ATTRIBUTS
        private CodeErreurSCOR m_CodErr;
        #endregion

        /// <summary>
        /// The message comes from GetLibelle, so a code with no label still gets the ERR_INCONNUE
        /// text instead of failing.
        /// </summary>
        public ExceptionsSCOR( CodeErreurSCOR CodErr )
            : base( GetLibelle( CodErr ) )
        {
            m_CodErr = CodErr;
        }

        /// <summary>
        /// Entite uses this form to put the property name in the message; the label table is not
        /// consulted.
        /// </summary>
        public ExceptionsSCOR( CodeErreurSCOR CodErr, string Message )
            : base( Message )
        {
            m_CodErr = CodErr;
        }

        #region - CLASSE
        /// <summary>
        /// Keyed by the enum and filled once by the static constructor; after that it is only read.
        /// </summary>
        static SortedDictionary<CodeErreurSCOR, string> s_TabLib;

        /// <summary>
        /// A code added to CodeErreurSCOR needs a line here too, or GetLibelle returns the
        /// unknown-error label for it.
        /// </summary>
        static ExceptionsSCOR()
        {
            s_TabLib = new SortedDictionary<CodeErreurSCOR, string>();

            s_TabLib[CodeErreurSCOR.SUCCES] = "Aucune erreur.";
            s_TabLib[CodeErreurSCOR.ERR_MEMOIRE] = "Erreur d'allocation mémoire.";
            s_TabLib[CodeErreurSCOR.ERR_PTR_INVALIDE] = "Pointeur invalide.";
            s_TabLib[CodeErreurSCOR.ERR_PARAMETRE_INVALIDE] = "Paramètre invalide.";
            s_TabLib[CodeErreurSCOR.ERR_BUFFER_TROP_PETIT] = "Le buffer est trop petit.";
            s_TabLib[CodeErreurSCOR.ERR_DATE_INVALIDE] = "Date invalide.";
            s_TabLib[CodeErreurSCOR.ERR_DOSSIER_INTROUVABLE] = "Dossier introuvable.";
            s_TabLib[CodeErreurSCOR.ERR_FICHIER_INTROUVABLE] = "Fichier introuvable.";
            s_TabLib[CodeErreurSCOR.ERR_PROBLEME_CONNEXION] = "Un problème de connexion est survenu.";

            s_TabLib[CodeErreurSCOR.ERR_PROP_INTROUVABLE] = "Propriété introuvable.";
            s_TabLib[CodeErreurSCOR.ERR_PROP_INVALIDE] = "Propriété invalide.";

            s_TabLib[CodeErreurSCOR.ERR_CERTIF_INTROUVABLE] = "Certificat introuvable.";
            s_TabLib[CodeErreurSCOR.ERR_CERTIF_INVALIDE] = "Certificat invalide.";
            s_TabLib[CodeErreurSCOR.ERR_CERTIF_PERIME] = "Le certificat est périmé.";
            s_TabLib[CodeErreurSCOR.ERR_CERTIF_REVOQUE] = "Le certificat est révoqué.";
            s_TabLib[CodeErreurSCOR.ERR_LISTE_REVOCATION_INVALIDE] = "Liste de révocation invalide.";
            s_TabLib[CodeErreurSCOR.ERR_LISTE_REVOCATION_INTROUVABLE] = "Liste de révocation introuvable.";
            s_TabLib[CodeErreurSCOR.ERR_CHAINE_CERTIF_INVALIDE] = "La chaîne de certification est invalide.";
            s_TabLib[CodeErreurSCOR.ERR_CONNEXION_SERVEUR] = "Connexion au serveur LDAP impossible.";

            s_TabLib[CodeErreurSCOR.ERR_OPENSSL_EXE_INTROUVABLE] = "Le programme OpenSSL est introuvable.";
            s_TabLib[CodeErreurSCOR.ERR_OPENSSL] = "Erreur lors de l'exécution d'OpenSSL.";

            s_TabLib[CodeErreurSCOR.ERR_INCONNUE] = "Erreur inconnue.";
        }

        public static string GetLibelle( CodeErreurSCOR CodErr )
        {
            // The fallback only works because ERR_INCONNUE itself is registered above; without
            // that entry, this lookup would throw KeyNotFoundException.
            if( !s_TabLib.ContainsKey( CodErr ) )   return s_TabLib[CodeErreurSCOR.ERR_INCONNUE];
            else                                    return s_TabLib[CodErr];
        }
        #endregion

        #region - PROPRIETES
        public CodeErreurSCOR CodeErreur { get { return m_CodErr; } }
        #endregion

        #region - AFFICHAGE
        public override string ToString()
        {
            StringBuilder S = new StringBuilder();

            // Three aligned lines: the code's name, then TargetSite, then the message. TargetSite
            // stays empty until the exception has been thrown. Stack trace and inner exception are
            // not included.
            S.AppendLine( "[Exception] Code    : " + CodeErreur );
            S.AppendLine( "            Source  : " + TargetSite );
            S.AppendLine( "            Message : " + Message );

            return S.ToString();
        }
        #endregion
    }
}
