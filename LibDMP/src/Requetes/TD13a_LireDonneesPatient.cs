/*
 * Reads a patient's administrative record from the shared-record service by INS. launch builds a
 * VIHF token and an HL7v3 PRPA_IN201307UV02 query from the patient Entite. It sends both through
 * GDPSoapService, with a policy that traces request and response to files, and hands the
 * PRPA_IN201308UV02 reply to TraitementReponse. That method flattens the reply into an Entite of
 * string keys for the patient and, when the record carries one, a second Entite for the
 * representative, returned through the out parameter. The patient Entite needs an "insa" or an
 * "insc" key, since that value is the only query parameter.
 */
using System;
using LibDMP.GestionDossierPatientPartageService;
using LibDMP.SoapService;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using LibDMP.VIHF;

namespace LibDMP.Requetes {
    /// <summary>
    ///     Service de récupération des données administratives d'un DMP grâce à un INS
    /// </summary>
    public class TD13a_LireDonneesPatient {
        /// <summary>
        ///     Demande de récupération des données d'un DMP
        /// </summary>
        /// <param name="Patient">Informations du patient nécessaires à la recherche de son dossier</param>
        /// <param name="Representant">Personne de confiance du patient</param>
        /// <returns>Informations du patient contenues dans le DMP</returns>
        public static Entite launch(Entite Patient, out Entite Representant) {
            // Entry and exit traces are paired around the whole call; the exit trace also logs the
            // returned info and Representant.
            TraceDMP.TraceFct("DMP_LireDonneesPatient", true);
            TraceDMP.TraceFctArg(true, Patient);

            TraceDMP.TraceCom("Debut de récupération des informations d'un DMP");

            // Creation de l'object Token
            TraceDMP.TraceCom("Creation de l'object VIHF");
            // The token is built from the same patient Entite and travels with the request in the
            // Recuperation call, so it must exist before the service is invoked.
            VIHF.VIHF Jeton = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            // Création du message HL7
            TraceDMP.TraceCom("Création du message HL7V3");
            // The query identifies the patient by INS only; createHl7V3Message decides whether
            // insa or insc is sent.
            PRPA_IN201307UV02 Requete = createHl7V3Message( Patient);
            TraceDMP.TraceCom("Message HL7V3 créé");

            // Appel du service
            GDPSoapService service = new GDPSoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Patient cree");
            
            //Ajout d'une assertion au stack de Web Services ( Politique )
            Microsoft.Web.Services3.Design.Policy policy = new Microsoft.Web.Services3.Design.Policy();
            // The tracing assertion receives the response file name first and the request file
            // name second; the policy is set before Recuperation so that both messages of this
            // exchange pass through it.
            policy.Assertions.Add(new Filtres.AssertionTracerFlux("REPONSE_DMP - TD 1.3a.xml", "REQUETE_LPS - TD 1.3a.xml"));
            service.WebServices.SetPolicy(policy);

            TraceDMP.TraceCom("Appel de la fonction WebService");
            // The reply is returned directly by Recuperation; Representant is assigned only inside
            // TraitementReponse at the next step.
            PRPA_IN201308UV02 Reponse = service.Recuperation(Requete, Jeton);
            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            Entite info = TraitementReponse(Reponse, out Representant);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin de récupération des informations d'un DMP");
            TraceDMP.TraceFct("DMP_LireDonneesPatient", false);
            TraceDMP.TraceFctArg(false, info, Representant);
            return info;
        }

