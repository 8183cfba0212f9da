// Stands in for the national DMP's patient record service (GestionDossierPatientPartage, HL7 v3):
// test of existence and reading (PRPA_IN201307UV02), creation (PRPA_IN201311UV02), and update,
// closing and reactivation (PRPA_IN201314UV02, told apart by their reason code MODIF_DATA, FERM,
// REAC), on the records kept by patient INS.
using System.Collections.Generic;
using System.Linq;
using H = LibDMP.GestionDossierPatientPartageService;

namespace DMPServer
{
    public partial class Services
    {
        private const string OID_OBSERVATIONS = "1.2.250.1.213.4.1.2.3";

        /// <summary>
        /// TEST_EXST tells whether a record exists (queryResponseCode OK or NF) and the caller's
        /// rights on it; CNSLT_DATA reads the record of an authorised professional.
        /// </summary>
        public H.PRPA_IN201308UV02 Lecture(H.PRPA_IN201307UV02 Requete, Jeton J)
        {
            H.PRPA_IN201308UV02 Reponse = new H.PRPA_IN201308UV02();
            Reponse.controlActProcess = new H.PRPA_IN201308UV02MFMI_MT700711UV01ControlActProcess();
            H.PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess Demande = Requete.controlActProcess;
            bool Test = Demande.reasonCode != null && Demande.reasonCode.Any(c => c != null && c.code == "TEST_EXST");

            // The first identifier (INS-A, then INS-C) that names a record.
            string Cle = null;
            H.PRPA_MT201307UV02PatientIdentifier[] Parametres = Demande.queryByParameter.parameterList.patientIdentifier;
            foreach (H.II Id in Parametres != null && Parametres.Length > 0 && Parametres[0].value != null ? Parametres[0].value : new H.II[0])
            {
                if (Id == null)
                    continue;
                Cle = Identifiants.Cle(Id.root, Id.extension);
                if (Cle != null && Dossiers.ContainsKey(Cle))
                    break;
            }

            Dossier D = null;
            Refus R;
            if (Test)
            {
                R = J.Valide ? null : new Refus("DMPInvalidToken", "Jeton VIHF absent ou sans identifiant du professionnel");
                if (Cle != null)
                    Dossiers.TryGetValue(Cle, out D);
            }
            else
                R = Controler(Cle, J, out D);
            Reponse.acknowledgement = Acquittement(R);
            if (R != null)
                return Reponse;

            Reponse.controlActProcess.queryAck = new H.MFMI_MT700711UV01QueryAck { queryResponseCode = new H.CS { code = D == null ? "NF" : "OK" } };
            if (D == null)
                return Reponse;

            H.PRPA_MT201303UV02Person Personne = new H.PRPA_MT201303UV02Person
            {
                name = new[] { D.Nom },
                telecom = D.Telecom,
                administrativeGenderCode = D.Sexe,
                birthTime = D.Naissance,
                addr = D.Adresse ?? new[] { new H.AD() },
                personalRelationship = D.Representant == null ? null : new[] { Representant(D.Representant) },
                birthPlace = new H.PRPA_MT201303UV02BirthPlace { addr = D.LieuNaissance ?? new H.AD() }
            };
            H.PRPA_MT201303UV02Patient Patient = new H.PRPA_MT201303UV02Patient
            {
                id = new[] { new H.II { root = D.Racine, extension = D.Extension } },
                statusCode = new H.CS { code = D.Ferme ? "terminated" : "active" },
                Item = Personne,
                subjectOf = new[] { Observation("OPPOSITION_BRIS_DE_GLACE", D.OppositionBrisDeGlace), Observation("OPPOSITION_ACCES_URGENCE", D.OppositionUrgence) }
            };
            H.PRPA_IN201308UV02MFMI_MT700711UV01RegistrationEvent Evenement = new H.PRPA_IN201308UV02MFMI_MT700711UV01RegistrationEvent
            {
                subject1 = new H.PRPA_IN201308UV02MFMI_MT700711UV01Subject2 { patient = Patient }
            };
            if (D.Ferme)
            {
                Evenement.effectiveTime = new H.IVL_TS { value = D.DateFermeture };
                H.MCAI_MT900001UV01DetectedIssueEvent Motif = new H.MCAI_MT900001UV01DetectedIssueEvent { code = new H.CD { code = D.MotifFermeture } };
                if (D.TexteFermeture != null)
                    Motif.text = new H.ED { Text = new[] { D.TexteFermeture } };
                Reponse.controlActProcess.reasonOf = new[] { new H.MFMI_MT700711UV01Reason { detectedIssueEvent = Motif } };
            }
            Reponse.controlActProcess.subject = new[] { new H.PRPA_IN201308UV02MFMI_MT700711UV01Subject1 { registrationEvent = Evenement } };

            // The caller's rights on the record.
            Autorisation A;
            bool Autorise = D.Autorisations.TryGetValue(J.IdPS, out A);
            Reponse.attentionLine = new[]
            {
                new H.MCCI_MT000300UV01AttentionLine { keyWordText = new H.SC { code = "AUTORISATION" }, value = new H.CV { code = Autorise ? "VALIDE" : "NULLE" } },
                new H.MCCI_MT000300UV01AttentionLine { keyWordText = new H.SC { code = "STATUT_MT" }, value = new H.BL { value = Autorise && A.MedecinTraitant, valueSpecified = true } }
            };
            return Reponse;
        }

