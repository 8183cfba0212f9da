using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using LibAtHome.AtHome;
using LibAtHome.Trace_Exception;
using LibEntite.Tools;
using System;
using System.ServiceModel;

namespace LibAtHome.DLL
{
    /// <summary>
    /// Interface exporté de la dll AtHome.
    /// </summary>
    public class FctExportees
    {
        // FONCTIONS EXPORTEES

        /// <summary>
        /// Shéma du fichier de config :
        /// [Infos]
        /// - ressources [optionnel, par défaut map sur le nom du dossier courant]
        /// [A @Home]
        /// - api_key
        /// - api_secret
        /// - instance_code
        /// Codes retour :
        ///     - SUCCES = 0
        ///     - ERR_DATE_INVALIDE = -1
        ///     - ERR_DOSSIER_INTROUVABLE = -2
        ///     - ERR_FICHIER_INTROUVABLE = -3
        ///     - ERR_DLL_NON_CHARGEE = -4
        ///     
        ///     - ERR_NOM_PATIENT_INVALIDE = -10    
        ///     - ERR_PRENOM_PATIENT_INVALIDE = -11
        ///     - ERR_NOM_NAISSANCE_PATIENT_INVALIDE = -12
        ///     - ERR_SEXE_PATIENT_INVALIDE = -13
        ///     - ERR_DATE_NAISSANCE_PATIENT_INVALIDE = -14
        ///     - ERR_ID_PATIENT_INVALIDE = -15
        ///     
        ///     - ERR_CODE_INSTANCE_INVALIDE = -20
        ///     - ERR_API_KEY_INVALIDE = -21
        ///     - ERR_API_SECRET_INVALIDE = -22
        ///     
        ///     - ERR_PROBLEME_CONNEXION = -30
        ///     - ERR_SERVEUR_TIMEOUT = -31
        ///     - ERR_PARAMETRES_CONNEXION = -32
        ///     
        ///     - ERR_INCONNUE = -1000
        /// </summary>
        /// <param name="props">Entité contenant les infos nécessaire au chargement de la librairie</param>
        /// <returns>Code erreur (< 0 Erreur critique, > 0 Erreur fonction exécutée)</returns>
        public static CodeErreurAtHome AtHome_InitLIB(Entite props)
        {
            try
            {
                Lib.Chargement(props);
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc(EAH);
                return EAH.CodeErreur;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc(E);
                // Any exception that is not an ExceptionsAtHome is reported as ERR_INCONNUE.
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }

        /// <summary>
        /// Décharge la DLL
        /// </summary>
        /// <returns></returns>
        public static CodeErreurAtHome AtHome_TermLIB()
        {
            try
            {
                Lib.Dechargement();
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc( EAH );
                return EAH.CodeErreur;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc( E );
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }

        /// <summary>
        /// Renvoi le libellé correspondant à un code erreur pour la DLL.
        /// </summary>
        /// <param name="code">Le code erreur</param>
        /// <param name="buf">Le pointeur du buffer</param>
        /// <param name="tailleBuf">La taille du buffer en octet</param>
        /// <returns></returns>
        public static CodeErreurAtHome AtHome_GetLibelleErreur(short code, IntPtr buf, int tailleBuf)
        {
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                // On crée le libelle
                string libelle = ExceptionsAtHome.GetLibelle((CodeErreurAtHome) code);
                // On copie le libelle dans le buffer
                Outils.CopyStringToPtr(libelle, buf, tailleBuf);
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc( EAH );
                return EAH.CodeErreur;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc( E );
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }

        /// <summary>
        /// Retourne la version de la DLL.
        /// </summary>
        /// <param name="buf">Le pointeur du buffer</param>
        /// <param name="tailleBuf">La taille du buffer en octet</param>
        /// <returns></returns>
        public static CodeErreurAtHome AtHome_GetVersionDLL(IntPtr buf, int tailleBuf)
        {
            try
            {
                Outils.CopyStringToPtr("", buf, tailleBuf);
                // On crée le libelle
                string libelle = VersionDLL.GetVersionDLL();
                // On copie le libelle dans le buffer
                Outils.CopyStringToPtr(libelle, buf, tailleBuf);
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc( EAH );
                return EAH.CodeErreur;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc( E );
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }

        /// <summary>
        /// Obtiens un cookie sur le serveur pour la session.
        /// </summary>
        /// <param name="resultat">Le resultat l'entité en réponse avec comme proprité cookie</param>
        /// <returns></returns>
        public static CodeErreurAtHome AtHome_ObtenirCookie(out Entite resultat)
        {
            // resultat stays null on any error.
            resultat = null;
            try
            {
                resultat = ObtenirCookie.Lancer();
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc(EAH);
                return EAH.CodeErreur;
            }
            catch (EndpointNotFoundException ENFE)
            {
                TraceAtHome.TraceExc(ENFE);
                return CodeErreurAtHome.ERR_PROBLEME_CONNEXION;
            }
            catch (TimeoutException TE)
            {
                TraceAtHome.TraceExc(TE);
                return CodeErreurAtHome.ERR_SERVEUR_TIMEOUT;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc(E);
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }

        /// <summary>
        /// Obtiens l'url pour la synchronisation du dossier patient avec le serveur.
        /// </summary>
        /// <param name="resultat">Le resultat l'entité en réponse avec comme proprité url</param>
        /// <returns></returns>
        public static CodeErreurAtHome AtHome_ObtenirUrl(out Entite resultat)
        {
            resultat = null;
            try
            {
                resultat = ObtenirUrl.Lancer();
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc(EAH);
                return EAH.CodeErreur;
            }
            catch (EndpointNotFoundException ENFE)
            {
                TraceAtHome.TraceExc(ENFE);
                return CodeErreurAtHome.ERR_PROBLEME_CONNEXION;
            }
            catch (TimeoutException TE)
            {
                TraceAtHome.TraceExc(TE);
                return CodeErreurAtHome.ERR_SERVEUR_TIMEOUT;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc(E);
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }

        /// <summary>
        /// Synchronise le patient.
        /// </summary>
        /// <param name="infosPatient">Les informations du patient, si l'identifiant est présent on modifie le patient corespondant</param>
        /// <param name="resultat">Le resultat l'entité en réponse avec comme proprité code_retour</param>
        /// <returns></returns>
        public static CodeErreurAtHome AtHome_SynchroPatient(Entite infosPatient, out Entite resultat)
        {
            resultat = null;
            try
            {
                // Si un identifiant est présent, on modifie le patient
                if (infosPatient.Contient("id"))
                    resultat = ModifierPatient.Lancer(infosPatient);
                else
                {
                    // Sinon on cré le patient
                    resultat = CreerPatient.Lancer(infosPatient);
                    // SUCCES here only means nothing threw. The server outcome is in the
                    // code_retour of resultat.
                    if (resultat.GetProp<int>("code_retour") == 1003)
                    {
                        infosPatient["id"] = resultat.GetProp<string>("id");
                        resultat = null;
                        resultat = ModifierPatient.Lancer(infosPatient);
                    }
                }
            }
            catch (ExceptionsAtHome EAH)
            {
                // Exception attrapée
                TraceAtHome.TraceExc(EAH);
                return EAH.CodeErreur;
            }
            catch (EndpointNotFoundException ENFE)
            {
                TraceAtHome.TraceExc(ENFE);
                return CodeErreurAtHome.ERR_PROBLEME_CONNEXION;
            }
            catch (TimeoutException TE)
            {
                TraceAtHome.TraceExc(TE);
                return CodeErreurAtHome.ERR_SERVEUR_TIMEOUT;
            }
            catch (Exception E)
            {
                // Exception inconnue
                TraceAtHome.TraceExc(E);
                return CodeErreurAtHome.ERR_INCONNUE;
            }

            return CodeErreurAtHome.SUCCES;
        }
    }
}