        /// <summary>
        ///     Traite la reponse obtenue pour transformer les informations obtenues en Entite
        /// </summary>
        /// <param name="Reponse">Réponse obtenue du service</param>
        /// <param name="Representant">Représentant légal</param>
        /// <returns>Entité contenant les informations du patient</returns>
        private static Entite TraitementReponse(PRPA_IN201308UV02 Reponse, out Entite Representant) {
            Entite info = new Entite();
            // Representant stays null unless an accepted reply holds a personal relationship, so
            // callers get null on an error reply or for a patient without representative.
            Representant = null;
            // code_retour comes from the first acknowledgement; "AA" selects parsing of the
            // record, and any other code selects the error branch.
            info["code_retour"] = Reponse.acknowledgement[0].typeCode;
            if (info.GetProp<String>("code_retour") == "AA") {
                TraceDMP.TraceCom("Code retour AA trouvée. Analyse des résultats.");
                // With several subjects only a trace is written; the first subject alone is
                // parsed.
                if (Reponse.controlActProcess.subject.Length > 1) {
                    TraceDMP.TraceCom("il y a plusieurs résultat");
                }
                PRPA_IN201308UV02MFMI_MT700711UV01Subject1 subj = Reponse.controlActProcess.subject[0];

                // Up to two patient ids are read. An id whose root equals 1.2.250.1.213.1.4.2
                // fills "insc" and any other fills "insa". For example, ids [root A, root
                // 1.2.250.1.213.1.4.2] give insa from the first and insc from the second, while
                // two ids of the same kind leave the second extension. This is the same root
                // createHl7V3Message puts on an insc query.
                if (subj.registrationEvent.subject1.patient.id[0].root.ToString() == "1.2.250.1.213.1.4.2")
                    info["insc"] = subj.registrationEvent.subject1.patient.id[0].extension;
                else
                    info["insa"] = subj.registrationEvent.subject1.patient.id[0].extension;
                if (subj.registrationEvent.subject1.patient.id.Length > 1) {
                    if (subj.registrationEvent.subject1.patient.id[1].root.ToString() == "1.2.250.1.213.1.4.2")
                        info["insc"] = subj.registrationEvent.subject1.patient.id[1].extension;
                    else
                        info["insa"] = subj.registrationEvent.subject1.patient.id[1].extension;
                }
                TraceDMP.TraceCom("Gestion du Ins faite");

                // The patient's Item is cast directly to a person; only the first name entry is
                // scanned, and a later part of the same kind overwrites an earlier one.
                var PatientDmp = (PRPA_MT201303UV02Person)subj.registrationEvent.subject1.patient.Item;
                foreach (var t in PatientDmp.name[0].Items) {
                    if (t.GetType() == typeof (enprefix) && ((enprefix) t).Text != null)
                        info["civilite"] = ((enprefix) t).Text[0];
                    if (t.GetType() == typeof (engiven))
                        info["prenom"] = ((engiven) t).Text[0];
                    if (t.GetType() == typeof (enfamily) && ((enfamily) t).qualifier != null) {
                        // Only the first qualifier of a family part is checked: SP gives the usual
                        // name and BR the birth name. Parts with other qualifiers or none are
                        // dropped.
                        if (((enfamily) t).qualifier[0] == EntityNamePartQualifier.SP && ((enfamily) t).Text != null)
                            info["nom_usuel"] = ((enfamily) t).Text[0];
                        if (((enfamily) t).qualifier[0] == EntityNamePartQualifier.BR && ((enfamily) t).Text != null)
                            info["nom_naissance"] = ((enfamily) t).Text[0];
                    }
                }
                // Sex code and birth time are stored as received, with no conversion of the HL7
                // values.
                info["sexe"] = PatientDmp.administrativeGenderCode.code;
                info["date_naissance"] = PatientDmp.birthTime.value;

                // Only country parts of the birth-place address are kept; if several are present,
                // the last one wins.
                if (PatientDmp.birthPlace != null && PatientDmp.birthPlace.addr.Items != null) {
                    foreach (var t in PatientDmp.birthPlace.addr.Items) {
                        if (t.GetType() == typeof (adxpcountry) && ((adxpcountry) t).Text != null)
                            info["pays_naissance"] = ((adxpcountry) t).Text[0];
                    }
                }


                TraceDMP.TraceCom("Traitement des téléphones");
                if (PatientDmp.telecom != null) {
                    foreach (TEL t in PatientDmp.telecom) {
                        if (t.value != null && t.value.StartsWith("mailto:"))
                            info["email"] = t.value.Substring(7);
                        else if (t.use[0] == TelecommunicationAddressUse.HP && t.value != null)
                            info["tel_fixe"] = t.value.Substring(4);
                        else if (t.use[0] == TelecommunicationAddressUse.MC && t.value != null)
                            info["tel_portable"] = t.value.Substring(4);
                    }
                }

                TraceDMP.TraceCom("Traitement de l'adresse");

                // Only the first address is read. Each part matches at most one branch of the
                // else-if chain, so a street line fills adr1, an additional locator fills adr2 and
                // so on; a repeated part type keeps the last value.
                if (PatientDmp.addr != null && PatientDmp.addr.Length > 0 && PatientDmp.addr[0].Items != null) {
                    foreach (var t in PatientDmp.addr[0].Items) {
                        TraceDMP.TraceCom("Rentré dans la boucle");
                        if (t.GetType() == typeof (adxpstreetAddressLine) && ((adxpstreetAddressLine) t).Text != null)
                            info["adr1"] = ((adxpstreetAddressLine) t).Text[0];
                        else if (t.GetType() == typeof (adxpadditionalLocator) &&
                                 ((adxpadditionalLocator) t).Text != null)
                            info["adr2"] = ((adxpadditionalLocator) t).Text[0];
                        else if (t.GetType() == typeof (adxppostalCode) && ((adxppostalCode) t).Text != null)
                            info["cp"] = ((adxppostalCode) t).Text[0];
                        else if (t.GetType() == typeof (adxpcity) && ((adxpcity) t).Text != null)
                            info["commune"] = ((adxpcity) t).Text[0];
                        else if (t.GetType() == typeof (adxpcountry) && ((adxpcountry) t).Text != null)
                            info["pays"] = ((adxpcountry) t).Text[0];
                    }
                }


                TraceDMP.TraceCom("Traitement du représentant légal");

                // Only the first personal relationship is read, and its code becomes "qualite".
                if (PatientDmp.personalRelationship != null && PatientDmp.personalRelationship[0] != null) {
                    Representant = new Entite();
                    Representant["qualite"] = PatientDmp.personalRelationship[0].code.code;
                    // Like the patient's, the representative's first address and telecom list are
                    // read only when present.
                    if (PatientDmp.personalRelationship[0].addr != null && PatientDmp.personalRelationship[0].addr.Length > 0 &&
                        PatientDmp.personalRelationship[0].addr[0].Items != null) {
                        // Unlike the patient address, no country part is mapped for the
                        // representative.
                        foreach (var t in PatientDmp.personalRelationship[0].addr[0].Items) {
                            if (t.GetType() == typeof (adxpstreetAddressLine) && ((adxpstreetAddressLine) t).Text != null)
                                Representant["adr1"] = ((adxpstreetAddressLine) t).Text[0];
                            else if (t.GetType() == typeof (adxpadditionalLocator) &&
                                     ((adxpadditionalLocator) t).Text != null)
                                Representant["adr2"] = ((adxpadditionalLocator) t).Text[0];
                            else if (t.GetType() == typeof (adxppostalCode) && ((adxppostalCode) t).Text != null)
                                Representant["cp"] = ((adxppostalCode) t).Text[0];
                            else if (t.GetType() == typeof (adxpcity) && ((adxpcity) t).Text != null)
                                Representant["commune"] = ((adxpcity) t).Text[0];
                        }
                    }
                    // A missing telecom list is replaced by an empty array, so the loop does
                    // nothing; the mapping rules are the same as for the patient's telecoms.
                    foreach (TEL t in PatientDmp.personalRelationship[0].telecom ?? new TEL[0]) {
                        if (t.value != null && t.value.StartsWith("mailto:"))
                            Representant["email"] = t.value.Substring(7);
                        else if (t.use[0] == TelecommunicationAddressUse.HP && t.value != null)
                            Representant["tel_fixe"] = t.value.Substring(4);
                        else if (t.use[0] == TelecommunicationAddressUse.MC && t.value != null)
                            Representant["tel_portable"] = t.value.Substring(4);
                    }

                    // The representative's Item is cast to a person and only its first name is
                    // scanned. Unlike the patient, any family part with Text fills a single "nom"
                    // key regardless of qualifier, and the last such part wins.
                    var reppers = (COCT_MT030007UVPerson) PatientDmp.personalRelationship[0].Item;
                    foreach (var t in reppers.name[0].Items) {
                        if (t.GetType() == typeof (enprefix) && ((enprefix) t).Text != null)
                            Representant["civilite"] = ((enprefix) t).Text[0];
                        if (t.GetType() == typeof (engiven))
                            Representant["prenom"] = ((engiven) t).Text[0];
                        if (t.GetType() == typeof (enfamily) && ((enfamily) t).Text != null) {
                            Representant["nom"] = ((enfamily) t).Text[0];
                        }
                    }
                }
                TraceDMP.TraceCom("Traitement des oppositions");
                // When subjectOf is absent, no opposition key is set at all. Each observation
                // whose code is one of the two opposition codes has its value cast to BL, and that
                // BL's value is stored.
                foreach (PRPA_MT201303UV02Subject4 t in subj.registrationEvent.subject1.patient.subjectOf ?? new PRPA_MT201303UV02Subject4[0]) {
                    if (t.administrativeObservation.code.code == "OPPOSITION_BRIS_DE_GLACE") {
                        var opposition = (BL) t.administrativeObservation.value;
                        info["opposition_bris_de_glace"] = opposition.value;
                    }
                    if (t.administrativeObservation.code.code == "OPPOSITION_ACCES_URGENCE") {
                        var opposition = (BL) t.administrativeObservation.value;
                        info["opposition_acces_urgence"] = opposition.value;
                    }
                }
            }
            else {
                // For any non-AA code, the first acknowledgement detail supplies the error code,
                // and its first text segment supplies the message; code_retour is assigned again
                // with the same value.
                info["code_retour"] = Reponse.acknowledgement[0].typeCode;
                info["code_erreur"] = Reponse.acknowledgement[0].acknowledgementDetail[0].code.code;
                info["message_erreur"] = Reponse.acknowledgement[0].acknowledgementDetail[0].text.Text[0];
            }
            return info;
        }