        /// <summary>
        /// The representative as read back: an address and a telecom are always given (empty
        /// when none was recorded).
        /// </summary>
        private static H.PRPA_MT201303UV02PersonalRelationship Representant(H.PRPA_MT201303UV02PersonalRelationship R)
        {
            return new H.PRPA_MT201303UV02PersonalRelationship
            {
                code = R.code,
                Item = R.Item,
                addr = R.addr != null && R.addr.Length > 0 && R.addr[0] != null && R.addr[0].Items != null && R.addr[0].Items.Length > 0 ? R.addr : new[] { new H.AD { Items = new H.ADXP[] { new H.adxpcity() } } },
                telecom = R.telecom != null && R.telecom.Any(t => t != null) ? R.telecom : new[] { new H.TEL { use = new[] { H.TelecommunicationAddressUse.H } } }
            };
        }

        /// <summary>
        /// Creates the record of a patient with no record yet, the patient having consented; the
        /// creating professional is authorised on it.
        /// </summary>
        public H.PRPA_IN201311UV02_ResponseType Creation(H.PRPA_IN201311UV02 Requete, Jeton J)
        {
            H.PRPA_MT201301UV02Patient Patient = Requete.controlActProcess.subject.registrationRequest.subject1.patient;
            H.II Id = Patient.id != null && Patient.id.Length > 0 ? Patient.id[0] : null;
            string Cle = Id == null ? null : Identifiants.Cle(Id.root, Id.extension);
            H.PRPA_MT201301UV02Person Personne = Patient.Item;
            Dictionary<string, bool> Observations = LireObservations(Patient.subjectOf == null ? null : Patient.subjectOf.Select(s => s == null ? null : s.administrativeObservation).Select(o => o == null ? null : new ObservationLue(o.code, o.value)));

            Refus R = null;
            if (!J.Valide)
                R = new Refus("DMPInvalidToken", "Jeton VIHF absent ou sans identifiant du professionnel");
            else if (Cle == null || (Id.root != Identifiants.INS_A && Id.root != Identifiants.INS_C))
                R = DonneesInvalides("Identifiant national de santé (INS) du patient absent ou invalide");
            else if (Dossiers.ContainsKey(Cle))
                R = new Refus("DMPAlreadyExists", "Un DMP existe déjà pour ce patient");
            else if (Personne == null || !NomComplet(Personne.name) || Personne.administrativeGenderCode == null || Personne.birthTime == null || string.IsNullOrEmpty(Personne.birthTime.value))
                R = DonneesInvalides("Traits d'identité du patient incomplets (nom, prénom, sexe, date de naissance)");
            else if (!Observations.ContainsKey("CONSENTEMENT_OUVERTURE_DMP") || !Observations["CONSENTEMENT_OUVERTURE_DMP"])
                R = new Refus("DMPConsentMissing", "Le consentement du patient à la création de son DMP est absent");
            if (R != null)
            {
                H.PRPA_IN201313UV02 Refus = new H.PRPA_IN201313UV02
                {
                    acknowledgement = Acquittement(R),
                    controlActProcess = new H.PRPA_IN201313UV02MFMI_MT700721UV01ControlActProcess
                    {
                        subject = new H.PRPA_IN201313UV02MFMI_MT700721UV01Subject1
                        {
                            registrationRequest = new H.PRPA_IN201313UV02MFMI_MT700721UV01RegistrationRequest
                            {
                                subject1 = new H.PRPA_IN201313UV02MFMI_MT700721UV01Subject2 { patient = Patient }
                            }
                        }
                    }
                };
                return new H.PRPA_IN201311UV02_ResponseType { Item = Refus };
            }

            Dossier D = new Dossier
            {
                Racine = Id.root,
                Extension = Id.extension,
                Nom = Personne.name[0],
                Sexe = Personne.administrativeGenderCode,
                Naissance = Personne.birthTime,
                LieuNaissance = Personne.birthPlace == null ? null : Personne.birthPlace.addr,
                Telecom = Personne.telecom,
                Adresse = Personne.addr,
                DerniereModification = Maintenant()
            };
            if (Personne.personalRelationship != null && Personne.personalRelationship.Length > 0 && Personne.personalRelationship[0] != null)
            {
                H.PRPA_MT201301UV02PersonalRelationship Lien = Personne.personalRelationship[0];
                D.Representant = new H.PRPA_MT201303UV02PersonalRelationship { code = Lien.code, addr = Lien.addr, telecom = Lien.telecom, Item = Lien.Item };
            }
            Oppositions(D, Observations);
            Autoriser(D, J);
            Dossiers[Cle] = D;

            H.PRPA_IN201312UV02 Acceptation = new H.PRPA_IN201312UV02
            {
                acknowledgement = Acquittement(null),
                controlActProcess = new H.PRPA_IN201312UV02MFMI_MT700701UV01ControlActProcess
                {
                    subject = new[]
                    {
                        new H.PRPA_IN201312UV02MFMI_MT700701UV01Subject1
                        {
                            registrationEvent = new H.PRPA_IN201312UV02MFMI_MT700701UV01RegistrationEvent
                            {
                                subject1 = new H.PRPA_IN201312UV02MFMI_MT700701UV01Subject2
                                {
                                    patient = new H.PRPA_MT201304UV02Patient
                                    {
                                        id = new[] { new H.II { root = D.Racine, extension = D.Extension } },
                                        Item = new H.PRPA_MT201304UV02Person { name = new[] { D.Nom } }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            return new H.PRPA_IN201311UV02_ResponseType { Item = Acceptation };
        }

        /// <summary>
        /// MODIF_DATA updates the traits given, FERM closes an open record, REAC reopens a closed
        /// one with the patient's consent.
        /// </summary>
        public H.PRPA_IN201314UV02_ResponseType Revision(H.PRPA_IN201314UV02 Requete, Jeton J)
        {
            H.PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess Demande = Requete.controlActProcess;
            H.PRPA_MT201302UV02Patient Patient = Demande.subject.registrationRequest.subject1.patient;
            string Cle = Patient.id != null && Patient.id.Length > 0 && Patient.id[0] != null ? Identifiants.Cle(Patient.id[0].root, Patient.id[0].extension) : null;
            string Motif = Demande.reasonCode != null && Demande.reasonCode.Length > 0 && Demande.reasonCode[0] != null ? Demande.reasonCode[0].code : null;
            Dictionary<string, bool> Observations = LireObservations(Patient.subjectOf == null ? null : Patient.subjectOf.Select(s => s == null ? null : s.administrativeObservation).Select(o => o == null ? null : new ObservationLue(o.code, o.value)));

            Dossier D;
            Refus R;
            switch (Motif)
            {
                case "REAC":
                    R = Controler(Cle, J, out D, false);
                    if (R != null && R.Code == "DMPClosed")
                        R = null;
                    else if (R == null)
                        R = new Refus("DMPNotClosed", "Le DMP de ce patient n'est pas fermé");
                    if (R == null && (!Observations.ContainsKey("CONSENTEMENT_REACTIVATION_DMP") || !Observations["CONSENTEMENT_REACTIVATION_DMP"]))
                        R = new Refus("DMPConsentMissing", "Le consentement du patient à la réactivation de son DMP est absent");
                    if (R == null)
                    {
                        D.Ferme = false;
                        D.DateFermeture = D.MotifFermeture = D.TexteFermeture = null;
                        Oppositions(D, Observations);
                        Autoriser(D, J);
                        D.DerniereModification = Maintenant();
                    }
                    break;
                case "FERM":
                    R = Controler(Cle, J, out D);
                    if (R == null)
                    {
                        H.MCAI_MT900001UV01DetectedIssueEvent Raison = Demande.reasonOf != null && Demande.reasonOf.Length > 0 && Demande.reasonOf[0] != null ? Demande.reasonOf[0].detectedIssueEvent : null;
                        D.Ferme = true;
                        D.DateFermeture = Maintenant();
                        D.MotifFermeture = Raison != null && Raison.code != null ? Raison.code.code : null;
                        D.TexteFermeture = Raison != null && Raison.text != null && Raison.text.Text != null ? string.Concat(Raison.text.Text) : null;
                        D.DerniereModification = D.DateFermeture;
                    }
                    break;
                case "MODIF_DATA":
                    R = Controler(Cle, J, out D);
                    if (R == null)
                        MettreAJour(D, Patient.Item, Observations);
                    break;
                default:
                    R = DonneesInvalides("Motif de la demande inconnu : " + Motif);
                    break;
            }
            object Item;
            if (R == null)
                Item = new H.PRPA_IN201315UV02 { acknowledgement = Acquittement(null) };
            else
                Item = new H.PRPA_IN201316UV02 { acknowledgement = Acquittement(R) };
            return new H.PRPA_IN201314UV02_ResponseType { Item = Item };
        }

        /// <summary>
        /// Only what the message carries changes: each name part replaces the part of its kind,
        /// a representative whose status is terminated is removed.
        /// </summary>
        private static void MettreAJour(Dossier D, H.PRPA_MT201302UV02Person Personne, Dictionary<string, bool> Observations)
        {
            if (Personne != null)
            {
                if (Personne.name != null && Personne.name.Length > 0 && Personne.name[0] != null && Personne.name[0].Items != null)
                {
                    List<H.ENXP> Parties = new List<H.ENXP>(D.Nom.Items ?? new H.ENXP[0]);
                    foreach (H.ENXP Partie in Personne.name[0].Items.Where(p => p != null))
                    {
                        int i = Parties.FindIndex(p => Genre(p) == Genre(Partie));
                        if (i >= 0)
                            Parties[i] = Partie;
                        else
                            Parties.Add(Partie);
                    }
                    D.Nom = new H.PN { Items = Parties.ToArray() };
                }
                if (Personne.administrativeGenderCode != null)
                    D.Sexe = Personne.administrativeGenderCode;
                if (Personne.birthTime != null)
                    D.Naissance = Personne.birthTime;
                if (Personne.birthPlace != null)
                    D.LieuNaissance = Personne.birthPlace.addr;
                if (Personne.telecom != null)
                    D.Telecom = Personne.telecom;
                if (Personne.addr != null)
                    D.Adresse = Personne.addr;
                if (Personne.personalRelationship != null && Personne.personalRelationship.Length > 0 && Personne.personalRelationship[0] != null)
                {
                    H.PRPA_MT201302UV02PersonalRelationship Lien = Personne.personalRelationship[0];
                    if (Lien.statusCode != null && Lien.statusCode.code == "terminated")
                        D.Representant = null;
                    else
                        D.Representant = new H.PRPA_MT201303UV02PersonalRelationship { code = Lien.code, addr = Lien.addr, telecom = Lien.telecom, Item = Lien.Item };
                }
            }
            Oppositions(D, Observations);
            D.DerniereModification = Maintenant();
        }

        /// <summary>
        /// A name part's kind: its type and first qualifier (family SP and family BR differ).
        /// </summary>
        private static string Genre(H.ENXP Partie)
        {
            return Partie.GetType().Name + (Partie.qualifier != null && Partie.qualifier.Length > 0 ? Partie.qualifier[0].ToString() : "");
        }

        private static bool NomComplet(H.PN[] Noms)
        {
            if (Noms == null || Noms.Length == 0 || Noms[0] == null || Noms[0].Items == null)
                return false;
            H.ENXP[] Parties = Noms[0].Items;
            bool Usuel = Parties.Any(p => p is H.enfamily && p.qualifier != null && p.qualifier.Contains(H.EntityNamePartQualifier.SP) && p.Text != null && string.Concat(p.Text) != "");
            bool Prenom = Parties.Any(p => p is H.engiven && p.Text != null && string.Concat(p.Text) != "");
            return Usuel && Prenom;
        }

        private class ObservationLue
        {
            public H.CD Code;
            public H.BL Valeur;

            public ObservationLue(H.CD Code, H.BL Valeur)
            {
                this.Code = Code;
                this.Valeur = Valeur;
            }
        }

        /// <summary>
        /// The patient's administrative observations (consents, oppositions) by code.
        /// </summary>
        private static Dictionary<string, bool> LireObservations(IEnumerable<ObservationLue> Liste)
        {
            Dictionary<string, bool> Resultat = new Dictionary<string, bool>();
            foreach (ObservationLue o in Liste ?? new ObservationLue[0])
            {
                if (o != null && o.Code != null && o.Code.code != null && o.Valeur != null)
                    Resultat[o.Code.code] = o.Valeur.valueSpecified && o.Valeur.value;
            }
            return Resultat;
        }

        private static void Oppositions(Dossier D, Dictionary<string, bool> Observations)
        {
            if (Observations.ContainsKey("OPPOSITION_BRIS_DE_GLACE"))
                D.OppositionBrisDeGlace = Observations["OPPOSITION_BRIS_DE_GLACE"];
            if (Observations.ContainsKey("OPPOSITION_ACCES_URGENCE"))
                D.OppositionUrgence = Observations["OPPOSITION_ACCES_URGENCE"];
        }

        private static H.PRPA_MT201303UV02Subject4 Observation(string Code, bool Valeur)
        {
            return new H.PRPA_MT201303UV02Subject4
            {
                administrativeObservation = new H.PRPA_MT201303UV02AdministrativeObservation
                {
                    code = new H.CD { code = Code, codeSystem = OID_OBSERVATIONS },
                    value = new H.BL { value = Valeur, valueSpecified = true }
                }
            };
        }

        /// <summary>
        /// AA, or AE with the refusal's code and text as its detail.
        /// </summary>
        private static H.MCCI_MT000300UV01Acknowledgement[] Acquittement(Refus R)
        {
            H.MCCI_MT000300UV01Acknowledgement A = new H.MCCI_MT000300UV01Acknowledgement();
            A.typeCode = R == null ? H.AcknowledgementType.AA : H.AcknowledgementType.AE;
            if (R != null)
                A.acknowledgementDetail = new[]
                {
                    new H.MCCI_MT000300UV01AcknowledgementDetail { code = new H.CE { code = R.Code }, text = new H.ED { Text = new[] { R.Texte } } }
                };
            return new[] { A };
        }
    }
}
