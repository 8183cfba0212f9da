using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Model;
using LibAtHome.DLL;
using LibAtHome.Tools;
using LibAtHome.Trace_Exception;
using LibEntite.Tools;
using System;
using System.Diagnostics;

namespace LibAtHome.AtHome
{
    /// <summary>
    /// Reads a patient by file id and flattens the result into the same keys used as input by
    /// creation and update.
    /// </summary>
    public static class ConsulterPatient
    {
        /// <summary>
        /// Permet de récupérer les informations d'un patient à l'aide de son id.
        /// </summary>
        /// <param name="infosPatient">Entité contenant les informations du patient</param>
        /// <code language="css">
        ///CODE RETOUR
        /// 0		Aucune erreur.
        /// -4  La DLL n'est pas chargée
        /// -15 Problème sur le parametre ID (vide ou null)
        /// -21 Mauvais API KEY
        /// -22 Mauvais API SECRET
        /// -32     Probleme de paramètres de connexion user / password incorrects.
        /// </code>
        /// <remarks>
        /// AtHome_ConsulterPatient  (appelant) -> ConsulterPatient (Lancer()) (= appel la class ConsulterPatient et la fct Lancer())
        ///                                 -> TraitementRéponse (Lance fonction privée)
        /// <para>
        ///  EXEMPLE :  Code référence.
        ///            AtHomeConsulterPatientRef.Lancer(infos)
        /// </para>
        /// </remarks>
        /// 
        public static Entite Lancer(Entite infosPatient)
        {
            //Trace de début de la méthode DLL
            TraceAtHome.TraceFct("AtHome_ConsulterPatient", true);
            TraceAtHome.TraceFctArg(true, infosPatient);
            TraceAtHome.TraceCom("Début de la consultation du patient.");

            //Variables necessaires
            string apiKey = DLL.Lib.Infos.GetProp<string>("api_key");
            string apiSecret = DLL.Lib.Infos.GetProp<string>("api_secret");
            string instanceCode = DLL.Lib.Infos.GetProp<string>("instance_code");

            // An empty id raises -15 before any service call.
            string id = infosPatient.GetProp<string>("id", "");
            if (string.IsNullOrEmpty(id)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE); }

            Entite retourEntite = new Entite();

            //Conversion de l'id du dossier
            TraceAtHome.TraceCom("Création du corps");
            Guid dossierId = new Guid();
            try
            {
                // Parse throws on a malformed id, which raises -15 before any service call.
                dossierId = Guid.Parse(id);
            }
            catch
            {
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE);
            }
            //Appel du webService
            Garsaza.AtHome.AtHomeClient.Client clientWcf = new Garsaza.AtHome.AtHomeClient.Client(apiKey, apiSecret, instanceCode);
            Result<PatientResultV0> repPatient = clientWcf.RecupererPatient(dossierId);

            //Autres erreurs possibles
            if (repPatient.ReturnCode == (int)ReturnCodes.AuthenticationFailed)
            {
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_PARAMETRES_CONNEXION);
            }

            retourEntite = TraitementReponse(repPatient, dossierId);

            //Trace de fin de la méthode appelante
            TraceAtHome.TraceCom("Fin de la consultation du patient.");
            TraceAtHome.TraceFctArg(false, retourEntite);
            TraceAtHome.TraceFct("AtHome_ConsulterPatient", false);

            return retourEntite;
        }


        /// <summary>
        /// 	/// Traite la réponse reçue par le webService.
        /// </summary>
        /// <param name="repPatient">Le résultat renvoyé par le webservice.</param>
        /// <param name="dossierId">L'id du dossier du patient.</param>
        /// <returns>Entité traitée </returns>
        private static Entite TraitementReponse(Result<PatientResultV0> repPatient, Guid dossierId)
        {
            TraceAtHome.TraceCom("Début du traitement de la réponse.");

            Entite retourEntite = new Entite();

            retourEntite["code_retour"] = repPatient.ReturnCode;
            // Without an entity (an unknown file), the result holds the return code and the messages only.
            if (repPatient.Entity != null)
            {
                retourEntite["nom"] = repPatient.Entity.Nom;
                retourEntite["prenom"] = repPatient.Entity.Prenom;
                retourEntite["nom_naissance"] = repPatient.Entity.NomNaissance;
                retourEntite["sexe_id"] = repPatient.Entity.SexeId.ToString();
                // id is stored as a Guid, not as a string as in ModifierPatient.
                retourEntite["id"] = dossierId;

                // Petites purges
                if (!string.IsNullOrEmpty(repPatient.Entity.CiviliteId.ToString())) { retourEntite["civilite_id"] = repPatient.Entity.CiviliteId.ToString(); }
                Utils.CreationEntiteFromReponse(ref retourEntite, repPatient);
                if (repPatient.Entity.OrdreNaissance != null) { retourEntite["ordre_naissance"] = repPatient.Entity.OrdreNaissance; }
                // date_naissance is written as yyyyMMdd when a real date exists, otherwise as the
                // lunar text, and is left absent when neither is present.
                if (repPatient.Entity.DateNaissance != null)
                {
                    retourEntite["date_naissance"] = repPatient.Entity.DateNaissance.Value.ToString("yyyyMMdd");
                }
                else if (!string.IsNullOrEmpty(repPatient.Entity.DateNaissanceLunaire))
                {
                    retourEntite["date_naissance"] = repPatient.Entity.DateNaissanceLunaire;
                }
                // The optional keys are added only when they hold a value, so their absence means no
                // data.
                if (repPatient.Entity.DateDeces != null) { retourEntite["date_deces"] = repPatient.Entity.DateDeces.Value.ToString("yyyyMMdd"); }
                if (!string.IsNullOrEmpty(repPatient.Entity.NumeroSecu)) { retourEntite["numero_secu"] = repPatient.Entity.NumeroSecu; }
                if (!string.IsNullOrEmpty(repPatient.Entity.CleNumeroSecu)) { retourEntite["cle_numero_secu"] = repPatient.Entity.CleNumeroSecu; }
            }
            
            if (repPatient.Messages != null)
            {
                // pour la plupart du temps y'a aucun message dans retour database
                retourEntite["messages"] = string.Empty;
                for (int i = 0; i < repPatient.Messages.Length; i++)
                {
                    retourEntite["messages"] = retourEntite["messages"] + repPatient.Messages[i] + "\n";
                }
            }

            TraceAtHome.TraceCom("Fin du traitement de la réponse.");

            return retourEntite;
        }
    }
}