        /// <summary>
        ///     Creer un messsage HL7v3
        /// </summary>
        /// <param name="Patient"> informations du patient pour identification dans le dmp</param>
        /// <returns>message hl7v3</returns>
        private static PRPA_IN201307UV02 createHl7V3Message(Entite Patient) {
            // The message is filled in order: header fields, receiver, sender, then the
            // controlActProcess that holds the query.
            var lecture = new PRPA_IN201307UV02();
            lecture.ITSVersion = "XML_1.0";
            var id = new II();
            // The message id root comes from OID.Complet("3") and the query id root from
            // OID.Complet("4"), each with its own call to OID.GenererExtHL7 for the extension.
            id.root = OID.Complet("3");
            id.extension = OID.GenererExtHL7();
            lecture.id = id;
            var creationTime = new TS();
            // Creation time is UTC written as 14 digits, from year down to second, with no
            // separators or time zone suffix.
            creationTime.value = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            lecture.creationTime = creationTime;
            var interactionID = new II();
            interactionID.root = "2.16.840.1.113883.1.6";
            interactionID.extension = "PRPA_IN201307UV02";
            lecture.interactionId = interactionID;
            var processingCode = new CS();
            processingCode.code = "P";
            lecture.processingCode = processingCode;
            var processingModeCode = new CS();
            processingModeCode.code = "T";
            lecture.processingModeCode = processingModeCode;
            var acceptAckCode = new CS();
            acceptAckCode.code = "AL";
            lecture.acceptAckCode = acceptAckCode;


            //<receiver><device>
            var Receiver = new MCCI_MT000100UV01Receiver();
            Receiver.typeCode = CommunicationFunctionType.RCV;
            var Destinataire = new MCCI_MT000100UV01Device();
            Destinataire.classCode = EntityClassDevice.DEV;
            Destinataire.determinerCode = EntityDeterminerSpecific.INSTANCE;
            var id1 = new II();
            // The receiver device is fixed: a single id carrying only a root, and the software
            // name "DMP".
            id1.root = "1.2.250.1.213.4.1.1.1";
            Destinataire.id = new II[1] {id1};
            var softName = new SC();
            softName.Text = new String[1] {"DMP"};
            Destinataire.softwareName = softName;
            Receiver.device = Destinataire;
            lecture.receiver = new MCCI_MT000100UV01Receiver[1] {Receiver};


            //<sender><device>
            var Sender = new MCCI_MT000100UV01Sender();
            Sender.typeCode = CommunicationFunctionType.SND;
            var Emetteur = new MCCI_MT000100UV01Device();
            Emetteur.classCode = EntityClassDevice.DEV;
            Emetteur.determinerCode = EntityDeterminerSpecific.INSTANCE;
            var id2 = new II();
            // The sender id root is read from OID.Root() and the software name from the library
            // setting "lps_nom", both at each call.
            id2.root = OID.Root();
            Emetteur.id = new II[1] {id2};
            var softName2 = new SC();
            softName2.Text = new[] {DLL.Lib.Infos.GetProp<string>("lps_nom")};
            Emetteur.softwareName = softName2;
            Sender.device = Emetteur;
            lecture.sender = Sender;


            //<controlActProcess>
            var CAP = new PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess();
            CAP.classCode = ActClassControlAct.CACT;
            CAP.moodCode = x_ActMoodIntentEvent.EVN;


            //<reasonCode /> 
            var reasoncode = new CE();
            // The reason code marks the query as a consultation of record-management data; it is
            // the only reason code sent.
            reasoncode.code = "CNSLT_DATA";
            reasoncode.codeSystem = "1.2.250.1.213.1.1.4.11";
            reasoncode.displayName = "Consultation des données de gestion de dossier";
            CAP.reasonCode = new CE[1] {reasoncode};


            //<queryByParameter>
            var QBP = new PRPA_MT201307UV02QueryByParameter();
            var queryId = new II();
            queryId.root = OID.Complet("4");
            queryId.extension = OID.GenererExtHL7();
            var statusCode = new CS();
            statusCode.code = "new";
            QBP.statusCode = statusCode;
            QBP.queryId = queryId;

            //<queryByParameter><parameterList>
            var parameterList = new PRPA_MT201307UV02ParameterList();


            //<parameterList><patientIdentifier>
            var patient = new PRPA_MT201307UV02PatientIdentifier();


            //<patientIdentifier><value />

            var ptvalue = new II();
            // insa takes precedence: if the patient has both keys, only insa is sent, under root
            // 1.2.250.1.213.1.4.1. Otherwise insc is sent under 1.2.250.1.213.1.4.2, the root that
            // TraitementReponse maps back to insc.
            if (Patient.Contient("insa")) {
                ptvalue.root = "1.2.250.1.213.1.4.1";
                ptvalue.extension = Patient.GetProp<string>("insa");
            }
            else {
                ptvalue.root = "1.2.250.1.213.1.4.2";
                ptvalue.extension = Patient.GetProp<string>("insc");
            }
            patient.value = new II[1] {ptvalue};

            var ptsemanticsText = new ST();
            ptsemanticsText.Text = new String[1] {"Patient.id"};
            patient.semanticsText = ptsemanticsText;
            // The parameter list holds exactly one patient identifier with one value, labelled
            // "Patient.id" through semanticsText.
            parameterList.patientIdentifier = new PRPA_MT201307UV02PatientIdentifier[1] {patient};
            QBP.parameterList = parameterList;
            CAP.queryByParameter = QBP;
            lecture.controlActProcess = CAP;
            return lecture;
        }
    }
}
