using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik;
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
    /// Creates a patient file. The mandatory fields are checked first and the new file id is
    /// returned when the service supplies one.
    /// </summary>
    public static class CreerPatient
    {
        /// <summary>
        /// Permet de créer un patient.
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
        /// -21     Mauvais API KEY
        /// -22     Mauvais API SECRET
        /// -32     Probleme de paramètres de connexion user / password incorrects.
        /// </code>
        /// <remarks>
        /// AtHome_CreerPatient  (appelant) -> CreerPatient (Lancer()) (= appel la class CreerPatient et la fct Lancer())
        ///                                 -> TraitementRéponse (Lance fonction privée)
        /// <para>
        ///  EXEMPLE :  Code référence.
        ///            AtHomeCreerPatientRef.Lancer(infos)
        /// </para>
        /// </remarks>
        /// 
        public static Entite Lancer(Entite infosPatient)
        {
            //Trace de début de la méthode DLL
            TraceAtHome.TraceFct("AtHome_CreerPatient", true);
            TraceAtHome.TraceFctArg(true, infosPatient);
            TraceAtHome.TraceCom("Début de la création du patient.");

            //Variables necessaires
            string apiKey = DLL.Lib.Infos.GetProp<string>("api_key");
            string apiSecret = DLL.Lib.Infos.GetProp<string>("api_secret");
            string instanceCode = DLL.Lib.Infos.GetProp<string>("instance_code");

            // Validation order sets the error code: the first empty field among nom, prenom,
            // nom_naissance, sexe_id and date_naissance wins.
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

            //Creation du body CreatePatient
            TraceAtHome.TraceCom("Création du corps");
            CreatePatientWithDossierCSICommandArgsV0 body = new CreatePatientWithDossierCSICommandArgsV0();
            #region Creation du body
            // Obligatoires
            body.Nom = nom;
            body.Prenom = prenom;
            body.NomNaissance = nomNaissance;
            body.SexeId = Utils.StringToSexe(sexe);
            // A date that fails Utils.EstDateValide is kept as text in DateNaissanceLunaire
            // instead of being rejected.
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

            Utils.CreationContactsAdressesFromEntite(infosPatient, out AdresseDTOV0[] adresses, out ContactDTOV0[] contacts);
            body.Adresses = adresses;
            body.InformationsContact = contacts;
            // OrdreNaissance is 1 unless ordre_naissance is given.
            body.OrdreNaissance = infosPatient.GetProp<int>("ordre_naissance", 1);

            // date_deces is expected as yyyyMMdd. Any absence or parse failure is ignored and no
            // death date is sent.
            try
            {
                body.DateDeces = DateTime.ParseExact(infosPatient.GetProp<string>("date_deces"), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { }

            if (infosPatient.Contient("numero_secu")) { body.NumeroSecu = infosPatient.GetProp<string>("numero_secu"); }
            if (infosPatient.Contient("cle_numero_secu")) { body.CleNumeroSecu = infosPatient.GetProp<string>("cle_numero_secu"); }
            // antenne_id is read as a decimal and is sent only on creation.
            if (infosPatient.Contient("antenne_id")) { body.AntenneId = infosPatient.GetProp<decimal>("antenne_id"); }
            if (infosPatient.Contient("id_secteur")) { body.EtablissementGeographiqueIdExterne = infosPatient.GetProp<string>("id_secteur"); }
            #endregion

            //Appel du webService
            Garsaza.AtHome.AtHomeClient.Client clientWcf = new Garsaza.AtHome.AtHomeClient.Client(apiKey, apiSecret, instanceCode);
            Result<CreatedPatientResultV0> repPatient = clientWcf.CreerPatient(body);

            //Autres erreurs possibles
            if (repPatient.ReturnCode == (int)ReturnCodes.AuthenticationFailed)
            {
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_PARAMETRES_CONNEXION);
            }

            retourEntite = TraitementReponse(repPatient);

            //Trace de fin de la méthode appelante
            TraceAtHome.TraceCom("Fin de la création du patient.");
            TraceAtHome.TraceFctArg(false, retourEntite);
            TraceAtHome.TraceFct("AtHome_CreerPatient", false);

            return retourEntite;
        }


        /// <summary>
        /// 	/// Traite la réponse reçue par le webService.
        /// </summary>
        /// <param name="repPatient">Le résultat renvoyé par le webservice.</param>
        /// <returns>Entité traitée.</returns>
        private static Entite TraitementReponse(Result<CreatedPatientResultV0> repPatient)
        {
            TraceAtHome.TraceCom("Début du traitement de la réponse.");

            Entite retourEntite = new Entite();

            retourEntite["code_retour"] = repPatient.ReturnCode;
            // id is set only when the response carries an entity with a DossierId, so callers must
            // not assume the key exists on failure.
            if (repPatient.Entity != null && repPatient.Entity.DossierId != null)
            {
                retourEntite["id"] = repPatient.Entity.DossierId.ToString();
            }
            
            if (repPatient.Messages != null)
            {
                // pour la plupart du temps y'a aucun message dans retour database
                retourEntite["messages"] = string.Empty;
                for (int i = 0; i < repPatient.Messages.Length; i++)
                {
                    // Messages are concatenated with a trailing newline after each.
                    retourEntite["messages"] = retourEntite["messages"] + repPatient.Messages[i] + "\n";
                }
            }

            TraceAtHome.TraceCom("Fin du traitement de la réponse.");

            return retourEntite;
        }
    }
}
