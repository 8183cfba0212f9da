// Stands in for the national DMP's authorisation service (habilitations: setAuthorization,
// listAuthorizationByPatient) and patient-specific service (patientsSpecific: patientList,
// createPatientAccess, patientOTPUpdate, updatePatientAccess). The professional is the VIHF
// token's NameID and the record its resource-id; success is the status DMPOk, a refusal another
// status with its reason as context.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LibDMP.HabilitationsService;
using LibDMP.PatientsSpecificService;
using H = LibDMP.GestionDossierPatientPartageService;
using HabilitationsReponse = LibDMP.HabilitationsService.WebServiceResponse;
using PatientsReponse = LibDMP.PatientsSpecificService.WebServiceResponse;

namespace DMPServer
{
    public partial class Services
    {
        public const string DMP_OK = "DMPOk";
        public const string OID_IDENTIFIANT_PS = "1.2.250.1.71.4.2.1";

        /// <summary>
        /// AJOUT authorises the professional (and makes them the treating doctor with the role
        /// MEDECIN_TRAITANT); SUPPRESSION withdraws the treating doctor role, or the authorisation
        /// without role.
        /// </summary>
        public HabilitationsReponse MajAutorisation(string Action, string Role, Jeton J)
        {
            Dossier D;
            Refus R = Controler(J.Patient, J, out D, false);
            bool MT = Role == "MEDECIN_TRAITANT" || Role == "MT";
            if (R == null)
            {
                Autorisation A;
                D.Autorisations.TryGetValue(J.IdPS, out A);
                if (Action == "AJOUT")
                {
                    A = Autoriser(D, J);
                    if (MT)
                    {
                        foreach (Autorisation Autre in D.Autorisations.Values)
                            Autre.MedecinTraitant = false;
                        A.MedecinTraitant = true;
                    }
                }
                else if (Action != "SUPPRESSION")
                    R = DonneesInvalides("Action inconnue : " + Action);
                else if (A == null)
                    R = new Refus("DMPAuthorizationNotFound", "Le professionnel n'a pas d'autorisation sur ce DMP");
                else if (MT && !A.MedecinTraitant)
                    R = new Refus("DMPNotTreatingDoctor", "Le professionnel n'est pas le médecin traitant de ce patient");
                else if (MT)
                {
                    A.MedecinTraitant = false;
                    A.DerniereAction = Maintenant();
                }
                else
                    D.Autorisations.Remove(J.IdPS);
            }
            return new HabilitationsReponse { status = R == null ? DMP_OK : R.Code, context = R == null ? null : R.Texte };
        }

        /// <summary>
        /// The professionals authorised on the record (ACTIVE, TOUTE); no professional is ever
        /// forbidden here (INTERDITE: none), the patient being the one who forbids.
        /// </summary>
        public AuthorizationByPatientResponse ListeAutorisations(string Mode, Jeton J)
        {
            Dossier D;
            Refus R = Controler(J.Patient, J, out D);
            if (R == null && Mode != "ACTIVE" && Mode != "INTERDITE" && Mode != "TOUTE")
                R = DonneesInvalides("Mode inconnu : " + Mode);
            AuthorizationByPatientResponse Reponse = new AuthorizationByPatientResponse { status = R == null ? DMP_OK : R.Code, context = R == null ? null : R.Texte };
            if (R == null && Mode != "INTERDITE")
                Reponse.listOfAuthorizationByPatient = D.Autorisations.Values.Select(A => new AuthorizationByPatient
                {
                    nationalId = A.IdPS,
                    nationalIdType = OID_IDENTIFIANT_PS,
                    lastName = A.Nom,
                    firstName = A.Prenom,
                    codeSpeciality = new[] { A.CodeSpecialite ?? "" },
                    libSpeciality = new[] { A.LibelleSpecialite ?? "" },
                    specificRight = A.MedecinTraitant ? new[] { roleType.MT } : null,
                    mode = "ACTIVE",
                    startOfAuthorization = A.Debut,
                    lastActionDate = A.DerniereAction
                }).ToArray();
            return Reponse;
        }

        /// <summary>
        /// The records the professional is authorised on, since the start date (prefix compared)
        /// of their authorisation (LASTAUTORIZATION) or of the last document added (LASTDOC).
        /// </summary>
        public PatientListDataResponse ListeDossiers(string Debut, string TypeDate, Jeton J)
        {
            if (!J.Valide)
                return new PatientListDataResponse { status = "DMPInvalidToken", context = "Jeton VIHF absent ou sans identifiant du professionnel" };
            if (TypeDate != "LASTAUTORIZATION" && TypeDate != "LASTDOC")
                return new PatientListDataResponse { status = "DMPInvalidData", context = "Type de date inconnu : " + TypeDate };
            List<PatientListData> Liste = new List<PatientListData>();
            foreach (Dossier D in Dossiers.Values)
            {
                Autorisation A;
                if (!D.Autorisations.TryGetValue(J.IdPS, out A))
                    continue;
                string Date = TypeDate == "LASTDOC" ? D.DernierAjout : A.Debut;
                if (!string.IsNullOrEmpty(Debut) && (Date == null || ComparerDates(Date, Debut) < 0))
                    continue;
                Liste.Add(new PatientListData
                {
                    patientIdentifier = new[] { new PatientIdentifierListData { nationalId = D.Extension, nationalIdType = D.Racine } },
                    lastName = PartieNom(D.Nom, typeof(H.enfamily), H.EntityNamePartQualifier.SP),
                    patronymicalName = PartieNom(D.Nom, typeof(H.enfamily), H.EntityNamePartQualifier.BR),
                    firstName = PartieNom(D.Nom, typeof(H.engiven), null),
                    dateOfBirth = D.Naissance == null ? null : D.Naissance.value,
                    MT = A.MedecinTraitant,
                    message = D.Ferme ? "DMP fermé" : null,
                    lastAccessDate = A.DernierAcces,
                    lastUpdateDate = D.DerniereModification,
                    lastAddDate = D.DernierAjout
                });
            }
            return new PatientListDataResponse { status = DMP_OK, patientlistData = Liste.ToArray() };
        }

