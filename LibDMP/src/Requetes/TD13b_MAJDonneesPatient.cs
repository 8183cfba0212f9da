/*
 * Sends an update of a patient's DMP data as an HL7 v3 PRPA_IN201314UV02 message over SOAP, and
 * turns the reply into an Entite. launch is the only entry point. It reads the representative's
 * "supprime" flag and builds a VIHF token from the patient. It then has createHL7V3Message
 * assemble the message from the Patient and Representant properties, and sends the message and
 * token through GDPSoapService.Modification under a tracing policy. TraitementReponse reads the
 * first acknowledgement of the reply into code_retour and, for an error reply, into code_erreur
 * and message_erreur as well. The builder reads every optional field by key with Contient and
 * GetProp, and takes the sender and author parts from AS, OID, DLL.Lib.Infos and Nomenclature.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using LibDMP.Filtres;
using LibDMP.SoapService;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using LibDMP.VIHF;
using Microsoft.Web.Services3.Design;

namespace LibDMP.Requetes
{
    /// <summary>
    /// Classe de requete MAJ des donnees d'un DMP. Elle se compose des 2 seules methodes auxquelles l'exterieur peut acceder : 
    /// un constructeur et une methode d'execution.
    /// 
    /// Elle permet grace a la methode execute de faire une mise a jour des donnees d'un DMP identifie grace a l'INS du patient.
    /// </summary>
    public class TD13b_MAJDonneesPatient
    {
        #region méthodes publiques

        /// <summary>
        /// Fonction de modification des informations du DMP.
        /// </summary>
        /// <param name="Patient">Patient dont le DMP sera modifie.</param>
        /// <param name="Representant">Représentant concerné par la modification.</param>
        /// <returns>La réponse à la demande de modification des informations du DMP.</returns>
        public static Entite launch(Entite Patient, Entite Representant = null)
        {
            // Entry and exit are traced with the same function name, the flag set to true on entry
            // and false on exit, and the arguments and result traced in between. The steps that
            // follow run strictly in order: token, message, service, policy, call, then parsing
            // the reply.
            TraceDMP.TraceFct("DMP_MAJDonneesPatient", true);
            TraceDMP.TraceFctArg(true, new object[] { Patient, Representant });

            TraceDMP.TraceCom("Debut de modification des informations du DMP");

            // The flag stays false when no representative is passed, so createHL7V3Message can
            // only take its termination branch when Representant is non-null. A representative
            // without a "supprime" property also counts as false, which means it is attached
            // rather than removed.
            bool supprRepresentant = false;
            if (Representant != null)
                supprRepresentant = Representant.GetProp<bool>("supprime", false);

            //On crée l'objet qui contiendra le jeton VIHF
            TraceDMP.TraceCom("Creation de l'object VIHF");
            // The token is built from the same Patient entity as the message body and is handed to
            // Modification together with the message, not stored in the message itself.
            VIHF.VIHF jetonVIHF = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            //On crée l'objet HL7V3 qui contiendra le message
            TraceDMP.TraceCom("Création du message HL7V3");
            // The whole message tree is built before the service object exists, so any missing-key
            // or lookup failure inside the builder surfaces before a connection is attempted.
            GestionDossierPatientPartageService.PRPA_IN201314UV02 HL7V3Message = createHL7V3Message(Patient, supprRepresentant, Representant);
            TraceDMP.TraceCom("Message HL7V3 créé");

            //On crée le service Sopa avec le certificat d'authentification
            GDPSoapService requete = new GDPSoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Patient cree");

            //Execution specifique
            Policy pl1 = new Policy();
            // The policy holds a single AssertionTracerFlux, given the response file name first
            // and the request file name second. It is set on this service instance only, so other
            // request types keep their own policies.
            pl1.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.3b.xml", "REQUETE_LPS - TD 1.3b.xml"));
            requete.WebServices.SetPolicy(pl1);

            //On envoie la requete
            TraceDMP.TraceCom("Appel de la fonction WebService");
            // Modification returns a wrapper whose Item holds either the success or the error
            // acknowledgement type. TraitementReponse decides which one arrived by checking its
            // runtime type.
            GestionDossierPatientPartageService.PRPA_IN201314UV02_ResponseType reponse = requete.Modification(HL7V3Message, jetonVIHF);

            //On contrôle la réponse
            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // Errors reported by the DMP do not throw here; they come back as fields of the
            // returned Entite, and the caller has to inspect code_retour.
            Entite retour = TraitementReponse(reponse);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            //Fin Execution specifique
            TraceDMP.TraceCom("Debut de modification des informations du DMP");
            TraceDMP.TraceFct("DMP_MAJDonneesPatient", false);
            TraceDMP.TraceFctArg(false, new object[] { retour });
            return retour;
        }
        #endregion

        #region méthodes privees

        /// <summary>
        /// Méthode permettant de récupérer les informations de la réponse retournée par le DMP
        /// </summary>
        /// <param name="Reponse">Message de la réponse reçue par le service</param>
        /// <returns>Entité contenant les infos récupérées dans la réponse reçue</returns>
        private static Entite TraitementReponse(GestionDossierPatientPartageService.PRPA_IN201314UV02_ResponseType Reponse)
        {
            // The result Entite is filled according to the runtime type of Reponse.Item:
            // PRPA_IN201315UV02 is the success case and PRPA_IN201316UV02 the error case. Any
            // other type throws ExceptionsDMP with CREATION_MESSAGE_ERREUR instead of returning a
            // partial result.
            Entite ent = new Entite();

            //Cas Succès
            if (Reponse.Item.GetType() == typeof(GestionDossierPatientPartageService.PRPA_IN201315UV02))
            {
                // On success only the typeCode of the first acknowledgement is kept, and further
                // acknowledgements are ignored. The entity then holds a single key, code_retour.
                GestionDossierPatientPartageService.PRPA_IN201315UV02 Reponse2 = (GestionDossierPatientPartageService.PRPA_IN201315UV02)Reponse.Item;
                ent["code_retour"] = Reponse2.acknowledgement[0].typeCode;
            }
            //Cas Erreur
            else if (Reponse.Item.GetType() == typeof(GestionDossierPatientPartageService.PRPA_IN201316UV02))
            {
                GestionDossierPatientPartageService.PRPA_IN201316UV02 Reponse2 = (GestionDossierPatientPartageService.PRPA_IN201316UV02)Reponse.Item;
                // The error case reads the same code_retour as the success case, so callers can
                // look at that one key whatever the outcome.
                ent["code_retour"] = Reponse2.acknowledgement[0].typeCode;
                // Only the first detail of the first acknowledgement is read. The code comes from
                // detail.code.code and the message from the first string of detail.text.Text, and
                // any other details in the reply are dropped.
                ent["code_erreur"] = Reponse2.acknowledgement[0].acknowledgementDetail[0].code.code;
                ent["message_erreur"] = Reponse2.acknowledgement[0].acknowledgementDetail[0].text.Text[0];
            }
            //Cas qui n'arrive jamais
            else
                throw new ExceptionsDMP(CodeErreurDMP.CREATION_MESSAGE_ERREUR);

            // The entity holds one key on success and three on error; nothing from the request is
            // copied into it.
            return ent;
        }


        //generation du HL7V3
        private static GestionDossierPatientPartageService.PRPA_IN201314UV02 createHL7V3Message(Entite Patient, bool SupprRepresentant = false, Entite Representant = null)
        {
            //1. Création du message

            GestionDossierPatientPartageService.PRPA_IN201314UV02 HL7V3Message = new GestionDossierPatientPartageService.PRPA_IN201314UV02();

            //Préparation des différentes parties simples du message

            HL7V3Message.ITSVersion = "XML_1.0";

            // The message identifier is the OID.Complet("3") root paired with a fresh extension
            // from OID.GenererExtHL7 on every call, so two launches never share the builder's
            // message id object.
            GestionDossierPatientPartageService.II msgId = new GestionDossierPatientPartageService.II();
            msgId.root = OID.Complet("3");
            msgId.extension = OID.GenererExtHL7();
            HL7V3Message.id = msgId;

            GestionDossierPatientPartageService.TS creationTime = new GestionDossierPatientPartageService.TS();
            // The creation time is taken in UTC and formatted as a 14-digit string with a 24-hour
            // clock and no separators or zone suffix. For example, a request built at 9:05:07 in
            // the morning ends in 090507.
            creationTime.value = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            HL7V3Message.creationTime = creationTime;

            GestionDossierPatientPartageService.II interactionId = new GestionDossierPatientPartageService.II();
            // The interaction id extension repeats the request type name PRPA_IN201314UV02. It has
            // to stay in step with the message class used to build this object.
            interactionId.root = "2.16.840.1.113883.1.6";
            interactionId.extension = "PRPA_IN201314UV02";
            HL7V3Message.interactionId = interactionId;

            // The three fixed control codes P, T and AL are written as literal strings. Nothing in
            // the Patient or Representant entities can change them.
            GestionDossierPatientPartageService.CS processingCode = new GestionDossierPatientPartageService.CS();
            processingCode.code = "P";
            HL7V3Message.processingCode = processingCode;

            GestionDossierPatientPartageService.CS processingModeCode = new GestionDossierPatientPartageService.CS();
            processingModeCode.code = "T";
            HL7V3Message.processingModeCode = processingModeCode;

            GestionDossierPatientPartageService.CS acceptAckCode = new GestionDossierPatientPartageService.CS();
            acceptAckCode.code = "AL";
            HL7V3Message.acceptAckCode = acceptAckCode;

            //NOTE : elements optionnels non renseignés : securityText, responsePriorityCode, attachmentText, reference

            //On commence à créer les structures complexes

            //Destinataire du message
            GestionDossierPatientPartageService.MCCI_MT000100UV01Receiver Receiver = new GestionDossierPatientPartageService.MCCI_MT000100UV01Receiver();
            // There is exactly one receiver. It is a device identified by a fixed root with no
            // extension and the software name "DMP".
            Receiver.typeCode = GestionDossierPatientPartageService.CommunicationFunctionType.RCV;

            GestionDossierPatientPartageService.MCCI_MT000100UV01Device Destinataire = new GestionDossierPatientPartageService.MCCI_MT000100UV01Device();
            Destinataire.classCode = GestionDossierPatientPartageService.EntityClassDevice.DEV;
            Destinataire.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;

            GestionDossierPatientPartageService.II DestId = new GestionDossierPatientPartageService.II();
            DestId.root = "1.2.250.1.213.4.1.1.1";
            Destinataire.id = new GestionDossierPatientPartageService.II[] { DestId };

            GestionDossierPatientPartageService.SC DestName = new GestionDossierPatientPartageService.SC();
            DestName.Text = new string[] { "DMP" };
            Destinataire.softwareName = DestName;

            Receiver.device = Destinataire;

            HL7V3Message.receiver = new GestionDossierPatientPartageService.MCCI_MT000100UV01Receiver[] { Receiver };

            //Envoyeur du message
            GestionDossierPatientPartageService.MCCI_MT000100UV01Sender Sender = new GestionDossierPatientPartageService.MCCI_MT000100UV01Sender();
            Sender.typeCode = GestionDossierPatientPartageService.CommunicationFunctionType.SND;

            // The sender device takes its id root from OID.Root(), again without an extension. It
            // is the only place in the message where OID.Root is used.
            GestionDossierPatientPartageService.MCCI_MT000100UV01Device Emetteur = new GestionDossierPatientPartageService.MCCI_MT000100UV01Device();
            Emetteur.classCode = GestionDossierPatientPartageService.EntityClassDevice.DEV;
            Emetteur.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;

            GestionDossierPatientPartageService.II SendId = new GestionDossierPatientPartageService.II();
            SendId.root = OID.Root();
            Emetteur.id = new GestionDossierPatientPartageService.II[] { SendId };

            GestionDossierPatientPartageService.SC SendName = new GestionDossierPatientPartageService.SC();
            // The sender software name is the "lps_nom" property of DLL.Lib.Infos, so it is the
            // same for every patient.
            SendName.Text = new string[] { DLL.Lib.Infos.GetProp<string>("lps_nom") };
            Emetteur.softwareName = SendName;

            Sender.device = Emetteur;

            HL7V3Message.sender = Sender;

            //Contenu
            GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess ControlActProcess = new GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess();
            // The control act process carries the reason code and a single subject. It is attached
            // to the message only at the very end, once its whole subtree has been built.
            ControlActProcess.classCode = GestionDossierPatientPartageService.ActClassControlAct.CACT;
            ControlActProcess.moodCode = GestionDossierPatientPartageService.x_ActMoodIntentEvent.EVN;

            GestionDossierPatientPartageService.CE ReasonCode = new GestionDossierPatientPartageService.CE();
            // The MODIF_DATA reason, its code system and its display name are constants. The same
            // three values are sent whatever the update or removal actually does.
            ReasonCode.code = "MODIF_DATA";
            ReasonCode.codeSystem = "1.2.250.1.213.1.1.4.11";
            ReasonCode.displayName = "Modification des données de gestion du dossier";
            ControlActProcess.reasonCode = new GestionDossierPatientPartageService.CE[] { ReasonCode };

            // Subject is attached to ControlActProcess before its children exist. Because the tree
            // is built from references, everything added to RegistrationRequest later still ends
            // up in the final message.
            GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01Subject1 Subject = new GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01Subject1();
            Subject.typeCode = GestionDossierPatientPartageService.ActRelationshipHasSubject.SUBJ;
            Subject.contextConductionInd = false;
            ControlActProcess.subject = Subject;

            GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest RegistrationRequest = new GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest();
            RegistrationRequest.classCode = GestionDossierPatientPartageService.ActClassRegistration.REG;
            RegistrationRequest.moodCode = GestionDossierPatientPartageService.ActMoodRequest.RQO;
            // This single statusCode instance is shared by RegistrationRequest and, further down,
            // by Patient2. Changing its code would change both places in the message.
            GestionDossierPatientPartageService.PRPA_MT201302UV02PatientstatusCode statusCode = new GestionDossierPatientPartageService.PRPA_MT201302UV02PatientstatusCode();
            statusCode.code = "active";
            RegistrationRequest.statusCode = statusCode;
            Subject.registrationRequest = RegistrationRequest;

            GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01Subject2 Subject2 = new GestionDossierPatientPartageService.PRPA_IN201314UV02MFMI_MT700721UV01Subject2();
            Subject2.typeCode = GestionDossierPatientPartageService.ParticipationTargetSubject.SBJ;
            // Subject2 links the registration request to the patient. Its patient field is only
            // filled near the end, once Patient2 is complete.
            RegistrationRequest.subject1 = Subject2;

            GestionDossierPatientPartageService.PRPA_MT201302UV02Patient Patient2 = new GestionDossierPatientPartageService.PRPA_MT201302UV02Patient();

            GestionDossierPatientPartageService.PRPA_MT201302UV02Patientid patId2 = new GestionDossierPatientPartageService.PRPA_MT201302UV02Patientid();
            // The patient identifier prefers "insa": when present it is sent under the first root.
            // Otherwise "insc" is read and sent under the second root. Only one identifier is ever
            // sent, even if both keys exist.
            if (Patient.Contient("insa"))
            {
                patId2.root = "1.2.250.1.213.1.4.1";
                patId2.extension = Patient.GetProp<string>("insa");
            }
            else
            {
                patId2.root = "1.2.250.1.213.1.4.2";
                patId2.extension = Patient.GetProp<string>("insc");
            }
            Patient2.id = new GestionDossierPatientPartageService.PRPA_MT201302UV02Patientid[] { patId2 };

            Patient2.classCode = GestionDossierPatientPartageService.RoleClassPatient.PAT;
            // Patient2 reuses the registration request's statusCode object rather than a copy, so
            // the patient is also marked "active".
            Patient2.statusCode = statusCode;

            GestionDossierPatientPartageService.PRPA_MT201302UV02Person Person = new GestionDossierPatientPartageService.PRPA_MT201302UV02Person();
            Person.classCode = GestionDossierPatientPartageService.EntityClass.PSN;
            Person.determinerCode = GestionDossierPatientPartageService.EntityDeterminer.INSTANCE;

            //On compte le nombre d'élément que l'on veut mettre pour créer n'instancier que cela
            uint cpt = 0;
            // The name parts are counted first so that Items can be allocated at the exact size.
            // cpt is then reset and reused as the write index, and after the fills it equals the
            // number of parts written. For example, with civilite and prenom present, cpt becomes
            // 2, the prefix goes to Items[0] and the given name to Items[1]. Any new name part has
            // to be added to both the count and the fills, in the same order. Person.name is
            // attached only when at least one part was written.
            if (Patient.Contient("civilite")) cpt++;
            if (Patient.Contient("nom_naissance")) cpt++;
            if (Patient.Contient("nom_usuel")) cpt++;
            if (Patient.Contient("prenom")) cpt++;

            GestionDossierPatientPartageService.PN unNom = new GestionDossierPatientPartageService.PN();
            unNom.Items = new GestionDossierPatientPartageService.ENXP[cpt];
            cpt = 0;

            //Element Civilite
            if (Patient.Contient("civilite"))
            {
                GestionDossierPatientPartageService.enprefix unPrefix = new GestionDossierPatientPartageService.enprefix();
                unPrefix.Text = new string[] { Patient.GetProp<string>("civilite") };

                // The post-increment writes to the current slot and then advances, so the parts
                // keep the fixed order: civilite, nom_naissance, nom_usuel, prenom.
                unNom.Items[cpt++] = unPrefix;
            }

            //Element nom_naissance
            if (Patient.Contient("nom_naissance"))
            {
                GestionDossierPatientPartageService.enfamily unFamily = new GestionDossierPatientPartageService.enfamily();
                unFamily.Text = new string[] { Patient.GetProp<string>("nom_naissance") };
                // Both the birth name and the usual name are sent as enfamily parts. They are told
                // apart only by their single qualifier, BR for nom_naissance and SP for nom_usuel.
                unFamily.qualifier = new GestionDossierPatientPartageService.EntityNamePartQualifier[1];
                unFamily.qualifier[0] = GestionDossierPatientPartageService.EntityNamePartQualifier.BR;

                unNom.Items[cpt++] = unFamily;
            }

            //Element nom_usuel
            if (Patient.Contient("nom_usuel"))
            {
                GestionDossierPatientPartageService.enfamily unFamily = new GestionDossierPatientPartageService.enfamily();
                unFamily.Text = new string[] { Patient.GetProp<string>("nom_usuel") };
                unFamily.qualifier = new GestionDossierPatientPartageService.EntityNamePartQualifier[1];
                unFamily.qualifier[0] = GestionDossierPatientPartageService.EntityNamePartQualifier.SP;

                unNom.Items[cpt++] = unFamily;
            }

            //Element prenom
            if (Patient.Contient("prenom"))
            {
                GestionDossierPatientPartageService.engiven unGiven = new GestionDossierPatientPartageService.engiven();
                unGiven.Text = new string[] { Patient.GetProp<string>("prenom") };

                unNom.Items[cpt++] = unGiven;
            }

            //On met les éléments que l'on veut dans Person
            if (cpt != 0)
                Person.name = new GestionDossierPatientPartageService.PN[] { unNom };

            //Element sexe
            if (Patient.Contient("sexe"))
            {
                GestionDossierPatientPartageService.CE sexCode = new GestionDossierPatientPartageService.CE();
                // The sexe value is passed through as the gender code with no code system and no
                // check on its content.
                sexCode.code = Patient.GetProp<string>("sexe");
                Person.administrativeGenderCode = sexCode;
            }

            //Element date_naissance
            if (Patient.Contient("date_naissance"))
            {
                GestionDossierPatientPartageService.TS BirthTime = new GestionDossierPatientPartageService.TS();
                // date_naissance is copied verbatim into the timestamp. Unlike creationTime it is
                // not reformatted, so the caller has to supply it in the form the service expects.
                BirthTime.value = Patient.GetProp<string>("date_naissance");
                Person.birthTime = BirthTime;
            }

            //Element pays_naissance
            if (Patient.Contient("pays_naissance"))
            {
                // The birth place is an address with exactly one part, the country taken from
                // "pays_naissance". It is created only when that key is present.
                Person.birthPlace = new GestionDossierPatientPartageService.PRPA_MT201302UV02BirthPlace();
                Person.birthPlace.addr = new GestionDossierPatientPartageService.AD();
                Person.birthPlace.addr.Items = new GestionDossierPatientPartageService.ADXP[1];

                GestionDossierPatientPartageService.adxpcountry unCountry = new GestionDossierPatientPartageService.adxpcountry();
                unCountry.Text = new string[] { Patient.GetProp<string>("pays_naissance") };
                Person.birthPlace.addr.Items[0] = unCountry;
            }

            //Elements Telecom, Addresse et personalRelationship
            //Il y en a 3 dans Patient et 1 dans Respresentant

            //On regarde le nb d'éléments à mettre dans Telecom
            cpt = 0;
            // The telecom entries use the same count-then-fill pattern as the name parts.
            // Person.telecom is set directly to the counted array without a cpt check.
            if (Patient.Contient("tel_portable")) cpt++;
            if (Patient.Contient("tel_fixe")) cpt++;
            if (Patient.Contient("email")) cpt++;
            Person.telecom = new GestionDossierPatientPartageService.TEL[cpt];
            cpt = 0;

            if (Patient.Contient("tel_portable"))
            {
                GestionDossierPatientPartageService.TEL unTel = new GestionDossierPatientPartageService.TEL();
                unTel.use = new GestionDossierPatientPartageService.TelecommunicationAddressUse[1];
                unTel.use[0] = GestionDossierPatientPartageService.TelecommunicationAddressUse.MC;
                // Phone numbers get a "tel:" prefix and the e-mail address gets a "mailto:"
                // prefix. Both are concatenated to the raw stored value without any normalisation.
                unTel.value = "tel:" + Patient.GetProp<string>("tel_portable");
                Person.telecom[cpt++] = unTel;
            }

            if (Patient.Contient("tel_fixe"))
            {
                GestionDossierPatientPartageService.TEL unTel = new GestionDossierPatientPartageService.TEL();
                unTel.use = new GestionDossierPatientPartageService.TelecommunicationAddressUse[1];
                unTel.use[0] = GestionDossierPatientPartageService.TelecommunicationAddressUse.HP;
                unTel.value = "tel:" + Patient.GetProp<string>("tel_fixe");
                Person.telecom[cpt++] = unTel;
            }

            if (Patient.Contient("email"))
            {
                GestionDossierPatientPartageService.TEL unTel = new GestionDossierPatientPartageService.TEL();
                unTel.use = new GestionDossierPatientPartageService.TelecommunicationAddressUse[1];
                unTel.value = "mailto:" + Patient.GetProp<string>("email");
                // The e-mail entry is written at cpt without advancing it. This works only because
                // e-mail is the last telecom filled, so anything added after it has to use cpt++
                // here.
                Person.telecom[cpt] = unTel;
            }

            //On regarde le nb d'éléments à mettre dans Addr
            cpt = 0;
            // The home address counts five optional parts: adr1, adr2, cp, commune and pays. The
            // parts are filled in that order, and the address is attached only when at least one
            // of them was written.
            if (Patient.Contient("adr1")) cpt++;
            if (Patient.Contient("adr2")) cpt++;
            if (Patient.Contient("cp")) cpt++;
            if (Patient.Contient("commune")) cpt++;
            if (Patient.Contient("pays")) cpt++;
            GestionDossierPatientPartageService.AD unMaison = new GestionDossierPatientPartageService.AD();
            unMaison.Items = new GestionDossierPatientPartageService.ADXP[cpt];
            cpt = 0;

            if (Patient.Contient("adr1"))
            {
                GestionDossierPatientPartageService.adxpstreetAddressLine uneAdr = new GestionDossierPatientPartageService.adxpstreetAddressLine();
                uneAdr.Text = new string[] { Patient.GetProp<string>("adr1") };
                unMaison.Items[cpt++] = uneAdr;
            }

            if (Patient.Contient("adr2"))
            {
                GestionDossierPatientPartageService.adxpadditionalLocator uneAdr = new GestionDossierPatientPartageService.adxpadditionalLocator();
                uneAdr.Text = new string[] { Patient.GetProp<string>("adr2") };
                unMaison.Items[cpt++] = uneAdr;
            }

            if (Patient.Contient("cp"))
            {
                GestionDossierPatientPartageService.adxppostalCode uneAdr = new GestionDossierPatientPartageService.adxppostalCode();
                uneAdr.Text = new string[] { Patient.GetProp<string>("cp") };
                unMaison.Items[cpt++] = uneAdr;
            }

            if (Patient.Contient("commune"))
            {
                GestionDossierPatientPartageService.adxpcity uneAdr = new GestionDossierPatientPartageService.adxpcity();
                uneAdr.Text = new string[] { Patient.GetProp<string>("commune") };
                unMaison.Items[cpt++] = uneAdr;
            }

            if (Patient.Contient("pays"))
            {
                GestionDossierPatientPartageService.adxpcountry unPays = new GestionDossierPatientPartageService.adxpcountry();
                unPays.Text = new string[] { Patient.GetProp<string>("pays") };
                // The country is the last address part, and because cpt is advanced here, the cpt
                // != 0 check below also counts an address made of a country alone.
                unMaison.Items[cpt++] = unPays;
            }

            //On met les éléments que l'on veut dans Person
            if (cpt != 0)
                Person.addr = new GestionDossierPatientPartageService.AD[] { unMaison };

            //Element personalRelationship
            if (SupprRepresentant)
            {
                //Cas où l'on doit supprimer le représentant
                GestionDossierPatientPartageService.PRPA_MT201302UV02PersonalRelationship unRelation = new GestionDossierPatientPartageService.PRPA_MT201302UV02PersonalRelationship();

                // Removal branch. The relationship carries only the quality code, if given, and a
                // terminated status. No name, address or contact data of the representative is
                // sent.
                if (Representant.Contient("qualite"))
                {
                    GestionDossierPatientPartageService.CE qualiteCode = new GestionDossierPatientPartageService.CE();
                    // The quality code system is chosen by an exact, case-sensitive comparison
                    // with "RESPRSN". Any other quality value, including a differently cased one,
                    // gets the second code system.
                    if (Representant.GetProp<string>("qualite") == "RESPRSN")
                        qualiteCode.codeSystem = "2.16.840.1.113883.1.11.19830";
                    else
                        qualiteCode.codeSystem = "2.16.840.1.113883.1.11.19579";
                    qualiteCode.code = Representant.GetProp<string>("qualite");

                    unRelation.code = qualiteCode;
                }

                GestionDossierPatientPartageService.CS statutCode = new GestionDossierPatientPartageService.CS();
                // The status code "terminated" is what distinguishes this relationship from the
                // attach branch. That branch never sets a statusCode on the relationship.
                statutCode.code = "terminated";
                unRelation.statusCode = statutCode;

                // Exactly one relationship is sent. It replaces any relationship array the Person
                // could have had, since the removal and attach branches are exclusive.
                Person.personalRelationship = new GestionDossierPatientPartageService.PRPA_MT201302UV02PersonalRelationship[] { unRelation };
            }
            else if (Representant != null)
            {//Cas où l'on rattache un représentant

                // Attach branch, taken when a representative is given and not flagged for removal.
                // It builds the quality code, address, telecom and name of the representative into
                // one relationship.
                GestionDossierPatientPartageService.PRPA_MT201302UV02PersonalRelationship unRelation = new GestionDossierPatientPartageService.PRPA_MT201302UV02PersonalRelationship();

                //Element qualite
                if (Representant.Contient("qualite"))
                {
                    GestionDossierPatientPartageService.CE qualiteCode = new GestionDossierPatientPartageService.CE();
                    if (Representant.GetProp<string>("qualite") == "RESPRSN")
                        qualiteCode.codeSystem = "2.16.840.1.113883.1.11.19830";
                    else
                        qualiteCode.codeSystem = "2.16.840.1.113883.1.11.19579";
                    qualiteCode.code = Representant.GetProp<string>("qualite");

                    unRelation.code = qualiteCode;
                }

                //Elements Telecom, Address et Person
                //Même principe que pour Patient
                // On regarde le nb d'éléments à mettre dans Addr
                cpt = 0;
                // The representative address counts only four parts. There is no "pays" here, so a
                // country property on Representant is ignored.
                if (Representant.Contient("adr1")) cpt++;
                if (Representant.Contient("adr2")) cpt++;
                if (Representant.Contient("cp")) cpt++;
                if (Representant.Contient("commune")) cpt++;

                GestionDossierPatientPartageService.AD unMaison3 = new GestionDossierPatientPartageService.AD();
                unMaison3.Items = new GestionDossierPatientPartageService.ADXP[cpt];
                cpt = 0;

                if (Representant.Contient("adr1"))
                {
                    GestionDossierPatientPartageService.adxpstreetAddressLine uneAdr = new GestionDossierPatientPartageService.adxpstreetAddressLine();
                    uneAdr.Text = new string[] { Representant.GetProp<string>("adr1") };
                    unMaison3.Items[cpt++] = uneAdr;
                }

                if (Representant.Contient("adr2"))
                {
                    GestionDossierPatientPartageService.adxpadditionalLocator uneAdr = new GestionDossierPatientPartageService.adxpadditionalLocator();
                    uneAdr.Text = new string[] { Representant.GetProp<string>("adr2") };
                    unMaison3.Items[cpt++] = uneAdr;
                }

                if (Representant.Contient("cp"))
                {
                    GestionDossierPatientPartageService.adxppostalCode uneAdr = new GestionDossierPatientPartageService.adxppostalCode();
                    uneAdr.Text = new string[] { Representant.GetProp<string>("cp") };
                    unMaison3.Items[cpt++] = uneAdr;
                }

                if (Representant.Contient("commune"))
                {
                    GestionDossierPatientPartageService.adxpcity uneAdr = new GestionDossierPatientPartageService.adxpcity();
                    uneAdr.Text = new string[] { Representant.GetProp<string>("commune") };
                    unMaison3.Items[cpt++] = uneAdr;
                }

                //On met les éléments que l'on veut dans Person
                if (cpt != 0)
                    unRelation.addr = new GestionDossierPatientPartageService.AD[] { unMaison3 };

                // On regarde le nb d'éléments à mettre dans Telecom
                cpt = 0;
                if (Representant.Contient("tel_portable")) cpt++;
                if (Representant.Contient("tel_fixe")) cpt++;
                if (Representant.Contient("email")) cpt++;
                // The representative telecom array is counted and filled in the same order as the
                // patient's: mobile, landline, then e-mail.
                unRelation.telecom = new GestionDossierPatientPartageService.TEL[cpt];
                cpt = 0;


                if (Representant.Contient("tel_portable"))
                {
                    GestionDossierPatientPartageService.TEL unTel = new GestionDossierPatientPartageService.TEL();
                    unTel.use = new GestionDossierPatientPartageService.TelecommunicationAddressUse[1];
                    unTel.use[0] = GestionDossierPatientPartageService.TelecommunicationAddressUse.MC;
                    unTel.value = "tel:" + Representant.GetProp<string>("tel_portable");
                    unRelation.telecom[cpt++] = unTel;
                }

                if (Representant.Contient("tel_fixe"))
                {
                    GestionDossierPatientPartageService.TEL unTel = new GestionDossierPatientPartageService.TEL();
                    unTel.use = new GestionDossierPatientPartageService.TelecommunicationAddressUse[1];
                    unTel.use[0] = GestionDossierPatientPartageService.TelecommunicationAddressUse.HP;
                    unTel.value = "tel:" + Representant.GetProp<string>("tel_fixe");
                    unRelation.telecom[cpt++] = unTel;
                }

                if (Representant.Contient("email"))
                {
                    GestionDossierPatientPartageService.TEL unTel = new GestionDossierPatientPartageService.TEL();
                    // This e-mail entry gets no use array at all, unlike the patient's e-mail
                    // entry, and it is written without advancing cpt because it comes last.
                    unTel.value = "mailto:" + Representant.GetProp<string>("email");
                    unRelation.telecom[cpt] = unTel;
                }

                //Element Person
                /*On compte le nombre d'élément que l'on veut mettre pour créer n'instancier que cela*/
                GestionDossierPatientPartageService.PN unNomRepresentant = new GestionDossierPatientPartageService.PN();
                cpt = 0;
                if (Representant.Contient("civilite")) cpt++;
                if (Representant.Contient("nom")) cpt++;
                if (Representant.Contient("prenom")) cpt++;
                // The representative's name uses the single key "nom", not the patient's
                // nom_naissance and nom_usuel, and its family part carries no qualifier.
                unNomRepresentant.Items = new GestionDossierPatientPartageService.ENXP[cpt];
                cpt = 0;

                //Element Civilite
                if (Representant.Contient("civilite"))
                {
                    GestionDossierPatientPartageService.enprefix unPrefix = new GestionDossierPatientPartageService.enprefix();
                    unPrefix.Text = new string[] { Representant.GetProp<string>("civilite") };
                    unNomRepresentant.Items[cpt++] = unPrefix;
                }

                //Element nom
                if (Representant.Contient("nom"))
                {
                    GestionDossierPatientPartageService.enfamily unFamily = new GestionDossierPatientPartageService.enfamily();
                    unFamily.Text = new string[] { Representant.GetProp<string>("nom") };
                    unNomRepresentant.Items[cpt++] = unFamily;
                }

                //Element prenom
                if (Representant.Contient("prenom"))
                {
                    GestionDossierPatientPartageService.engiven unGiven = new GestionDossierPatientPartageService.engiven();
                    unGiven.Text = new string[] { Representant.GetProp<string>("prenom") };
                    unNomRepresentant.Items[cpt++] = unGiven;
                }

                //On met les éléments que l'on veut dans Person
                if (cpt != 0)
                {
                    // The representative person is created and set as the relationship Item only
                    // when at least one name part exists. Otherwise the relationship carries no
                    // person.
                    GestionDossierPatientPartageService.COCT_MT030007UVPerson unPerson = new GestionDossierPatientPartageService.COCT_MT030007UVPerson();

                    unPerson.name = new GestionDossierPatientPartageService.EN[] { unNomRepresentant };

                    unRelation.Item = unPerson;
                }

                // The relationship is attached even when it holds nothing but empty telecom data,
                // as long as a representative was passed.
                Person.personalRelationship = new GestionDossierPatientPartageService.PRPA_MT201302UV02PersonalRelationship[] { unRelation };
            }

            // Patient2.Item receives the Person only after the name, birth, telecom, address and
            // relationship steps are all done.
            Patient2.Item = Person;

            //Fin Person

            GestionDossierPatientPartageService.COCT_MT150003UV03Organization providerOrganization = new GestionDossierPatientPartageService.COCT_MT150003UV03Organization();
            // The provider organization is sent with only its class and determiner codes, without
            // an id or a name.
            providerOrganization.classCode = GestionDossierPatientPartageService.EntityClassOrganization.ORG;
            providerOrganization.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;
            Patient2.providerOrganization = providerOrganization;

            //On compte le nombre d'élément que l'on veut mettre pour créer n'instancier que cela
            cpt = 0;
            // Each opposition key present adds one Subject4. subjectOf is set to the counted
            // array, so it has length zero, one or two.
            if (Patient.Contient("opposition_bris_de_glace")) cpt++;
            if (Patient.Contient("opposition_acces_urgence")) cpt++;
            Patient2.subjectOf = new GestionDossierPatientPartageService.PRPA_MT201302UV02Subject4[cpt];
            cpt = 0;
            if (Patient.Contient("opposition_bris_de_glace"))
            {
                GestionDossierPatientPartageService.PRPA_MT201302UV02Subject4 Subject4 = new GestionDossierPatientPartageService.PRPA_MT201302UV02Subject4();
                Subject4.typeCode = GestionDossierPatientPartageService.ParticipationTargetSubject.SBJ;

                GestionDossierPatientPartageService.PRPA_MT201302UV02AdministrativeObservation AdministrativeObservation = new GestionDossierPatientPartageService.PRPA_MT201302UV02AdministrativeObservation();
                AdministrativeObservation.classCode = GestionDossierPatientPartageService.ActClassObservation.OBS;
                AdministrativeObservation.moodCode = GestionDossierPatientPartageService.ActMood.EVN;

                GestionDossierPatientPartageService.CD Code = new GestionDossierPatientPartageService.CD();
                Code.code = "OPPOSITION_BRIS_DE_GLACE";
                Code.codeSystem = "1.2.250.1.213.4.1.2.3";
                Code.displayName = "opposition au mode bris de glace";
                AdministrativeObservation.code = Code;
                AdministrativeObservation.value = new GestionDossierPatientPartageService.BL();
                // The opposition value is read as a bool, so the key's presence decides whether
                // the observation is sent, and its value decides true or false.
                AdministrativeObservation.value.value = Patient.GetProp<bool>("opposition_bris_de_glace");
                // valueSpecified is set with the value, following the usual .NET Specified
                // pattern, so that a false opposition is still written instead of being treated as
                // absent.
                AdministrativeObservation.value.valueSpecified = true;

                Subject4.administrativeObservation = AdministrativeObservation;

                Patient2.subjectOf[cpt++] = Subject4;
            }
            if (Patient.Contient("opposition_acces_urgence"))
            {
                GestionDossierPatientPartageService.PRPA_MT201302UV02Subject4 Subject4 = new GestionDossierPatientPartageService.PRPA_MT201302UV02Subject4();
                Subject4.typeCode = GestionDossierPatientPartageService.ParticipationTargetSubject.SBJ;

                GestionDossierPatientPartageService.PRPA_MT201302UV02AdministrativeObservation AdministrativeObservation = new GestionDossierPatientPartageService.PRPA_MT201302UV02AdministrativeObservation();
                AdministrativeObservation.classCode = GestionDossierPatientPartageService.ActClassObservation.OBS;
                AdministrativeObservation.moodCode = GestionDossierPatientPartageService.ActMood.EVN;

                GestionDossierPatientPartageService.CD Code = new GestionDossierPatientPartageService.CD();
                Code.code = "OPPOSITION_ACCES_URGENCE";
                Code.codeSystem = "1.2.250.1.213.4.1.2.3";
                Code.displayName = "opposition à l'accès au mode Urgence";
                AdministrativeObservation.code = Code;
                AdministrativeObservation.value = new GestionDossierPatientPartageService.BL();
                AdministrativeObservation.value.value = Patient.GetProp<bool>("opposition_acces_urgence");
                AdministrativeObservation.value.valueSpecified = true;

                Subject4.administrativeObservation = AdministrativeObservation;

                // The urgent-access observation is written at cpt without an increment because it
                // is the last entry. This puts it at index 1 when the break-glass entry exists and
                // at index 0 otherwise.
                Patient2.subjectOf[cpt] = Subject4;
            }

            // Patient2 is linked into Subject2 only now, after its subjectOf array is complete.
            Subject2.patient = Patient2;
            //Fin Subject2

            //On termine Registration Request
            GestionDossierPatientPartageService.MFMI_MT700721UV01Author2 Author2 = new GestionDossierPatientPartageService.MFMI_MT700721UV01Author2();
            // The author part is built from AS rather than from the Patient entity, so it
            // describes the sender of the request and is the same for every patient.
            Author2.typeCode = GestionDossierPatientPartageService.ParticipationAuthorOriginator.AUT;

            GestionDossierPatientPartageService.COCT_MT090003UV01AssignedEntity AssignedEntity = new GestionDossierPatientPartageService.COCT_MT090003UV01AssignedEntity();
            AssignedEntity.classCode = GestionDossierPatientPartageService.RoleClassAssignedEntity.ASSIGNED;

            GestionDossierPatientPartageService.II AEId = new GestionDossierPatientPartageService.II();
            AEId.root = "1.2.250.1.71.4.2.1";
            // The author's id extension is the "nir" property of AS.Infos, sent under a fixed
            // root.
            AEId.extension = AS.Infos.GetProp<string>("nir");
            AssignedEntity.id = new GestionDossierPatientPartageService.II[] { AEId };

            // A specialty code is sent only when both AS.SpecialiteAuteur and
            // AS.SpecialiteAuteurOID are non-null. If either is null the author has no code at all
            // and the card-type switch below is skipped.
            if (AS.SpecialiteAuteur != null && AS.SpecialiteAuteurOID != null)
            {
                GestionDossierPatientPartageService.CE code = new GestionDossierPatientPartageService.CE();
                code.code = AS.SpecialiteAuteur;
                code.codeSystem = AS.SpecialiteAuteurOID;
                // Only a CPS card gets a display name. CPF and CPE keep the code and code system
                // without one, and any other type_acteur value throws ExceptionsDMP with
                // CERTIFICAT_ERREUR_TYPE, which stops the whole request before it is sent.
                switch (AS.Infos.GetProp<AS.TypeCarte>("type_acteur"))
                {
                    case AS.TypeCarte.CPS:
                        // The display name is the Val of the "authorSpeciality" nomenclature entry
                        // keyed by the specialty code, looked up with the second indexer argument
                        // set to false.
                        string specialité = Nomenclature.Tables["authorSpeciality"][AS.SpecialiteAuteur, false].Val;
                        code.displayName = specialité;
                        break;
                    case AS.TypeCarte.CPF:
                        break;
                    case AS.TypeCarte.CPE:
                        break;
                    default:
                        throw new ExceptionsDMP(CodeErreurDMP.CERTIFICAT_ERREUR_TYPE);
                }

                
                AssignedEntity.code = code;
            }

            GestionDossierPatientPartageService.COCT_MT090003UV01Person unePers = new GestionDossierPatientPartageService.COCT_MT090003UV01Person();
            unePers.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;
            unePers.classCode = GestionDossierPatientPartageService.EntityClassPerson.PSN;
            GestionDossierPatientPartageService.PN unNomAuteur = new GestionDossierPatientPartageService.PN();
            // The author name always has exactly two parts, family then given. They are taken from
            // "nom" and "prenom" of AS.Infos, with no presence check as is done for the patient.
            unNomAuteur.Items = new GestionDossierPatientPartageService.ENXP[2];
            GestionDossierPatientPartageService.enfamily unFamily4 = new GestionDossierPatientPartageService.enfamily();
            unFamily4.Text = new string[] { AS.Infos.GetProp<string>("nom") };
            unNomAuteur.Items[0] = unFamily4;
            GestionDossierPatientPartageService.engiven unGiven4 = new GestionDossierPatientPartageService.engiven();
            unGiven4.Text = new string[] { AS.Infos.GetProp<string>("prenom") };
            unNomAuteur.Items[1] = unGiven4;
            unePers.name = new GestionDossierPatientPartageService.EN[] { unNomAuteur };

            AssignedEntity.Item = unePers;

            // The represented organization takes its id extension and name from "id_structure" and
            // "nom_structure" of AS.Situation.
            GestionDossierPatientPartageService.COCT_MT150003UV03Organization rpO = new GestionDossierPatientPartageService.COCT_MT150003UV03Organization();
            rpO.classCode = GestionDossierPatientPartageService.EntityClassOrganization.ORG;
            rpO.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;
            GestionDossierPatientPartageService.II rpOId = new GestionDossierPatientPartageService.II();
            rpOId.root = "1.2.250.1.71.4.2.2";
            rpOId.extension = AS.Situation.GetProp<string>("id_structure");
            rpO.id = new GestionDossierPatientPartageService.II[] { rpOId };
            GestionDossierPatientPartageService.ON rpOName = new GestionDossierPatientPartageService.ON();
            rpOName.Text = new string[] { AS.Situation.GetProp<string>("nom_structure") };
            rpO.name = new GestionDossierPatientPartageService.ON[] { rpOName };
            GestionDossierPatientPartageService.COCT_MT150003UV03ContactParty unContact = new GestionDossierPatientPartageService.COCT_MT150003UV03ContactParty();
            unContact.classCode = GestionDossierPatientPartageService.RoleClassContact.CON;
            // The contact party is sent with contactPerson explicitly null, so the organization
            // always carries one contact entry holding only its class code.
            unContact.contactPerson = null;
            rpO.contactParty = new GestionDossierPatientPartageService.COCT_MT150003UV03ContactParty[] { unContact };

            AssignedEntity.representedOrganization = rpO;

            Author2.assignedEntity = AssignedEntity;
            // The author hangs on the registration request, not on the control act process. Once
            // it is attached, the registration subtree is complete.
            RegistrationRequest.author = Author2;
            //Fin assembleur     

            HL7V3Message.controlActProcess = ControlActProcess;

            //Fin plomberie
            return HL7V3Message;
        }
        #endregion
    }
}
