// Stands in for the national DMP web services: what they keep (records by patient INS, each with
// its authorisations, its patient access and its documents) and the routing of each operation of
// the five services to the part that does it.
using System;
using System.Collections.Generic;
using System.Xml;
using LibDMP.DocumentRegistryService;
using LibDMP.DocumentRepositoryService;
using H = LibDMP.GestionDossierPatientPartageService;

namespace DMPServer
{
    public class Dossier
    {
        public string Racine;
        public string Extension;
        public bool Ferme;
        public string DateFermeture;
        public string MotifFermeture;
        public string TexteFermeture;

        public H.PN Nom;
        public H.CE Sexe;
        public H.TS Naissance;
        public H.AD LieuNaissance;
        public H.TEL[] Telecom;
        public H.AD[] Adresse;
        public H.PRPA_MT201303UV02PersonalRelationship Representant;
        public bool OppositionBrisDeGlace;
        public bool OppositionUrgence;

        public string DerniereModification;
        public string DernierAjout;
        /// <summary>Authorised professionals by identifier.</summary>
        public Dictionary<string, Autorisation> Autorisations = new Dictionary<string, Autorisation>();
        public AccesPatient Acces;
    }

    public class Autorisation
    {
        public string IdPS;
        public string Nom;
        public string Prenom;
        public string CodeSpecialite;
        public string LibelleSpecialite;
        public bool MedecinTraitant;
        public string Debut;
        public string DerniereAction;
        public string DernierAcces;
    }

    public class AccesPatient
    {
        public string Login;
        public string MotDePasse;
        /// <summary>OTP channels by type (SMS, EMAIL).</summary>
        public Dictionary<string, string> Canaux = new Dictionary<string, string>();
    }

    public partial class Services
    {
        public const string NS_HL7 = "urn:hl7-org:v3";
        public const string NS_HABILITATIONS = "urn:si-dmp-habilitations";
        public const string NS_PATIENTS = "urn:si-dmp-patients";
        public const string NS_RS = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0";
        public const string NS_QUERY = "urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0";
        public const string NS_XDSB = "urn:ihe:iti:xds-b:2007";

        private readonly Dictionary<string, Dossier> Dossiers = new Dictionary<string, Dossier>();
        private readonly Random Hasard = new Random();

        /// <summary>
        /// Does one operation, named by the service and the body's element; null when unknown.
        /// </summary>
        public Reponse Traiter(string Service, XmlElement Corps, Jeton J)
        {
            switch (Service + "/" + Corps.LocalName)
            {
                case "patients/PRPA_IN201307UV02":
                    return new Reponse(Lecture(Programme.Lire<H.PRPA_IN201307UV02>(Corps), J), "PRPA_IN201308UV02", NS_HL7);
                case "patients/PRPA_IN201311UV02":
                    return new Reponse(Creation(Programme.Lire<H.PRPA_IN201311UV02>(Corps), J), "PRPA_IN201311UV02_Response", NS_HL7);
                case "patients/PRPA_IN201314UV02":
                    return new Reponse(Revision(Programme.Lire<H.PRPA_IN201314UV02>(Corps), J), "PRPA_IN201314UV02_Response", NS_HL7);
                case "habilitations/setAuthorization":
                    return Reponse.Enveloppee(MajAutorisation(Programme.Texte(Corps, "action"), Programme.Texte(Corps, "role"), J), Corps.LocalName, NS_HABILITATIONS);
                case "habilitations/listAuthorizationByPatient":
                    return Reponse.Enveloppee(ListeAutorisations(Programme.Texte(Corps, "mode"), J), Corps.LocalName, NS_HABILITATIONS);
                case "patientsSpecific/patientList":
                    return Reponse.Enveloppee(ListeDossiers(Programme.Texte(Corps, "startDate"), Programme.Texte(Corps, "dateType"), J), Corps.LocalName, NS_PATIENTS);
                case "patientsSpecific/createPatientAccess":
                    return Reponse.Enveloppee(CreationAcces(Programme.Texte(Corps, "otpChannelType"), Programme.Texte(Corps, "otpChannelValue"), J), Corps.LocalName, NS_PATIENTS);
                case "patientsSpecific/patientOTPUpdate":
                    return Reponse.Enveloppee(MajCanal(Programme.Texte(Corps, "otpChannelType"), Programme.Texte(Corps, "otpChannelValue"), Programme.Texte(Corps, "action"), J), Corps.LocalName, NS_PATIENTS);
                case "patientsSpecific/updatePatientAccess":
                    return Reponse.Enveloppee(MajAcces(J), Corps.LocalName, NS_PATIENTS);
                case "registry/AdhocQueryRequest":
                    return new Reponse(Rechercher(Programme.Lire<AdhocQueryRequest>(Corps), J), "AdhocQueryResponse", NS_QUERY);
                case "registry/SubmitObjectsRequest":
                    return new Reponse(MiseAJour(Programme.Lire<SubmitObjectsRequest>(Corps), J), "RegistryResponse", NS_RS);
                case "repository/ProvideAndRegisterDocumentSetRequest":
                    return new Reponse(Enregistrer(Programme.Lire<ProvideAndRegisterDocumentSetRequestType>(Corps), J), "RegistryResponse", NS_RS);
                case "repository/RetrieveDocumentSetRequest":
                    return new Reponse(Recuperer(Corps, J), "RetrieveDocumentSetResponse", NS_XDSB);
                default:
                    return null;
            }
        }

