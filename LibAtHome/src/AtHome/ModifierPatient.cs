using System;
using System.Diagnostics;
using Garsaza.AtHome.PatientDomain.IO.Evrovik;
using LibEntite.Tools;
using LibAtHome.DLL;
using LibAtHome.Tools;
using LibAtHome.Trace_Exception;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Model;
using System.Globalization;

namespace LibAtHome.AtHome
{
    /// <summary>
    /// Updates an existing patient file. The id and the same mandatory fields as creation are
    /// required; the optional fields are sent only when present.
    /// </summary>
    public static class ModifierPatient
    {
        /// <summary>
        /// Permet de modifier un patient.
        /// </summary>
        /// <param name="infosPatient">Entité contenant les informations du patient</param>
        /// <code language="css">
        ///CODE RETOUR
        /// 0		Aucune erreur.
        /// -4      La DLL n'est pas chargée
        /// -10     Problème sur le parametre NOM (vide ou null)
        /// -11     Problème sur le parametre PRENOM (vide ou null)
        /// -12     Problème sur le parametre NOM_NAISSANCE (vide ou null)
        /// -13     Problème sur le parametre SEXE_ID (vide ou null)
        /// -14     Problème sur le parametre DATE_NAISSANCE (vide ou null)
        /// -15     Problème sur le parametre ID (vide ou null)
        /// -21     Mauvais API KEY
        /// -22     Mauvais API SECRET
        /// -32     Problème de paramètres de connexion user / password incorrects.
        /// </code>
        /// <remarks>
        /// AtHome_ModifierPatient  (appelant) -> ModifierPatient (Lancer()) (= appel la class ModifierPatient et la fct Lancer())
        ///                                 -> TraitementRéponse (Lance fonction privée)
        /// <para>
        ///  EXEMPLE :  Code référence.
        ///            AtHomeModifierPatientRef.Lancer(infos)
        /// </para>
        /// </remarks>
        /// 
        public static Entite Lancer(Entite infosPatient)
        {
            //Trace de début de la méthode DLL
            TraceAtHome.TraceFct("AtHome_ModifierPatient", true);
            TraceAtHome.TraceFctArg(true, infosPatient);
            TraceAtHome.TraceCom("Début de la modification du patient.");

            //Variables necessaires
            string apiKey = DLL.Lib.Infos.GetProp<string>("api_key");
            string apiSecret = DLL.Lib.Infos.GetProp<string>("api_secret");
            string instanceCode = DLL.Lib.Infos.GetProp<string>("instance_code");

            // Checks run in a fixed order (id, nom, prenom, nom_naissance, sexe_id,
            // date_naissance), so only the first missing field is reported.
            string id = infosPatient.GetProp<string>("id", "") ;
            if (string.IsNullOrEmpty(id)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE); }
            
                string nom = infosPatient.GetProp<string>("nom", "");
            if (string.IsNullOrEmpty(nom)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_NOM_PATIENT_INVALIDE); }