        private static string PartieNom(H.PN Nom, System.Type Type, H.EntityNamePartQualifier? Qualificatif)
        {
            H.ENXP Partie = (Nom.Items ?? new H.ENXP[0]).FirstOrDefault(p => p != null && p.GetType() == Type && (Qualificatif == null || (p.qualifier != null && p.qualifier.Contains(Qualificatif.Value))));
            return Partie == null || Partie.Text == null ? null : string.Concat(Partie.Text);
        }

        /// <summary>
        /// Gives the patient a login and password to their record, the one-time codes going to
        /// the channel given.
        /// </summary>
        public PatientAccessResponse CreationAcces(string TypeCanal, string Canal, Jeton J)
        {
            Dossier D;
            Refus R = Controler(J.Patient, J, out D);
            if (R == null && D.Acces != null)
                R = new Refus("DMPPatientAccessAlreadyExists", "Le patient a déjà un accès à son DMP");
            if (R == null)
                R = CanalInvalide(TypeCanal, Canal);
            if (R != null)
                return new PatientAccessResponse { status = R.Code, context = R.Texte };

            string Login;
            do
                Login = "P" + Tirage("0123456789", 10);
            while (Dossiers.Values.Any(d => d.Acces != null && d.Acces.Login == Login));
            D.Acces = new AccesPatient { Login = Login, MotDePasse = NouveauMotDePasse() };
            D.Acces.Canaux[TypeCanal] = Canal;
            return new PatientAccessResponse { status = DMP_OK, login = D.Acces.Login, password = D.Acces.MotDePasse };
        }

        /// <summary>
        /// Adds a channel of a type the access has not (AJOUT), changes (MODIFICATION) or removes
        /// (SUPPRESSION, not the last one) the channel of that type.
        /// </summary>
        public PatientsReponse MajCanal(string TypeCanal, string Canal, string Action, Jeton J)
        {
            Dossier D;
            Refus R = Controler(J.Patient, J, out D);
            if (R == null && D.Acces == null)
                R = new Refus("DMPPatientAccessNotFound", "Le patient n'a pas d'accès à son DMP");
            if (R == null && Action != "SUPPRESSION")
                R = CanalInvalide(TypeCanal, Canal);
            if (R == null)
            {
                Dictionary<string, string> Canaux = D.Acces.Canaux;
                if (Action == "AJOUT" && Canaux.ContainsKey(TypeCanal))
                    R = new Refus("DMPOTPChannelAlreadyExists", "Le patient a déjà un canal " + TypeCanal);
                else if ((Action == "MODIFICATION" || Action == "SUPPRESSION") && !Canaux.ContainsKey(TypeCanal))
                    R = new Refus("DMPOTPChannelNotFound", "Le patient n'a pas de canal " + TypeCanal);
                else if (Action == "SUPPRESSION" && Canaux.Count == 1)
                    R = new Refus("DMPOTPLastChannel", "Le dernier canal de réception des codes ne peut être supprimé");
                else if (Action == "SUPPRESSION")
                    Canaux.Remove(TypeCanal);
                else if (Action == "AJOUT" || Action == "MODIFICATION")
                    Canaux[TypeCanal] = Canal;
                else
                    R = DonneesInvalides("Action inconnue : " + Action);
            }
            return new PatientsReponse { status = R == null ? DMP_OK : R.Code, context = R == null ? null : R.Texte };
        }

        /// <summary>
        /// A new password for the patient's access, same login.
        /// </summary>
        public PatientAccessResponse MajAcces(Jeton J)
        {
            Dossier D;
            Refus R = Controler(J.Patient, J, out D);
            if (R == null && D.Acces == null)
                R = new Refus("DMPPatientAccessNotFound", "Le patient n'a pas d'accès à son DMP");
            if (R != null)
                return new PatientAccessResponse { status = R.Code, context = R.Texte };
            D.Acces.MotDePasse = NouveauMotDePasse();
            return new PatientAccessResponse { status = DMP_OK, login = D.Acces.Login, password = D.Acces.MotDePasse };
        }

        private static Refus CanalInvalide(string TypeCanal, string Canal)
        {
            if (TypeCanal == "SMS" && !string.IsNullOrEmpty(Canal) && Canal.Trim('+').All(c => char.IsDigit(c) || c == ' '))
                return null;
            if (TypeCanal == "EMAIL" && !string.IsNullOrEmpty(Canal) && Canal.IndexOf('@') > 0)
                return null;
            return DonneesInvalides("Canal de réception des codes invalide : " + TypeCanal + " " + Canal);
        }

        private string NouveauMotDePasse()
        {
            return Tirage("ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789", 10);
        }

        private string Tirage(string Alphabet, int Longueur)
        {
            StringBuilder Resultat = new StringBuilder();
            for (int i = 0; i < Longueur; i++)
                Resultat.Append(Alphabet[Hasard.Next(Alphabet.Length)]);
            return Resultat.ToString();
        }
    }
}