        public static string Maintenant()
        {
            return DateTime.UtcNow.ToString("yyyyMMddHHmmss");
        }

        public static Refus DonneesInvalides(string Texte)
        {
            return new Refus("DMPInvalidData", Texte);
        }

        /// <summary>
        /// Why the caller may not work on the record, or null when it may (D is then the record).
        /// </summary>
        public Refus Controler(string Cle, Jeton J, out Dossier D, bool ExigeAutorisation = true)
        {
            D = null;
            if (!J.Valide)
                return new Refus("DMPInvalidToken", "Jeton VIHF absent ou sans identifiant du professionnel");
            if (Cle == null || !Dossiers.TryGetValue(Cle, out D))
                return new Refus("DMPNotFound", "Aucun DMP n'existe pour ce patient");
            if (D.Ferme)
                return new Refus("DMPClosed", "Le DMP de ce patient est fermé");
            if (ExigeAutorisation && !Autorise(D, J))
                return new Refus("DMPAccessDenied", "Le professionnel n'est pas autorisé à accéder à ce DMP");
            return null;
        }

        /// <summary>
        /// An authorised professional, or an emergency access the patient did not oppose.
        /// </summary>
        private bool Autorise(Dossier D, Jeton J)
        {
            Autorisation A;
            if (D.Autorisations.TryGetValue(J.IdPS, out A))
            {
                A.DernierAcces = Maintenant();
                return true;
            }
            if (J.ModeAcces == "bris_de_glace")
                return !D.OppositionBrisDeGlace;
            if (J.ModeAcces == "centre_15")
                return !D.OppositionUrgence;
            return false;
        }

        private static Autorisation NouvelleAutorisation(Jeton J)
        {
            string Date = Maintenant();
            return new Autorisation
            {
                IdPS = J.IdPS,
                Nom = J.Nom,
                Prenom = J.Prenom,
                CodeSpecialite = J.CodeSpecialite,
                LibelleSpecialite = J.LibelleSpecialite,
                Debut = Date,
                DerniereAction = Date,
                DernierAcces = Date
            };
        }

        /// <summary>
        /// Authorises the professional on the record (kept when already there).
        /// </summary>
        private static Autorisation Autoriser(Dossier D, Jeton J)
        {
            Autorisation A;
            if (!D.Autorisations.TryGetValue(J.IdPS, out A))
                D.Autorisations[J.IdPS] = A = NouvelleAutorisation(J);
            A.DerniereAction = Maintenant();
            return A;
        }

        /// <summary>
        /// Compares two HL7 dates on their common precision (20240115 against 20240115103000: equal).
        /// </summary>
        public static int ComparerDates(string a, string b)
        {
            int n = Math.Min(a.Length, b.Length);
            return string.CompareOrdinal(a.Substring(0, n), b.Substring(0, n));
        }
    }
}