            string prenom = infosPatient.GetProp<string>("prenom", "");
            if (string.IsNullOrEmpty(prenom)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_PRENOM_PATIENT_INVALIDE); }

            string nomNaissance = infosPatient.GetProp<string>("nom_naissance", "");
            if (string.IsNullOrEmpty(nomNaissance)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_NOM_NAISSANCE_PATIENT_INVALIDE); }

            string sexe = infosPatient.GetProp<string>("sexe_id", "");
            if (string.IsNullOrEmpty(sexe)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_SEXE_PATIENT_INVALIDE); }

            string dateNaissance = infosPatient.GetProp<string>("date_naissance", "");
            if (string.IsNullOrEmpty(dateNaissance)) { throw new ExceptionsAtHome(CodeErreurAtHome.ERR_DATE_NAISSANCE_PATIENT_INVALIDE); }

            Entite retourEntite = new Entite();

            //Creation du body UpdatePatient
            TraceAtHome.TraceCom("Création du corps");
            UpdatePatientWithDossierCSICommandArgsV0 body = new UpdatePatientWithDossierCSICommandArgsV0();
            #region Creation du body
            // Obligatoires
            Guid dossierId = new Guid();
            // Parse throws on a malformed id, which raises -15 before any service call.
            try
            {
                dossierId = Guid.Parse(id);
                body.DossierId = dossierId;
            }
            catch
            {
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_ID_PATIENT_INVALIDE);
            }
            
            body.Nom = nom;
            body.Prenom = prenom;
            body.NomNaissance = nomNaissance;
            body.SexeId = Utils.StringToSexe(sexe);
            // A date that Utils.EstDateValide rejects is not an error; it is sent as the raw text
            // in DateNaissanceLunaire.
            if (Utils.EstDateValide(dateNaissance))
            {
                body.DateNaissance = Utils.StringToDate(dateNaissance);
            }
            else
            {
                body.DateNaissanceLunaire = dateNaissance;
            }
            // Optionels
            if (infosPatient.Contient("civilite_id")) { body.CiviliteId = Utils.StringToCivilite(infosPatient.GetProp<string>("civilite_id")); }
            
            // Addresses and contacts are both built from the same entity in one call.
            Utils.CreationContactsAdressesFromEntite(infosPatient, out AdresseDTOV0[] adresses, out ContactDTOV0[] contacts);
            body.Adresses = adresses;
            body.InformationsContact = contacts;
            // OrdreNaissance defaults to 1 when the key is absent.
            body.OrdreNaissance = infosPatient.GetProp<int>("ordre_naissance", 1);

            // The death date is optional and must be yyyyMMdd, for example "20230115". A missing
            // or malformed value is swallowed and the field is left unset.
            try
            {
                body.DateDeces = DateTime.ParseExact(infosPatient.GetProp<string>("date_deces"), "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            catch {}
            
            if (infosPatient.Contient("numero_secu")) { body.NumeroSecu = infosPatient.GetProp<string>("numero_secu"); }
            if (infosPatient.Contient("cle_numero_secu")) { body.CleNumeroSecu = infosPatient.GetProp<string>("cle_numero_secu"); }
            // Unlike creation, an update never sends antenne_id.
            if (infosPatient.Contient("id_secteur")) { body.EtablissementGeographiqueIdExterne = infosPatient.GetProp<string>("id_secteur"); }
            #endregion
            
            //Appel du webService
            Garsaza.AtHome.AtHomeClient.Client clientWcf = new Garsaza.AtHome.AtHomeClient.Client(apiKey, apiSecret, instanceCode);
            Result<UpdatedPatientResultV0> repPatient = clientWcf.MiseAjourPatient(body);

            //Autres erreurs possibles
            if (repPatient.ReturnCode == (int)ReturnCodes.AuthenticationFailed)
            {
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_PARAMETRES_CONNEXION);
            }

            // The id returned is the parsed Guid that was sent, not a value read from the
            // response.
            retourEntite = TraitementReponse(repPatient, dossierId);

            //Trace de fin de la méthode appelante
            TraceAtHome.TraceCom("Fin de la modification du patient.");
            TraceAtHome.TraceFctArg(false, retourEntite);
            TraceAtHome.TraceFct("AtHome_ModifierPatient", false);

            return retourEntite;
        }


        /// <summary>
        /// 	/// Traite la réponse reçue par le webService.
        /// </summary>
        /// <param name="repPatient">Le résultat renvoyé par le webservice.</param>
        /// <returns>Entité traitée.</returns>
        private static Entite TraitementReponse(Result<UpdatedPatientResultV0> repPatient, Guid dossierId)
        {
            TraceAtHome.TraceCom("Début du traitement de la réponse.");

            Entite retourEntite = new Entite();

            retourEntite["code_retour"] = repPatient.ReturnCode;
            retourEntite["id"] = dossierId.ToString();
            if (repPatient.Messages != null)
            {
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
