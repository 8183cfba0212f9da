namespace LibDMP.Requetes 
{
	using LibDMP.SoapService;
	using LibDMP.Tools;
	using LibDMP.Trace_Exception;
	using LibDMP.Filtres;
	using static LibDMP.DLL.Lib;

	using GestionDossierPatientPartageService;
	using System;

	/// <summary> Module métier de fermeture de dossier patient du DMP. </summary>
	public class TD14_FermerDMP 
	{
		/// <returns>Tableau d'entité LibDMP contenant le code de réponse</returns>
		public static Entite launch(Entite Patient, string CommentairePatient = null, string otherreasoncode = null)
		{
			TraceDMP.TraceFct("DMP_FermerDMP", true);
			TraceDMP.TraceFctArg(true, Patient, CommentairePatient);

			// Début du code métier
			// -------------------- 

            TraceDMP.TraceCom("Debut de fermeture de DMP");

            // Création de l'objet Vihf
            TraceDMP.TraceCom("Creation de l'object VIHF");
            // The token is built from the patient entity before anything else, so a failure here
            // stops the call before any message or connection exists.
            VIHF.VIHF Vihf = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");


            // Préparation des paramètres HL7v3
            TraceDMP.TraceCom("Création du message HL7V3");
            PRPA_IN201314UV02 MessageHL7V3 = TD14_FermerDMP.createHL7V3Message(Patient, CommentairePatient, otherreasoncode);
            TraceDMP.TraceCom("Message HL7V3 créé");

			// Création du WebService
            GDPSoapService MonConnexion = new GDPSoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Patient cree");

			// On active les filtres
			Microsoft.Web.Services3.Design.Policy MaPolitique = new Microsoft.Web.Services3.Design.Policy();
			// The tracing assertion gets the response file name first and the request file name
			// second; swapping them would mislabel the saved exchanges.
			MaPolitique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.4.xml", "REQUETE_LPS - TD 1.4.xml"));
			MonConnexion.WebServices.SetPolicy(MaPolitique);

            // Accès au WebService
            TraceDMP.TraceCom("Appel de la fonction WebService");
            // No response check happens here: whatever comes back is handed to TraitementReponse,
            // which throws if it is neither acknowledgement type.
            PRPA_IN201314UV02_ResponseType Reponse = MonConnexion.Fermeture(MessageHL7V3, Vihf);

            // Traitement du résultat de la requete
            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // The result always carries code_retour; error fields are present only for a negative
            // acknowledgement.
            Entite ReponseMessage = TD14_FermerDMP.TraitementReponse(Reponse);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin de fermeture de DMP");

			// -------------------
			// Fin du code métier

			TraceDMP.TraceFct("DMP_FermerDMP", false);
			TraceDMP.TraceFctArg(false, ReponseMessage);

			return ReponseMessage;
		}

        private static Entite TraitementReponse(PRPA_IN201314UV02_ResponseType Reponse)
        {
            Entite Message = new Entite();

            // The type is compared exactly, so a subclass of either acknowledgement would fall
            // through to the exception branch.
            if (Reponse.Item.GetType() == typeof(PRPA_IN201315UV02))
            {
                PRPA_IN201315UV02 AcquittementPositif = (PRPA_IN201315UV02)Reponse.Item;
                // Only the first acknowledgement is read; any further entries are ignored.
                Message["code_retour"] = AcquittementPositif.acknowledgement[0].typeCode;
            }
            else if (Reponse.Item.GetType() == typeof(PRPA_IN201316UV02))
            {
                PRPA_IN201316UV02 AcquittementNegatif = (PRPA_IN201316UV02)Reponse.Item;
                Message["code_retour"] = AcquittementNegatif.acknowledgement[0].typeCode;
                // The negative branch assumes at least one acknowledgement detail with a code and
                // a text; an empty array here throws an index error rather than ExceptionsDMP.
                Message["code_erreur"] = AcquittementNegatif.acknowledgement[0].acknowledgementDetail[0].code.code;
                Message["message_erreur"] = AcquittementNegatif.acknowledgement[0].acknowledgementDetail[0].text.Text[0];
            }
            else throw new ExceptionsDMP(CodeErreurDMP.ERRAPPWSP); //renvoi erreur WS

            return Message;
        }

        #region Méthodes privées
        /// <summary>
        /// Builds the closure request: the record is set to terminated, the reason is taken from
        /// otherreasoncode or defaults to a patient request, and the author is the health
        /// professional described by AS.
        /// </summary>
        private static PRPA_IN201314UV02 createHL7V3Message(Entite Patient, string CommentairePatient = null, string otherreasoncode = null)
        {
            // Requete HL7v3
            PRPA_IN201314UV02 Requete = new PRPA_IN201314UV02();
            Requete.ITSVersion = "XML_1.0";

            // Id
            II IdMessageHL7 = new II();
            IdMessageHL7.root = OID.Complet("3");
            // A fresh extension is generated per call, so two requests built in the same run get
            // different message ids.
            IdMessageHL7.extension = OID.GenererExtHL7();
            Requete.id = IdMessageHL7;

            // Date 
            TS DateMessageHL7 = new TS();
            // The timestamp is UTC with second precision in the yyyyMMddHHmmss form, e.g.
            // 20240131235959.
            DateMessageHL7.value = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            Requete.creationTime = DateMessageHL7;

            // Classe d'interaction effectuée
            // Sers pour le serveur applicatif à appliquer le bon filtre sur le message
            II InteractionProcess = new II();
            InteractionProcess.root = "2.16.840.1.113883.1.6";
            // The extension must match the message type actually built, since the server uses it
            // to pick its filter.
            InteractionProcess.extension = "PRPA_IN201314UV02";
            Requete.interactionId = InteractionProcess;

            // Mode de processing
            CS ProcessingMode = new CS();
            ProcessingMode.code = "P"; //Production
            Requete.processingCode = ProcessingMode;

            // On en fera rien en Query ou Echo, mais c'est un paramètre obligatoire
            CS ProcessingModeQuery = new CS();
            ProcessingModeQuery.code = "T";
            Requete.processingModeCode = ProcessingModeQuery;

            // A noter que si l'on souhaite faire un initiateur d'acquittement applicatif on change AL par NE
            CS AcceptAckCode = new CS();
            AcceptAckCode.code = "AL";
            Requete.acceptAckCode = AcceptAckCode;

            // Le destinataire (le serveur applicatif)
            MCCI_MT000100UV01Receiver Receiver = new MCCI_MT000100UV01Receiver();
            Receiver.typeCode = CommunicationFunctionType.RCV;

            // Le logiciel qui va recevoir le message
            MCCI_MT000100UV01Device Device = new MCCI_MT000100UV01Device();
            Device.classCode = EntityClassDevice.DEV;
            Device.determinerCode = EntityDeterminerSpecific.INSTANCE;

            // Le serveur applicatif DMP est un composant de l'ANS : donc c'est toujours le même
            II ANS_ID = new II();
            ANS_ID.root = "1.2.250.1.213.4.1.1.1";
            Device.id = new II[] { ANS_ID };

            // Et on donne le nom de notre application qui est DMP sur serveur applicatif
            SC NomApplications = new SC();
            NomApplications.Text = new string[] { "DMP" };
            Device.softwareName = NomApplications;
            Receiver.device = Device;

            // Pour le moment on ne demande pas d'acquittement applicatif, donc on ne remplit pas cette sections
            Requete.receiver = new MCCI_MT000100UV01Receiver[] { Receiver };

            // L'envoyeur de la requete (le LPS)
            MCCI_MT000100UV01Sender Sender = new MCCI_MT000100UV01Sender();
            Sender.typeCode = CommunicationFunctionType.SND;

            // Comme l'objet en dessous, on lui donne les mêmes valeurs
            MCCI_MT000100UV01Device DeviceSND = new MCCI_MT000100UV01Device();
            DeviceSND.classCode = EntityClassDevice.DEV;
            DeviceSND.determinerCode = EntityDeterminerSpecific.INSTANCE;

            // Ici c'est un OID COMPLET si le LPS est déclaré au niveau national SINON c'est un OID partiel
            II LPS_ID = new II();
            // The sender id comes from OID.Root(), so its full or partial form depends on how the
            // software is declared.
            LPS_ID.root = OID.Root();
            DeviceSND.id = new II[] { LPS_ID };

            // Nom du LPS
            SC NomLPS = new SC();
            NomLPS.Text = new string[] { Infos.GetProp<string>("lps_nom") };
            DeviceSND.softwareName = NomLPS;
            Sender.device = DeviceSND;
            Requete.sender = Sender;

            // Partie Fermeture de dossier
            PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess ControlActProcess = new PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess();
            ControlActProcess.classCode = ActClassControlAct.CACT;
            ControlActProcess.moodCode = x_ActMoodIntentEvent.EVN;

            // Fermeture de dossier
            CE FermetureDossier = new CE();
            FermetureDossier.code = "FERM";
            FermetureDossier.codeSystem = "1.2.250.1.213.1.1.4.11";
            FermetureDossier.displayName = "Fermeture de dossier";
            ControlActProcess.reasonCode = new CE[] { FermetureDossier };


            // Motif de fermeture
            MFMI_MT700721UV01Reason Reason = new MFMI_MT700721UV01Reason();
            MCAI_MT900001UV01DetectedIssueEvent DetectedIssueEvent = new MCAI_MT900001UV01DetectedIssueEvent();
            CD CodeMotifFermeture = new CD();
            if (otherreasoncode != null)
            {
                // otherreasoncode is read as at least three ';'-separated fields, with the code
                // system in the second and the code in the third; the first is ignored. "a;b;c"
                // gives codeSystem "b" and code "c", and fewer than three fields throws an index
                // error.
                string[] Champs = otherreasoncode.Split(';');
                CodeMotifFermeture.codeSystem = Champs[1];
                CodeMotifFermeture.code = Champs[2];
            }
            else
            {
                CodeMotifFermeture.code = "FERMETURE_DEMANDE_PATIENT";
                CodeMotifFermeture.codeSystem = "1.2.250.1.213.4.1.2.4";
            }

            DetectedIssueEvent.code = CodeMotifFermeture;
            Reason.detectedIssueEvent = DetectedIssueEvent;

            // The comment text is attached only when one was given; a null comment leaves the
            // issue event without text.
            if (CommentairePatient != null)
            {
                ED Texte = new ED();
                Texte.Text = new string[] { CommentairePatient };
                Reason.detectedIssueEvent.text = Texte;
            }

            ControlActProcess.reasonOf = new MFMI_MT700721UV01Reason[] { Reason };

            // Objet permettant d'identifier le DMP à fermer
            PRPA_IN201314UV02MFMI_MT700721UV01Subject1 Subject = new PRPA_IN201314UV02MFMI_MT700721UV01Subject1();
            Subject.typeCode = ActRelationshipHasSubject.SUBJ;
            Subject.contextConductionInd = false;

            // Enregistrement
            PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest RegistrationRequest = new PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest();
            RegistrationRequest.classCode = ActClassRegistration.REG;
            RegistrationRequest.moodCode = ActMoodRequest.RQO;

            // Statut pour ce dossier
            PRPA_MT201302UV02PatientstatusCode StatutDossier = new PRPA_MT201302UV02PatientstatusCode();
            // This same status object is also put on the patient below, so changing it changes
            // both places.
            StatutDossier.code = "terminated";
            RegistrationRequest.statusCode = StatutDossier;

            // Subject2
            PRPA_IN201314UV02MFMI_MT700721UV01Subject2 Subject2 = new PRPA_IN201314UV02MFMI_MT700721UV01Subject2();
            Subject2.typeCode = ParticipationTargetSubject.SBJ;

            // Patient
            PRPA_MT201302UV02Patient PatientStructure = new PRPA_MT201302UV02Patient();

            // L'identifiant patient du DMP qui doit être fermé
            PRPA_MT201302UV02Patientid Identifiant = new PRPA_MT201302UV02Patientid();
            // The insa key takes precedence: insc is used only when insa is absent, with a
            // different identifier root.
            if (Patient.Contient("insa"))
            {
                Identifiant.root = "1.2.250.1.213.1.4.1"; //matricule INS
                Identifiant.extension = Patient.GetProp<string>("insa");
            }
            else
            {
                Identifiant.root = "1.2.250.1.213.1.4.2"; //matricule local
                Identifiant.extension = Patient.GetProp<string>("insc");
            }
            
            PatientStructure.id = new PRPA_MT201302UV02Patientid[] { Identifiant };

            // Un patient bien sûr
            PatientStructure.classCode = RoleClassPatient.PAT;

            // Permet de bloquer le DMP
            PatientStructure.statusCode = StatutDossier;

            // Personne
            PRPA_MT201302UV02Person MaPersonne = new PRPA_MT201302UV02Person();
            MaPersonne.classCode = EntityClass.PSN;
            MaPersonne.determinerCode = EntityDeterminer.INSTANCE;
            // The name array holds usual name and first name, plus one slot when a birth name
            // exists: 2 or 3 items.
            uint NbPartiesNom = 2U;
            if (Patient.Contient("nom_naissance"))
                NbPartiesNom++;

            // Nom du patient
            PN MonNom = new PN();
            MonNom.Items = new ENXP[NbPartiesNom];

            // The counter is reused as the write index, so the birth name, when present, sits
            // before the usual name and the first name is always last.
            NbPartiesNom = 0;

            // Nom de naissance héritage du CDA sybase
            if (Patient.Contient("nom_naissance"))  
            {
                enfamily NomNaissance = new enfamily();
                NomNaissance.Text = new string[] { Patient.GetProp<string>("nom_naissance") };
                NomNaissance.qualifier = new EntityNamePartQualifier[1];
                NomNaissance.qualifier[0] = EntityNamePartQualifier.BR;
                MonNom.Items[NbPartiesNom++] = NomNaissance;
            }

            // Nom usuel
            enfamily UnNom = new enfamily();
            UnNom.Text = new string[] { Patient.GetProp<string>("nom_usuel") };
            UnNom.qualifier = new EntityNamePartQualifier[1];
            UnNom.qualifier[0] = EntityNamePartQualifier.SP;
            MonNom.Items[NbPartiesNom++] = UnNom;

            // Prénom
            engiven MonPrenom = new engiven();
            MonPrenom.Text = new string[] { Patient.GetProp<string>("prenom") };

            // No increment here: the first name takes the final slot, which matches the size
            // reserved above.
            MonNom.Items[NbPartiesNom] = MonPrenom;
            MaPersonne.name = new PN[] { MonNom };

            PatientStructure.Item = MaPersonne;

            // Manage par... Pour le moment, rien de précis
            COCT_MT150003UV03Organization ProviderOrganization = new COCT_MT150003UV03Organization();
            ProviderOrganization.classCode = EntityClassOrganization.ORG;
            ProviderOrganization.determinerCode = EntityDeterminerSpecific.INSTANCE;
            PatientStructure.providerOrganization = ProviderOrganization;

            Subject2.patient = PatientStructure;
            RegistrationRequest.subject1 = Subject2;

            // Médecin demandeur
            MFMI_MT700721UV01Author2 Author = new MFMI_MT700721UV01Author2();
            Author.typeCode = ParticipationAuthorOriginator.AUT;

            // Tout ce qui concerne le professionnel de santé
            COCT_MT090003UV01AssignedEntity AssignedEntity = new COCT_MT090003UV01AssignedEntity();
            AssignedEntity.classCode = RoleClassAssignedEntity.ASSIGNED;

            // Identifiant du PS
            II IDPS = new II();
            IDPS.root = "1.2.250.1.71.4.2.1";
            // The professional's identifier is read from the nir property of AS.Infos.
            IDPS.extension = AS.Infos.GetProp<string>("nir");
            AssignedEntity.id = new II[] { IDPS };

            // Spécialité
            if (AS.SpecialiteAuteur != null && AS.SpecialiteAuteurOID != null)
            {
                CE Specialite = new CE();
                Specialite.code = AS.SpecialiteAuteur;
                Specialite.codeSystem = AS.SpecialiteAuteurOID;
                AssignedEntity.code = Specialite;
            }

            // Personne
            COCT_MT090003UV01Person MaPersonnePS = new COCT_MT090003UV01Person();
            MaPersonnePS.determinerCode = EntityDeterminerSpecific.INSTANCE;
            MaPersonnePS.classCode = EntityClassPerson.PSN;

            // Nom...
            PN MonNomPS = new PN();
            // The professional's name always has exactly two parts, family name then first name.
            MonNomPS.Items = new ENXP[2];

            enfamily UnNomPS = new enfamily();
            UnNomPS.Text = new string[] { AS.Infos.GetProp<string>("nom") };
            MonNomPS.Items[0] = UnNomPS;

            // Prénom
            engiven MonPrenomPS = new engiven();
            MonPrenomPS.Text = new string[] { AS.Infos.GetProp<string>("prenom") };
            MonNomPS.Items[1] = MonPrenomPS;
            MaPersonnePS.name = new EN[] { MonNomPS };

            // Encadrement de l'ensemble, car c'est une personne employée par une structure
            COCT_MT150003UV03Organization Organisation = new COCT_MT150003UV03Organization();
            Organisation.classCode = EntityClassOrganization.ORG;
            Organisation.determinerCode = EntityDeterminerSpecific.INSTANCE;

            // Son identifiant de structure
            II MaStructure = new II();
            MaStructure.root = "1.2.250.1.71.4.2.2";
            MaStructure.extension = AS.Situation.GetProp<string>("id_structure");
            Organisation.id = new II[] { MaStructure};

            // Nom
            ON MonNomStructure = new ON();
            MonNomStructure.Text = new string[] { AS.Situation.GetProp<string>("nom_structure") };
            Organisation.name = new ON[] { MonNomStructure };

            // Inutile, mais TelecomDonnees en fait tous les champs sont optionnels, donc on trouve bien mieux d'utiliser SETL
            COCT_MT150003UV03ContactParty ContactParty = new COCT_MT150003UV03ContactParty();
            ContactParty.classCode = RoleClassContact.CON;
            // The contact party is sent with no contact person.
            ContactParty.contactPerson = null;

            Organisation.contactParty = new COCT_MT150003UV03ContactParty[] {ContactParty};

            AssignedEntity.representedOrganization = Organisation;
            AssignedEntity.Item = MaPersonnePS;

            Author.assignedEntity = AssignedEntity;

            RegistrationRequest.author = Author;

            Subject.registrationRequest = RegistrationRequest;

            ControlActProcess.subject = Subject;

            Requete.controlActProcess = ControlActProcess;

            return Requete;
        }
        #endregion
    }
}
