/*
 * Builds an HL7v3 PRPA_IN201314UV02 request that reactivates a patient's shared record, sends it
 * through GDPSoapService together with a VIHF token, and turns the acknowledgement into an Entite.
 * launch runs the steps in order: token, message, service, tracing policy, the Reactivation call,
 * then TraitementReponse. createHL7V3Message fills the message from the patient Entite, the static
 * Infos properties and the static AS members (certificate, author details, situation, speciality).
 * The result holds code_retour, plus code_erreur and message_erreur when the reply is the error
 * acknowledgement type.
 */
using System;
using System.Security.Cryptography;
using LibDMP.Tools;
using static LibDMP.DLL.Lib;
using Microsoft.Web.Services3.Design;
using LibDMP.Trace_Exception;
using LibDMP.SoapService;
using LibDMP.VIHF;
using LibDMP.GestionDossierPatientPartageService;
using LibDMP.Filtres;

namespace LibDMP.Requetes
{
    /// <summary>
    /// Classe gérant la Requete de Reactivation de DMP
    /// </summary>
    public class TD12_ReactiverDMP
    {
        /// <summary>
        /// Créé une nouvelle requête à envoyée au WebService;
        /// </summary>
        /// <param name="Patient">Objet contenant les traits du patient</param>
        /// <returns>Objet entite contenant la réponse à la réactivation du DMP </returns>
        public static Entite launch(Entite Patient)
        {
            // The entry trace with the incoming patient pairs with the exit trace and returned
            // Entite at the end of the method.
            TraceDMP.TraceFct("DMP_ReactiverDMP", true); TraceDMP.TraceFctArg(true, Patient);

            TraceDMP.TraceCom("Debut de réactivation d'un DMP");
            TraceDMP.TraceCom("Creation de l'object VIHF");
            // The token is built from the same patient Entite that the message body uses, before
            // the message exists.
            VIHF.VIHF vihf = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");
            TraceDMP.TraceCom("Création du message HL7V3");
            PRPA_IN201314UV02 message = createHL7V3Message(Patient);
            TraceDMP.TraceCom("Message HL7V3 créé");

            // The service authenticates with AS.AuthCertificate, so that member must be set before
            // launch is called.
            GDPSoapService service = new GDPSoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Patient cree");

            // The policy carries one AssertionTracerFlux with two file names, for the response and
            // the request, so that both messages of this exchange are traced.
            Policy p = new Policy();
            p.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.2.xml", "REQUETE_LPS - TD 1.2.xml"));
            // The policy is set before Reactivation is called so that the call goes through it.
            service.WebServices.SetPolicy(p);

            TraceDMP.TraceCom("Appel de la fonction WebService");
            PRPA_IN201314UV02_ResponseType reponse = service.Reactivation(message, vihf);

            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // Any exception raised while reading the reply leaves launch without the exit trace.
            Entite infos = TraitementReponse(reponse);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");
            TraceDMP.TraceCom("Fin de la réactivation du DMP");
            TraceDMP.TraceFct("DMP_ReactiverDMP", false); TraceDMP.TraceFctArg(false, infos);
            return infos;
        }

        /// <summary>
        /// Traitement de la reponse du WebService
        /// </summary>
        /// <param name="Reponse">Reponse brute du WebService</param>
        /// <returns>Variable contenant les traits recus</returns>
        private static Entite TraitementReponse(PRPA_IN201314UV02_ResponseType Reponse)
        {
            Entite infos = new Entite();

            // Exact runtime type comparison with GetType() selects the branch, so a subclass of
            // either type would fall through to the exception.
            if (Reponse.Item.GetType() == typeof(PRPA_IN201315UV02))
            {
                PRPA_IN201315UV02 item = (PRPA_IN201315UV02)Reponse.Item;
                // A positive acknowledgement yields only the type code from the first
                // acknowledgement entry.
                infos["code_retour"] = item.acknowledgement[0].typeCode;
            }
            else if (Reponse.Item.GetType() == typeof(PRPA_IN201316UV02))
            {
                PRPA_IN201316UV02 item = (PRPA_IN201316UV02)Reponse.Item;
                infos["code_retour"] = item.acknowledgement[0].typeCode;
                // The error code and text come from the first detail of the first acknowledgement;
                // other entries are not read.
                infos["code_erreur"] = item.acknowledgement[0].acknowledgementDetail[0].code.code;
                infos["message_erreur"] = item.acknowledgement[0].acknowledgementDetail[0].text.Text[0];
            }
            else { throw new ExceptionsDMP(CodeErreurDMP.FAIL_VERS3); }

            return infos;
        }

        private static PRPA_IN201314UV02 createHL7V3Message(Entite Patient)
        {
            PRPA_IN201314UV02 req = new PRPA_IN201314UV02();

            req.ITSVersion = "XML_1.0";

            req.id = new II();
            // The message id combines OID.Complet("3") as root with an extension from
            // OID.GenererExtHL7, so each built message gets its own extension.
            req.id.root = OID.Complet("3");
            req.id.extension = OID.GenererExtHL7();

            req.creationTime = new TS();
            // The creation time uses UTC in the fourteen-digit form yyyyMMddHHmmss, with no
            // separators and no zone suffix.
            req.creationTime.value = DateTime.UtcNow.ToString("yyyyMMddHHmmss");

            req.interactionId = new II();
            // The interaction id names the same message type as this request.
            req.interactionId.root = "2.16.840.1.113883.1.6";
            req.interactionId.extension = "PRPA_IN201314UV02";

            req.processingCode = new CS();
            req.processingCode.code = "P";

            req.processingModeCode = new CS();
            req.processingModeCode.code = "T";

            req.acceptAckCode = new CS();
            req.acceptAckCode.code = "AL";

            MCCI_MT000100UV01Receiver receiver = new MCCI_MT000100UV01Receiver();
            receiver.typeCode = CommunicationFunctionType.RCV;
            MCCI_MT000100UV01Device device1 = new MCCI_MT000100UV01Device();
            device1.classCode = EntityClassDevice.DEV;
            device1.determinerCode = EntityDeterminerSpecific.INSTANCE;
            II id1 = new II();
            // The receiver is fixed: one device with this id root and the software name "DMP".
            id1.root = "1.2.250.1.213.4.1.1.1";
            device1.id = new II[] { id1 };
            SC sc1 = new SC();
            sc1.Text = new string[] { "DMP" };
            device1.softwareName = sc1;
            receiver.device = device1;
            req.receiver = new MCCI_MT000100UV01Receiver[] { receiver };

            MCCI_MT000100UV01Sender sender = new MCCI_MT000100UV01Sender();
            sender.typeCode = CommunicationFunctionType.SND;
            MCCI_MT000100UV01Device device2 = new MCCI_MT000100UV01Device();
            device2.classCode = EntityClassDevice.DEV;
            device2.determinerCode = EntityDeterminerSpecific.INSTANCE;
            II id2 = new II();
            // The sender device takes its id root from OID.Root() and its software name from the
            // lps_nom property of Infos.
            id2.root = OID.Root();
            device2.id = new II[] { id2 };
            SC sc2 = new SC();
            sc2.Text = new string[] { Infos.GetProp<string>("lps_nom") };
            device2.softwareName = sc2;
            sender.device = device2;
            req.sender = sender;

            PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess process = new PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess();
            process.classCode = ActClassControlAct.CACT;
            process.moodCode = x_ActMoodIntentEvent.EVN;
            CE code = new CE();
            // The control act carries a single reason code, REAC, which marks the request as a
            // reactivation.
            code.code = "REAC";
            code.codeSystem = "1.2.250.1.213.1.1.4.11";
            code.displayName = "Réactivation de dossier";

            process.reasonCode = new CE[] { code };
            PRPA_IN201314UV02MFMI_MT700721UV01Subject1 subject = new PRPA_IN201314UV02MFMI_MT700721UV01Subject1();
            subject.typeCode = ActRelationshipHasSubject.SUBJ;
            subject.contextConductionInd = false;
            PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest request = new PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest();
            request.classCode = ActClassRegistration.REG;
            request.moodCode = ActMoodRequest.RQO;
            // This single status object, with code "active", is set on both the registration
            // request and the patient.
            PRPA_MT201302UV02PatientstatusCode statusC = new PRPA_MT201302UV02PatientstatusCode();
            statusC.code = "active";
            request.statusCode = statusC;
            PRPA_IN201314UV02MFMI_MT700721UV01Subject2 target = new PRPA_IN201314UV02MFMI_MT700721UV01Subject2();
            target.typeCode = ParticipationTargetSubject.SBJ;
            PRPA_MT201302UV02Patient patient = new PRPA_MT201302UV02Patient();
            PRPA_MT201302UV02Patientid pId = new PRPA_MT201302UV02Patientid();
            // When "insa" is present it is used with the first root, and "insc" is then ignored,
            // even if both are set.
            if (Patient.Contient("insa"))
            {
                pId.root = "1.2.250.1.213.1.4.1";
                pId.extension = Patient.GetProp<string>("insa");
            }
            else
            {
                pId.root = "1.2.250.1.213.1.4.2";
                pId.extension = Patient.GetProp<string>("insc");
            }
            patient.id = new PRPA_MT201302UV02Patientid[] { pId };
            patient.classCode = RoleClassPatient.PAT;
            patient.statusCode = statusC;
            PRPA_MT201302UV02Person person = new PRPA_MT201302UV02Person();
            person.classCode = EntityClass.PSN;
            person.determinerCode = EntityDeterminer.INSTANCE;

            // The name array has two fixed parts, usual name and given name, plus one for a birth
            // name: three slots with nom_naissance, two without.
            uint val = 2;
            if (Patient.Contient("nom_naissance"))
                val++;

            PN pName = new PN();
            pName.Items = new ENXP[val];
            // val is reused as the write index, reset to zero after sizing the array.
            val = 0u;

            if (Patient.Contient("nom_naissance"))
            {
                enfamily birthName = new enfamily();
                birthName.Text = new string[] { Patient.GetProp<string>("nom_naissance") };
                birthName.qualifier = new EntityNamePartQualifier[1];
                birthName.qualifier[0] = EntityNamePartQualifier.BR;
                // With a birth name the order is BR at index 0, SP at 1, given name at 2; without
                // one it is SP at 0, given name at 1.
                pName.Items[val++] = birthName;
            }

            enfamily usualName = new enfamily();
            usualName.Text = new string[] { Patient.GetProp<string>("nom_usuel") };
            usualName.qualifier = new EntityNamePartQualifier[1];
            usualName.qualifier[0] = EntityNamePartQualifier.SP;
            pName.Items[val++] = usualName;

            engiven givenName = new engiven();
            givenName.Text = new string[] { Patient.GetProp<string>("prenom") };
            // After the earlier increments val points to the last slot, so no further increment is
            // needed.
            pName.Items[val] = givenName;

            person.name = new PN[] { pName };
            patient.Item = person;
            // The provider organization carries only its class and determiner codes.
            COCT_MT150003UV03Organization Organization = new COCT_MT150003UV03Organization();
            Organization.classCode = EntityClassOrganization.ORG;
            Organization.determinerCode = EntityDeterminerSpecific.INSTANCE;
            patient.providerOrganization = Organization;
            PRPA_MT201302UV02Subject4 subject1 = new PRPA_MT201302UV02Subject4();
            subject1.typeCode = ParticipationTargetSubject.SBJ;
            PRPA_MT201302UV02AdministrativeObservation adminOb = new PRPA_MT201302UV02AdministrativeObservation();
            adminOb.classCode = ActClassObservation.OBS;
            adminOb.moodCode = ActMood.EVN;
            CD code1 = new CD();
            code1.code = "CONSENTEMENT_REACTIVATION_DMP";
            code1.codeSystem = "1.2.250.1.213.4.1.2.3";
            adminOb.code = code1;
            SXCM_TS effD = new SXCM_TS();
            // The consent date string is copied as-is into the observation's effective time, with
            // no format check here.
            effD.value = Patient.GetProp<string>("date_consentement");
            adminOb.effectiveTime = new SXCM_TS[] { effD };
            BL adminV = new BL();
            // The consent observation's value is always true; only its date depends on the
            // patient.
            adminV.value = true;
            adminV.valueSpecified = true;
            adminOb.value = adminV;
            subject1.administrativeObservation = adminOb;
            // subjectOf holds exactly three observations in a fixed order: consent, opposition to
            // break-glass access, opposition to emergency access.
            patient.subjectOf = new PRPA_MT201302UV02Subject4[3];
            patient.subjectOf[0] = subject1;
            PRPA_MT201302UV02Subject4 subject2 = new PRPA_MT201302UV02Subject4();
            subject2.typeCode = ParticipationTargetSubject.SBJ;
            PRPA_MT201302UV02AdministrativeObservation adminOb1 = new PRPA_MT201302UV02AdministrativeObservation();
            adminOb1.classCode = ActClassObservation.OBS;
            adminOb1.moodCode = ActMood.EVN;
            CD code2 = new CD();
            code2.code = "OPPOSITION_BRIS_DE_GLACE";
            code2.codeSystem = "1.2.250.1.213.4.1.2.3";
            code2.displayName = "opposition au mode bris de glace";
            adminOb1.code = code2;
            BL adminV1 = new BL();
            // The Specified flag is set so that a false value is still sent rather than left out
            // of the XML.
            adminV1.value = Patient.GetProp<bool>("opposition_bris_de_glace");
            adminV1.valueSpecified = true;
            adminOb1.value = adminV1;
            subject2.administrativeObservation = adminOb1;
            patient.subjectOf[1] = subject2;
            PRPA_MT201302UV02Subject4 subject3 = new PRPA_MT201302UV02Subject4();
            subject3.typeCode = ParticipationTargetSubject.SBJ;
            PRPA_MT201302UV02AdministrativeObservation adminOb2 = new PRPA_MT201302UV02AdministrativeObservation();
            adminOb2.classCode = ActClassObservation.OBS;
            adminOb2.moodCode = ActMood.EVN;
            CD code3 = new CD();
            code3.code = "OPPOSITION_ACCES_URGENCE";
            code3.codeSystem = "1.2.250.1.213.4.1.2.3";
            code3.displayName = "opposition à l'accès au mode Urgence";
            adminOb2.code = code3;
            BL adminV2 = new BL();
            // As with break-glass, the boolean comes from the patient and is always sent, whether
            // true or false.
            adminV2.value = Patient.GetProp<bool>("opposition_acces_urgence");
            adminV2.valueSpecified = true;
            adminOb2.value = adminV2;
            subject3.administrativeObservation = adminOb2;
            patient.subjectOf[2] = subject3;
            target.patient = patient;
            request.subject1 = target;
            MFMI_MT700721UV01Author2 author = new MFMI_MT700721UV01Author2();
            author.typeCode = ParticipationAuthorOriginator.AUT;
            COCT_MT090003UV01AssignedEntity assignedEntity = new COCT_MT090003UV01AssignedEntity();
            assignedEntity.classCode = RoleClassAssignedEntity.ASSIGNED;
            II idA = new II();
            idA.root = "1.2.250.1.71.4.2.1";
            // The author id extension comes from the nir property of AS.Infos.
            idA.extension = AS.Infos.GetProp<string>("nir");
            assignedEntity.id = new II[] { idA };

            // A speciality code is added only when both the code and its code system are set;
            // otherwise the author carries no code.
            if (AS.SpecialiteAuteur != null && AS.SpecialiteAuteurOID != null)
            {
                CE codeA = new CE();
                codeA.code = AS.SpecialiteAuteur;
                codeA.codeSystem = AS.SpecialiteAuteurOID;
                assignedEntity.code = codeA;
            }

            COCT_MT090003UV01Person associatedPerson = new COCT_MT090003UV01Person();
            associatedPerson.determinerCode = EntityDeterminerSpecific.INSTANCE;
            associatedPerson.classCode = EntityClassPerson.PSN;
            PN pName1 = new PN();
            // The author name has exactly two parts, family then given, with no qualifiers, unlike
            // the patient name.
            pName1.Items = new ENXP[2];
            enfamily authorFamilyName = new enfamily();
            authorFamilyName.Text = new string[] { AS.Infos.GetProp<string>("nom") };
            pName1.Items[0] = authorFamilyName;
            engiven authorGivenName = new engiven();
            authorGivenName.Text = new string[] { AS.Infos.GetProp<string>("prenom") };
            pName1.Items[1] = authorGivenName;
            associatedPerson.name = new EN[] { pName1 };
            COCT_MT150003UV03Organization org = new COCT_MT150003UV03Organization();
            org.classCode = EntityClassOrganization.ORG;
            org.determinerCode = EntityDeterminerSpecific.INSTANCE;
            II idS = new II();
            idS.root = "1.2.250.1.71.4.2.2";
            // The organization id and name both come from AS.Situation.
            idS.extension = AS.Situation.GetProp<string>("id_structure");
            org.id = new II[] { idS };
            ON orgName = new ON();
            orgName.Text = new string[] { AS.Situation.GetProp<string>("nom_structure") };
            org.name = new ON[] { orgName };
            
            COCT_MT150003UV03ContactParty contactParty = new COCT_MT150003UV03ContactParty();
            contactParty.classCode = LibDMP.GestionDossierPatientPartageService.RoleClassContact.CON;
            // The contact party is sent with only its class code and no contact person.
            contactParty.contactPerson = null;

            org.contactParty = new COCT_MT150003UV03ContactParty[] { contactParty };
            assignedEntity.representedOrganization = org;
            assignedEntity.Item = associatedPerson;

            author.assignedEntity = assignedEntity;
            request.author = author;

            // The parts are linked from the inside out: request into subject, subject into the
            // control act, and the control act into the message.
            subject.registrationRequest = request;
            process.subject = subject;

            req.controlActProcess = process;
            return req;
        }
    }
}
