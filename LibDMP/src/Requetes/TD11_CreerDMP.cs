/*
 * Builds an HL7 V3 PRPA_IN201311UV02 registration request that asks the shared record service to
 * create a patient's record, optionally with a representative, sends it and turns the reply into
 * an Entite. launch creates the VIHF token from the patient and builds the message with
 * createHl7V3Message. It then opens a GDPSoapService with AS.AuthCertificate, attaches a tracing
 * policy and calls addPatient. TraitementReponse reads the reply. The message builder reads
 * properties from the patient and representative entities and from the static AS, Nomenclature and
 * LibDMP.DLL.Lib.Infos state. TraitementReponse splits accepted replies (PRPA_IN201312UV02) from
 * refused ones (PRPA_IN201313UV02) and throws ExceptionsDMP for any other payload.
 */
using System;
using LibDMP.Tools;
using LibDMP.VIHF;
using LibDMP.Trace_Exception;
using GDPWS = LibDMP.GestionDossierPatientPartageService;
using LibDMP.Filtres;
using LibDMP.SoapService;
using Microsoft.Web.Services3.Design;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using Microsoft.Xades;

namespace LibDMP.Requetes
{
	/// <summary>
	/// TD 1.1
	/// Création d'un DMP
	/// </summary>
	public class TD11_CreerDMP
	{
		/// <summary>
		/// Creation d'un DMP
		/// </summary>
		/// <param name="Patient">Entite contenant les informations du patient</param>
		/// <param name="Representant">Entite contenant les informations du representant (optionnel)</param>
		/// <returns>Entite contenant les informations sur l'INSC du patient ainsi que les autres informations</returns>
		public static Entite launch(Entite Patient, Entite Representant = null)
		{
			// Entry trace and argument trace; the matching exit traces at the end are reached only
			// when no step in between throws, so a failed call leaves no exit trace.
			TraceDMP.TraceFct("DMP_CreerDMP", true);
			TraceDMP.TraceFctArg(true, Patient, Representant);


			TraceDMP.TraceCom("Debut de creation d'un DMP");
			
			TraceDMP.TraceCom("Creation de l'object VIHF");
			// The token is built from the same patient entity as the message, before any network
			// work is done.
			VIHF.VIHF Jeton = VIHF.VIHF.CreerJeton(Patient);
			TraceDMP.TraceCom("VIHF cree");

			TraceDMP.TraceCom("Création du message HL7V3");
			GDPWS.PRPA_IN201311UV02 Hl7V3Message = createHl7V3Message(Patient, Representant);
			TraceDMP.TraceCom("Message HL7V3 créé");



			// The service is bound to the authentication certificate held by AS, so AS must
			// already hold that certificate before launch is called.
			GDPSoapService GDPSS = new GDPSoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service Patient cree");

			// The policy carrying AssertionTracerFlux must be set on the service before
			// addPatient, so that the request and response of this exchange pass through it and
			// are written under the two file names given.
			Policy policy = new Policy();
			policy.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.1.xml", "REQUETE_LPS - TD 1.1.xml"));
			GDPSS.WebServices.SetPolicy(policy);


			TraceDMP.TraceCom("Appel de la fonction WebService");
			// The single network call; the reply's Item carries either the acceptance or the
			// refusal message type, which TraitementReponse tells apart.
			GDPWS.PRPA_IN201311UV02_ResponseType Reponse = GDPSS.addPatient(Hl7V3Message, Jeton);
			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			// Any ExceptionsDMP raised while reading the reply propagates out of launch unchanged.
			Entite resultat = TraitementReponse(Reponse);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");


			TraceDMP.TraceCom("Fin de creation d'un DMP");

			TraceDMP.TraceFct("DMP_CreerDMP", false);
			TraceDMP.TraceFctArg(false, Patient, Representant);
			return resultat;
		}

		
		/// <summary>
		/// Traitement de la reponse reçue
		/// </summary>
		/// <param name="Reponse">Reponse HL7 reçue</param>
		/// <returns>Entite avec le code retour - et si réussi, information sur l'INSC</returns>
		private static Entite TraitementReponse(GDPWS.PRPA_IN201311UV02_ResponseType Reponse)
		{
			// Starts empty and receives keys by reply type: code_retour in every handled case,
			// insc/insa and name keys on acceptance, error keys on refusal.
			Entite Resultat = new Entite();

			// Exact type comparison, so a subtype of the expected class would not match; a null
			// Item makes GetType throw before the ExceptionsDMP branch is reached.
			if (Reponse.Item.GetType() == typeof(GDPWS.PRPA_IN201312UV02))
			{
				GDPWS.PRPA_IN201312UV02 ReponseTmp = (GDPWS.PRPA_IN201312UV02)Reponse.Item;

				// Reads the first acknowledgement only; the reply is expected to carry at least
				// one.
				Resultat["code_retour"] = ReponseTmp.acknowledgement[0].typeCode;

				GDPWS.PRPA_IN201312UV02MFMI_MT700701UV01Subject1 SubjectTmp = ReponseTmp.controlActProcess.subject[0];
				// The root compared here is the same one createHl7V3Message uses for insc.
				// Example: root 1.2.250.1.213.1.4.2 with extension X gives insc = X; any other
				// root puts the extension under insa.
				if (SubjectTmp.registrationEvent.subject1.patient.id[0].root.ToString() == "1.2.250.1.213.1.4.2")
					Resultat["insc"] = SubjectTmp.registrationEvent.subject1.patient.id[0].extension;
				else
					Resultat["insa"] = SubjectTmp.registrationEvent.subject1.patient.id[0].extension;

				// Only the first two identifiers are examined; if both share the same root, the
				// second overwrites the key set by the first.
				if (SubjectTmp.registrationEvent.subject1.patient.id.Length > 1)
				{
					if (SubjectTmp.registrationEvent.subject1.patient.id[1].root.ToString() == "1.2.250.1.213.1.4.2")
						Resultat["insc"] = SubjectTmp.registrationEvent.subject1.patient.id[1].extension;
					else
						Resultat["insa"] = SubjectTmp.registrationEvent.subject1.patient.id[1].extension;

				}


				// Acceptance replies carry a PRPA_MT201304UV02Person; an Item of another type
				// makes this cast throw InvalidCastException.
				GDPWS.PRPA_MT201304UV02Person SubjectPatient = (GDPWS.PRPA_MT201304UV02Person)SubjectTmp.registrationEvent.subject1.patient.Item;

				// Only the first name entry is read; parts of any other name entries are ignored.
				GDPWS.ENXP[] Items = SubjectPatient.name[0].Items;

				foreach (GDPWS.ENXP itmP in Items)
				{
					// If several given-name parts are present, the last one read wins, since each
					// one overwrites prenom.
					if (itmP.GetType() == typeof(GDPWS.engiven))
						Resultat["prenom"] = itmP.Text[0];

					if (itmP.GetType() == typeof(GDPWS.enfamily))
					{
						// Only the first qualifier of each family part is checked. SP parts are
						// stored without checking Text, while BR parts are skipped when Text is
						// null.
						if (itmP.qualifier[0] == GDPWS.EntityNamePartQualifier.SP)
							Resultat["nom_usuel"] = itmP.Text[0];

						if (itmP.qualifier[0] == GDPWS.EntityNamePartQualifier.BR && itmP.Text != null)
							Resultat["nom_naissance"] = itmP.Text[0];
					}
				}
			}
			else if (Reponse.Item.GetType() == typeof(GDPWS.PRPA_IN201313UV02))
			{
				// Refusal branch: the ack fields are always copied, and patient data only for the
				// AE code.
				GDPWS.PRPA_IN201313UV02 ReponseTmp = (GDPWS.PRPA_IN201313UV02)Reponse.Item;

				Resultat["code_retour"] = ReponseTmp.acknowledgement[0].typeCode;
				// Error code and message come from the first acknowledgementDetail; the refusal is
				// expected to carry one, with a text.
				Resultat["code_erreur"] = ReponseTmp.acknowledgement[0].acknowledgementDetail[0].code.code;
				Resultat["message_erreur"] = ReponseTmp.acknowledgement[0].acknowledgementDetail[0].text.Text[0];

				// For AE the refusal echoes the registration request, so identifiers and names are
				// read back from it. Other codes return only code_retour, code_erreur and
				// message_erreur.
				if (Resultat.GetProp<String>("code_retour") == "AE")
				{
					// In a refusal the subject is a single object, not an array as in the
					// acceptance branch, and the data sit under registrationRequest rather than
					// registrationEvent.
					GDPWS.PRPA_IN201313UV02MFMI_MT700721UV01Subject1 SubjectTmp = ReponseTmp.controlActProcess.subject;
					// Same root test as the acceptance branch: the insc root selects insc, and
					// anything else selects insa.
					if (SubjectTmp.registrationRequest.subject1.patient.id[0].root.ToString() == "1.2.250.1.213.1.4.2")
						Resultat["insc"] = SubjectTmp.registrationRequest.subject1.patient.id[0].extension;
					else
						Resultat["insa"] = SubjectTmp.registrationRequest.subject1.patient.id[0].extension;

					if (SubjectTmp.registrationRequest.subject1.patient.id.Length > 1)
					{
						if (SubjectTmp.registrationRequest.subject1.patient.id[1].root.ToString() == "1.2.250.1.213.1.4.2")
							Resultat["insc"] = SubjectTmp.registrationRequest.subject1.patient.id[1].extension;
						else
							Resultat["insa"] = SubjectTmp.registrationRequest.subject1.patient.id[1].extension;

					}


					// The echoed person has the request-side type PRPA_MT201301UV02Person, the
					// same type createHl7V3Message builds.
					GDPWS.PRPA_MT201301UV02Person SubjectPatient = (GDPWS.PRPA_MT201301UV02Person)SubjectTmp.registrationRequest.subject1.patient.Item;

					GDPWS.ENXP[] Items = SubjectPatient.name[0].Items;

					foreach (GDPWS.ENXP itmP in Items)
					{
						if (itmP.GetType() == typeof(GDPWS.engiven))
							Resultat["prenom"] = itmP.Text[0];

						if (itmP.GetType() == typeof(GDPWS.enfamily))
						{
							if (itmP.qualifier[0] == GDPWS.EntityNamePartQualifier.SP)
								Resultat["nom_usuel"] = itmP.Text[0];

							if (itmP.qualifier[0] == GDPWS.EntityNamePartQualifier.BR && itmP.Text != null)
								Resultat["nom_naissance"] = itmP.Text[0];
						}
					}
				}
			}
			else
				throw new ExceptionsDMP(CodeErreurDMP.PAS_DE_REPONSE_HL7);

			return Resultat;
		}

		/// <summary>
		/// Creation du message HL7V3
		/// </summary>
		/// <param name="Patient">Entite contenant les informations du patient</param>
		/// <param name="Representant">Entite contenant les informations du representant (optionnel)</param>
		/// <returns>Message HL7V3 de type PRPA_IN201311UV02</returns>
		private static GDPWS.PRPA_IN201311UV02 createHl7V3Message(Entite Patient, Entite Representant = null)
		{
			// The tree is built from the leaves up. Each part is created and filled, then linked
			// into its parent near the end, from subject1.patient up to controlActProcess.
			GDPWS.PRPA_IN201311UV02 Hl7V3Message = new GDPWS.PRPA_IN201311UV02();

			Hl7V3Message.ITSVersion = "XML_1.0";

			GDPWS.II II_id = new GDPWS.II();
			// The message id root comes from OID.Complet("3"), and its extension is generated
			// fresh on each call by OID.GenererExtHL7.
			II_id.root = OID.Complet("3");
			II_id.extension = OID.GenererExtHL7();
			Hl7V3Message.id = II_id;
			
			GDPWS.TS TS_creationTime = new GDPWS.TS();
			// UTC time as 14 digits with no separators (year, month, day, hour, minute, second).
			TS_creationTime.value = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
			Hl7V3Message.creationTime = TS_creationTime;
			
			GDPWS.II II_interactionId = new GDPWS.II();
			// The interaction id repeats the message type name under the HL7 interaction root.
			II_interactionId.root = "2.16.840.1.113883.1.6";
			II_interactionId.extension = "PRPA_IN201311UV02";
			Hl7V3Message.interactionId = II_interactionId;
			
			GDPWS.CS CS_processingCode = new GDPWS.CS();
			// Fixed control codes: P (production), T (current processing) and AL (always
			// acknowledge).
			CS_processingCode.code = "P";
			Hl7V3Message.processingCode = CS_processingCode;
			
			GDPWS.CS CS_processingModeCode = new GDPWS.CS();
			CS_processingModeCode.code = "T";
			Hl7V3Message.processingModeCode = CS_processingModeCode;
			
			GDPWS.CS CS_acceptAckCode = new GDPWS.CS();
			CS_acceptAckCode.code = "AL";
			Hl7V3Message.acceptAckCode = CS_acceptAckCode;
			
			// Receiver
			GDPWS.MCCI_MT000100UV01Receiver Receiver = new GDPWS.MCCI_MT000100UV01Receiver();
			Receiver.typeCode = GDPWS.CommunicationFunctionType.RCV;
			GDPWS.MCCI_MT000100UV01Device Device1 = new GDPWS.MCCI_MT000100UV01Device();
			Device1.classCode = GDPWS.EntityClassDevice.DEV;
			Device1.determinerCode = GDPWS.EntityDeterminerSpecific.INSTANCE;
			GDPWS.II II_rec = new GDPWS.II();
			II_rec.root = "1.2.250.1.213.4.1.1.1";
			Device1.id = new GDPWS.II[1] { II_rec };
			GDPWS.SC SC_rec = new GDPWS.SC();
			SC_rec.Text = new string[1] { "DMP" };
			Device1.softwareName = SC_rec;
			Receiver.device = Device1;
			Hl7V3Message.receiver = new GDPWS.MCCI_MT000100UV01Receiver[1] { Receiver };

			// Sender
			GDPWS.MCCI_MT000100UV01Sender Sender = new GDPWS.MCCI_MT000100UV01Sender();
			Sender.typeCode = GDPWS.CommunicationFunctionType.SND;
			GDPWS.MCCI_MT000100UV01Device Device2 = new GDPWS.MCCI_MT000100UV01Device();
			Device2.classCode = GDPWS.EntityClassDevice.DEV;
			Device2.determinerCode = GDPWS.EntityDeterminerSpecific.INSTANCE;
			GDPWS.II II_send = new GDPWS.II();
			// The sender id root comes from OID.Root(), and its software name from the lps_nom
			// property of the library info entity.
			II_send.root = OID.Root();
			Device2.id = new GDPWS.II[1] { II_send };
			GDPWS.SC SC_send = new GDPWS.SC();
			SC_send.Text = new string[1] { LibDMP.DLL.Lib.Infos.GetProp<String>("lps_nom") };
			Device2.softwareName = SC_send;
			Sender.device = Device2;
			Hl7V3Message.sender = Sender;

			// ControlActProcess
			GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01ControlActProcess controlActProcess = new GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01ControlActProcess();
			controlActProcess.classCode = GDPWS.ActClassControlAct.CACT;
			controlActProcess.moodCode = GDPWS.x_ActMoodIntentEvent.EVN;
			GDPWS.CE CE_reasonCode = new GDPWS.CE();
			// The reason code marks this control act as a record-creation request.
			CE_reasonCode.code = "CREA_RD";
			CE_reasonCode.codeSystem = "1.2.250.1.213.1.1.4.11";
			CE_reasonCode.displayName = "Création de dossier";
			controlActProcess.reasonCode = new GDPWS.CE[1] { CE_reasonCode };
			// Subject
			GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01Subject1 subject = new GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01Subject1();
			subject.typeCode = GDPWS.ActRelationshipHasSubject.SUBJ;
			subject.contextConductionInd = false;
			// registrationRequest
			GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01RegistrationRequest registrationRequest = new GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01RegistrationRequest();
			registrationRequest.classCode = GDPWS.ActClassRegistration.REG;
			registrationRequest.moodCode = GDPWS.ActMoodRequest.RQO;
			// This CS instance is shared: it becomes both registrationRequest.statusCode and the
			// patient's statusCode.
			GDPWS.CS CS_statusCode = new GDPWS.CS();
			CS_statusCode.code = "active";
			registrationRequest.statusCode = CS_statusCode;
			// subject1
			GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01Subject2 subject1 = new GDPWS.PRPA_IN201311UV02MFMI_MT700721UV01Subject2();
			subject1.typeCode = GDPWS.ParticipationTargetSubject.SBJ;
			// Patient
			GDPWS.PRPA_MT201301UV02Patient Patient_ = new GDPWS.PRPA_MT201301UV02Patient();
			GDPWS.II Patient_Ii = new GDPWS.II();
			// insa is preferred when present; otherwise insc is read with no Contient check. These
			// two roots are the ones TraitementReponse compares replies against.
			if (Patient.Contient("insa"))
			{ 
				Patient_Ii.root = "1.2.250.1.213.1.4.1";
				Patient_Ii.extension = Patient.GetProp<String>("insa");
			}
			else
			{
				Patient_Ii.root = "1.2.250.1.213.1.4.2";
				Patient_Ii.extension = Patient.GetProp<String>("insc");
			}
			Patient_.id = new GDPWS.II[1] { Patient_Ii };
			Patient_.classCode = GDPWS.RoleClassPatient.PAT;
			Patient_.statusCode = CS_statusCode;
				// Person
			GDPWS.PRPA_MT201301UV02Person Patient_Person = new GDPWS.PRPA_MT201301UV02Person();
			Patient_Person.classCode = GDPWS.EntityClass.PSN;
			Patient_Person.determinerCode = GDPWS.EntityDeterminer.INSTANCE;
				// Nom
			UInt32 loop = 2;
			if (Patient.Contient("civilite")) loop++;
			if (Patient.Contient("nom_naissance")) loop++;
			GDPWS.PN PN_name = new GDPWS.PN();
			PN_name.Items = new GDPWS.ENXP[loop];
			// The counter is reused as the write index; parts go in the order prefix, birth name,
			// usual name, given name.
			loop = 0;
			if (Patient.Contient("civilite"))
			{
				GDPWS.enprefix enprefix_civilite = new GDPWS.enprefix();
				enprefix_civilite.Text = new String[1] { Patient.GetProp<String>("civilite") };
				PN_name.Items[loop++] = enprefix_civilite;
			}
			if (Patient.Contient("nom_naissance"))
			{
				GDPWS.enfamily enfamily_NomN = new GDPWS.enfamily();
				enfamily_NomN.Text = new String[1] { Patient.GetProp<String>("nom_naissance") };
				enfamily_NomN.qualifier = new GDPWS.EntityNamePartQualifier[1] { GDPWS.EntityNamePartQualifier.BR };
				PN_name.Items[loop++] = enfamily_NomN;
			}
			GDPWS.enfamily enfamily_NomU = new GDPWS.enfamily();
			enfamily_NomU.Text = new String[1] { Patient.GetProp<String>("nom_usuel") };
			enfamily_NomU.qualifier = new GDPWS.EntityNamePartQualifier[1] { GDPWS.EntityNamePartQualifier.SP };
			PN_name.Items[loop++] = enfamily_NomU;
			GDPWS.engiven engiven_prenom = new GDPWS.engiven();
			engiven_prenom.Text = new String[1] { Patient.GetProp<String>("prenom") };
			// No increment here, because this is the last slot: the index now equals the slot
			// count minus one.
			PN_name.Items[loop] = engiven_prenom;
			Patient_Person.name = new GDPWS.PN[1] { PN_name };
				// Sexe
			GDPWS.CE CE_gender = new GDPWS.CE();
			// Sex code and birth date are copied as given, with no format conversion, so the
			// entity must already hold HL7-ready values.
			CE_gender.code = Patient.GetProp<String>("sexe");
			Patient_Person.administrativeGenderCode = CE_gender;
				// DateNaissance
			GDPWS.TS TS_birthT = new GDPWS.TS();
			TS_birthT.value = Patient.GetProp<String>("date_naissance");
			Patient_Person.birthTime = TS_birthT;
				// LieuNaissance
			if (Patient.Contient("pays_naissance"))
			{
				Patient_Person.birthPlace = new GDPWS.PRPA_MT201301UV02BirthPlace();
				Patient_Person.birthPlace.addr = new GDPWS.AD();
				Patient_Person.birthPlace.addr.Items = new GDPWS.ADXP[1];
				GDPWS.adxpcountry adxpcountry = new GDPWS.adxpcountry();
				adxpcountry.Text = new String[1] { Patient.GetProp<String>("pays_naissance") };
				Patient_Person.birthPlace.addr.Items[0] = adxpcountry;
			}
				// Contact
			loop = 0;
			if (Patient.Contient("tel_portable")) loop++;
			if (Patient.Contient("tel_fixe")) loop++;
			if (Patient.Contient("email")) loop++;
			Patient_Person.telecom = new GDPWS.TEL[loop];
			loop = 0;
			if (Patient.Contient("tel_portable"))
			{
				GDPWS.TEL TEL_mobile = new GDPWS.TEL();
				TEL_mobile.use = new GDPWS.TelecommunicationAddressUse[1] { GDPWS.TelecommunicationAddressUse.MC };
				// Phone values get the tel: prefix and email values get mailto:; mobile uses MC,
				// fixed line uses HP, and email has no use code.
				TEL_mobile.value = "tel:" + Patient.GetProp<String>("tel_portable");
				Patient_Person.telecom[loop++] = TEL_mobile;
			}
			if (Patient.Contient("tel_fixe"))
			{
				GDPWS.TEL TEL_fixe = new GDPWS.TEL();
				TEL_fixe.use = new GDPWS.TelecommunicationAddressUse[1] { GDPWS.TelecommunicationAddressUse.HP };
				TEL_fixe.value = "tel:" + Patient.GetProp<String>("tel_fixe");
				Patient_Person.telecom[loop++] = TEL_fixe;
			}
			if (Patient.Contient("email"))
			{
				GDPWS.TEL TEL_email = new GDPWS.TEL();
				TEL_email.value = "mailto:" + Patient.GetProp<String>("email");
				// Email is always the last possible entry, so it needs no increment. Example:
				// tel_fixe and email only give a 2-slot array, with HP at 0 and email at 1.
				Patient_Person.telecom[loop] = TEL_email;
			}
				// Adresse
			loop = 0;
			if (Patient.Contient("adr1")) loop++;
			if (Patient.Contient("adr2")) loop++;
			if (Patient.Contient("cp")) loop++;
			if (Patient.Contient("commune")) loop++;
			if (Patient.Contient("pays")) loop++;
			GDPWS.AD AD_adr = new GDPWS.AD();
			AD_adr.Items = new GDPWS.ADXP[loop];
			loop = 0;
			if (Patient.Contient("adr1"))
			{
				GDPWS.adxpstreetAddressLine adxpstreetAddressLine = new GDPWS.adxpstreetAddressLine();
				adxpstreetAddressLine.Text = new String[1] { Patient.GetProp<String>("adr1") };
				AD_adr.Items[loop++] = adxpstreetAddressLine;
			}
			if (Patient.Contient("adr2"))
			{
				GDPWS.adxpadditionalLocator adxpadditionalLocator = new GDPWS.adxpadditionalLocator();
				adxpadditionalLocator.Text = new String[1] { Patient.GetProp<String>("adr2") };
				AD_adr.Items[loop++] = adxpadditionalLocator;
			}
			if (Patient.Contient("cp"))
			{
				GDPWS.adxppostalCode adxppostalCode = new GDPWS.adxppostalCode();
				adxppostalCode.Text = new String[1] { Patient.GetProp<String>("cp") };
				AD_adr.Items[loop++] = adxppostalCode;
			}
			if (Patient.Contient("commune"))
			{
				GDPWS.adxpcity adxpcity = new GDPWS.adxpcity();
				adxpcity.Text = new String[1] { Patient.GetProp<String>("commune") };
				AD_adr.Items[loop++] = adxpcity;
			}
			if (Patient.Contient("pays"))
			{
				GDPWS.adxpcountry adxpcountry = new GDPWS.adxpcountry();
				adxpcountry.Text = new String[1] { Patient.GetProp<String>("pays") };
				AD_adr.Items[loop++] = adxpcountry;
			}
			// After the writes the counter equals the number of parts filled, so the address is
			// attached only when at least one part exists.
			if (loop != 0)
				Patient_Person.addr = new GDPWS.AD[1] { AD_adr };
				// Representant
			if (Representant != null)
			{
				GDPWS.PRPA_MT201301UV02PersonalRelationship personalRelationship = new GDPWS.PRPA_MT201301UV02PersonalRelationship();
					// Code
				GDPWS.CE CE_code = new GDPWS.CE();
				// A qualite of RESPRSN selects one code system, and any other value selects the
				// other. The qualite value itself becomes the code in both cases.
				if (Representant.GetProp<String>("qualite") == "RESPRSN")
					CE_code.codeSystem = "2.16.840.1.113883.1.11.19830";
				else
					CE_code.codeSystem = "2.16.840.1.113883.1.11.19579";
				CE_code.code = Representant.GetProp<String>("qualite");
				personalRelationship.code = CE_code;
					// Adresse
				loop = 0;
				if (Representant.Contient("adr1")) loop++;
				if (Representant.Contient("adr2")) loop++;
				if (Representant.Contient("cp")) loop++;
				if (Representant.Contient("commune")) loop++;
				GDPWS.AD AD_r_adr = new GDPWS.AD();
				AD_r_adr.Items = new GDPWS.ADXP[loop];
				loop = 0;
				if (Representant.Contient("adr1"))
				{
					GDPWS.adxpstreetAddressLine adxpstreetAddressLine = new GDPWS.adxpstreetAddressLine();
					adxpstreetAddressLine.Text = new String[1] { Representant.GetProp<String>("adr1") };
					AD_r_adr.Items[loop++] = adxpstreetAddressLine;
				}
				if (Representant.Contient("adr2"))
				{
					GDPWS.adxpadditionalLocator adxpadditionalLocator = new GDPWS.adxpadditionalLocator();
					adxpadditionalLocator.Text = new String[1] { Representant.GetProp<String>("adr2") };
					AD_r_adr.Items[loop++] = adxpadditionalLocator;
				}
				if (Representant.Contient("cp"))
				{
					GDPWS.adxppostalCode adxppostalCode = new GDPWS.adxppostalCode();
					adxppostalCode.Text = new String[1] { Representant.GetProp<String>("cp") };
					AD_r_adr.Items[loop++] = adxppostalCode;
				}
				if (Representant.Contient("commune"))
				{
					GDPWS.adxpcity adxpcity = new GDPWS.adxpcity();
					adxpcity.Text = new String[1] { Representant.GetProp<String>("commune") };
					AD_r_adr.Items[loop++] = adxpcity;
				}
				if (loop != 0)
					personalRelationship.addr = new GDPWS.AD[1] { AD_r_adr };
				
				// Contact
				loop = 0;
				if (Representant.Contient("tel_portable")) loop++;
				if (Representant.Contient("tel_fixe")) loop++;
				if (Representant.Contient("email")) loop++;
				personalRelationship.telecom = new GDPWS.TEL[loop];
				loop = 0;
				if (Representant.Contient("tel_portable"))
				{
					GDPWS.TEL TEL_mobile = new GDPWS.TEL();
					TEL_mobile.use = new GDPWS.TelecommunicationAddressUse[1] { GDPWS.TelecommunicationAddressUse.MC };
					TEL_mobile.value = "tel:" + Representant.GetProp<String>("tel_portable");
					personalRelationship.telecom[loop++] = TEL_mobile;
				}
				if (Representant.Contient("tel_fixe"))
				{
					GDPWS.TEL TEL_fixe = new GDPWS.TEL();
					TEL_fixe.use = new GDPWS.TelecommunicationAddressUse[1] { GDPWS.TelecommunicationAddressUse.HP };
					TEL_fixe.value = "tel:" + Representant.GetProp<String>("tel_fixe");
					personalRelationship.telecom[loop++] = TEL_fixe;
				}
				if (Representant.Contient("email"))
				{
					GDPWS.TEL TEL_email = new GDPWS.TEL();
					TEL_email.value = "mailto:" + Representant.GetProp<String>("email");
					personalRelationship.telecom[loop] = TEL_email;
				}

					// Nom
				GDPWS.PN R_name = new GDPWS.PN();
				if (Representant.Contient("civilite"))
					R_name.Items = new GDPWS.ENXP[3];
				else
					R_name.Items = new GDPWS.ENXP[2];
				loop = 0;

				if (Representant.Contient("civilite"))
				{
					GDPWS.enprefix enprefix_civilite = new GDPWS.enprefix();
					enprefix_civilite.Text = new String[1] { Representant.GetProp<String>("civilite") };
					R_name.Items[loop++] = enprefix_civilite;
				}
				GDPWS.enfamily enfamily_Nom = new GDPWS.enfamily();
				enfamily_Nom.Text = new String[1] { Representant.GetProp<String>("nom") };
				R_name.Items[loop++] = enfamily_Nom;
				GDPWS.engiven engiven_prenomR = new GDPWS.engiven();
				engiven_prenomR.Text = new String[1] { Representant.GetProp<String>("prenom") };
				R_name.Items[loop] = engiven_prenomR;

					// Personne
				GDPWS.COCT_MT030007UVPerson R_Person = new GDPWS.COCT_MT030007UVPerson() { name = new GDPWS.PN[1] { R_name } };

				personalRelationship.Item = R_Person;
				Patient_Person.personalRelationship = new GDPWS.PRPA_MT201301UV02PersonalRelationship[1] { personalRelationship };
			}
				// ContactParty
			GDPWS.PRPA_MT201301UV02ContactParty ContactParty = new GDPWS.PRPA_MT201301UV02ContactParty();
			ContactParty.classCode = GDPWS.RoleClassContact.CON;
			GDPWS.CE CE_contact = new GDPWS.CE();
			CE_contact.code = "CARTE_SESAM_VITALE";
			CE_contact.codeSystem = "1.2.250.1.213.4.1.2.5";
			ContactParty.code = CE_contact;

				// Person
			GDPWS.COCT_MT030207UV07Person Contact_Person = new GDPWS.COCT_MT030207UV07Person();
				// Nom
			GDPWS.PN PN_cv_name = new GDPWS.PN();
			// Two fixed slots (usual name, given name) plus one for cv_nom_naissance. The order
			// here is usual name, birth name, given name, which differs from the patient name
			// above.
			loop = 2;
			if (Patient.Contient("cv_nom_naissance")) loop++;
			PN_cv_name.Items = new GDPWS.ENXP[loop];
			loop = 0;
			GDPWS.enfamily enfamily_cv_NomU = new GDPWS.enfamily();
			enfamily_cv_NomU.Text = new String[1] { Patient.GetProp<String>("cv_nom_usuel") };
			enfamily_cv_NomU.qualifier = new GDPWS.EntityNamePartQualifier[1] { GDPWS.EntityNamePartQualifier.SP };
			PN_cv_name.Items[loop++] = enfamily_cv_NomU;
			if (Patient.Contient("cv_nom_naissance"))
			{
				GDPWS.enfamily enfamily_cv_NomN = new GDPWS.enfamily();
				enfamily_cv_NomN.Text = new String[1] { Patient.GetProp<String>("cv_nom_naissance") };
				enfamily_cv_NomN.qualifier = new GDPWS.EntityNamePartQualifier[1] { GDPWS.EntityNamePartQualifier.BR };
				PN_cv_name.Items[loop++] = enfamily_cv_NomN;
			}
			GDPWS.engiven engiven_cv_prenom = new GDPWS.engiven();
			engiven_cv_prenom.Text = new String[1] { Patient.GetProp<String>("cv_prenom") };
			// The given name fills the last slot; the index equals the slot count minus one.
			PN_cv_name.Items[loop] = engiven_cv_prenom;
			Contact_Person.name = new GDPWS.PN[1] { PN_cv_name };
				// Naissance
			GDPWS.TS TS_cv_birthT = new GDPWS.TS();
			TS_cv_birthT.value = Patient.GetProp<String>("cv_date_naissance");
			Contact_Person.birthTime = TS_cv_birthT;

			ContactParty.Item = Contact_Person;
			Patient_Person.contactParty = new GDPWS.PRPA_MT201301UV02ContactParty[1] { ContactParty };

			Patient_.Item = Patient_Person;

			// The provider organization carries only its class and determiner codes, with no id or
			// name.
			GDPWS.COCT_MT150003UV03Organization providerOrganization = new GDPWS.COCT_MT150003UV03Organization();
			providerOrganization.classCode = GDPWS.EntityClassOrganization.ORG;
			providerOrganization.determinerCode = GDPWS.EntityDeterminerSpecific.INSTANCE;
			Patient_.providerOrganization = providerOrganization;

				// SubjectOf
			GDPWS.PRPA_MT201301UV02Subject4 subjectOf_Consentement = new GDPWS.PRPA_MT201301UV02Subject4();
			subjectOf_Consentement.typeCode = GDPWS.ParticipationTargetSubject.SBJ;
			GDPWS.PRPA_MT201301UV02AdministrativeObservation adminObservationConsentement = new GDPWS.PRPA_MT201301UV02AdministrativeObservation();
			adminObservationConsentement.classCode = GDPWS.ActClassObservation.OBS;
			adminObservationConsentement.moodCode = GDPWS.ActMood.EVN;
			GDPWS.CD CD_code_c = new GDPWS.CD();
			CD_code_c.code = "CONSENTEMENT_OUVERTURE_DMP";
			CD_code_c.codeSystem = "1.2.250.1.213.4.1.2.3";
			adminObservationConsentement.code = CD_code_c;
			GDPWS.SXCM_TS SXCM_TS_effectiveTime_c = new GDPWS.SXCM_TS();
			// The consent date is copied as given, with no conversion.
			SXCM_TS_effectiveTime_c.value = Patient.GetProp<String>("date_consentement");
			adminObservationConsentement.effectiveTime = new GDPWS.SXCM_TS[1] { SXCM_TS_effectiveTime_c };
			GDPWS.BL BL_value_c = new GDPWS.BL();
			BL_value_c.value = true;
			// The consent value is fixed to true. Setting valueSpecified makes XmlSerializer write
			// the value attribute; without it the boolean would be left out.
			BL_value_c.valueSpecified = true;
			adminObservationConsentement.value = BL_value_c;
			subjectOf_Consentement.administrativeObservation = adminObservationConsentement;
			Patient_.subjectOf = new GDPWS.PRPA_MT201301UV02Subject4[3];
			Patient_.subjectOf[0] = subjectOf_Consentement;
				// subjectOf1
			GDPWS.PRPA_MT201301UV02Subject4 subjectOf_BG = new GDPWS.PRPA_MT201301UV02Subject4();
			subjectOf_BG.typeCode = GDPWS.ParticipationTargetSubject.SBJ;
			GDPWS.PRPA_MT201301UV02AdministrativeObservation adminObservationBG = new GDPWS.PRPA_MT201301UV02AdministrativeObservation();
			adminObservationBG.classCode = GDPWS.ActClassObservation.OBS;
			adminObservationBG.moodCode = GDPWS.ActMood.EVN;
			GDPWS.CD CD_code_bg = new GDPWS.CD();
			CD_code_bg.code = "OPPOSITION_BRIS_DE_GLACE";
			CD_code_bg.codeSystem = "1.2.250.1.213.4.1.2.3";
			CD_code_bg.displayName = "opposition au mode bris de glace";
			adminObservationBG.code = CD_code_bg;
			GDPWS.BL BL_value_bg = new GDPWS.BL();
			// Read as Boolean from the patient entity; valueSpecified is set so that a false value
			// is still serialized.
			BL_value_bg.value = Patient.GetProp<Boolean>("opposition_bris_de_glace");
			BL_value_bg.valueSpecified = true;
			adminObservationBG.value = BL_value_bg;
			subjectOf_BG.administrativeObservation = adminObservationBG;
			Patient_.subjectOf[1] = subjectOf_BG;
				// subjectOf2
			GDPWS.PRPA_MT201301UV02Subject4 subjectOf_U = new GDPWS.PRPA_MT201301UV02Subject4();
			subjectOf_U.typeCode = GDPWS.ParticipationTargetSubject.SBJ;
			GDPWS.PRPA_MT201301UV02AdministrativeObservation adminObservationU = new GDPWS.PRPA_MT201301UV02AdministrativeObservation();
			adminObservationU.classCode = GDPWS.ActClassObservation.OBS;
			adminObservationU.moodCode = GDPWS.ActMood.EVN;
			GDPWS.CD CD_code_u = new GDPWS.CD();
			CD_code_u.code = "OPPOSITION_ACCES_URGENCE";
			CD_code_u.codeSystem = "1.2.250.1.213.4.1.2.3";
			CD_code_u.displayName = "opposition à l'accès au mode Urgence";
			adminObservationU.code = CD_code_u;
			GDPWS.BL BL_value_u = new GDPWS.BL();
			// Same pattern as above for emergency-access opposition.
			BL_value_u.value = Patient.GetProp<Boolean>("opposition_acces_urgence");
			BL_value_u.valueSpecified = true;
			adminObservationU.value = BL_value_u;
			subjectOf_U.administrativeObservation = adminObservationU;
			Patient_.subjectOf[2] = subjectOf_U;

			// Links the finished patient into subject1 and then into registrationRequest.
			subject1.patient = Patient_;
			registrationRequest.subject1 = subject1;

			// Author
			GDPWS.MFMI_MT700721UV01Author2 author = new GDPWS.MFMI_MT700721UV01Author2();
			author.typeCode = GDPWS.ParticipationAuthorOriginator.AUT;

			GDPWS.COCT_MT090003UV01AssignedEntity assignedEntity = new GDPWS.COCT_MT090003UV01AssignedEntity();
			assignedEntity.classCode = GDPWS.RoleClassAssignedEntity.ASSIGNED;
			GDPWS.II id = new GDPWS.II();
			id.root = "1.2.250.1.71.4.2.1";
			// The author id extension is the nir property of AS.Infos, under a fixed root.
			id.extension = AS.Infos.GetProp<String>("nir");
			assignedEntity.id = new GDPWS.II[1] { id };

			// A specialty is added only when both the specialty code and its OID are set. When
			// either is null, no card-type check takes place and no exception can come from this
			// block.
			if (AS.SpecialiteAuteur != null && AS.SpecialiteAuteurOID != null)
			{
				GDPWS.CE CE_code = new GDPWS.CE();
				CE_code.code = AS.SpecialiteAuteur;
				CE_code.codeSystem = AS.SpecialiteAuteurOID;

				// Card type picks the display name: CPS gets the name looked up in the
				// authorSpeciality nomenclature table, CPF and CPE send the code without a name,
				// and any other type throws PS_SANS_SPECIALITE.
				AS.TypeCarte TypeCarte = AS.Infos.GetProp<AS.TypeCarte>("type_acteur");
				switch (TypeCarte)
				{
					case AS.TypeCarte.CPS:
						String authorSpeciality = Nomenclature.Tables["authorSpeciality"][AS.SpecialiteAuteur, false].Val;
						CE_code.displayName = authorSpeciality;
						break;
					case AS.TypeCarte.CPF:
						break;
					case AS.TypeCarte.CPE:
						break;
					default:
						throw new ExceptionsDMP(CodeErreurDMP.PS_SANS_SPECIALITE);
				}
				assignedEntity.code = CE_code;
			}

			GDPWS.COCT_MT090003UV01Person AE_person = new GDPWS.COCT_MT090003UV01Person();
			AE_person.determinerCode = GDPWS.EntityDeterminerSpecific.INSTANCE;
			AE_person.classCode = GDPWS.EntityClassPerson.PSN;
				// Nom
			GDPWS.PN AE_name = new GDPWS.PN();
			// The author name always has exactly two slots, family then given, with no qualifiers.
			AE_name.Items = new GDPWS.ENXP[2];
			GDPWS.enfamily AE_enfamily = new GDPWS.enfamily();
			AE_enfamily.Text = new String[1] { AS.Infos.GetProp<String>("nom") };
			AE_name.Items[0] = AE_enfamily;
			GDPWS.engiven AE_engiven = new GDPWS.engiven();
			AE_engiven.Text = new String[1] { AS.Infos.GetProp<String>("prenom") };
			AE_name.Items[1] = AE_engiven;
			AE_person.name = new GDPWS.EN[1] { AE_name };

			GDPWS.COCT_MT150003UV03Organization representedOrganization = new GDPWS.COCT_MT150003UV03Organization();
			representedOrganization.classCode = GDPWS.EntityClassOrganization.ORG;
			representedOrganization.determinerCode = GDPWS.EntityDeterminerSpecific.INSTANCE;
			GDPWS.II AE_id = new GDPWS.II();
			AE_id.root = "1.2.250.1.71.4.2.2";
			// Structure id and name come from AS.Situation, under a fixed root.
			AE_id.extension = AS.Situation.GetProp<String>("id_structure");
			representedOrganization.id = new GDPWS.II[1] { AE_id };
			GDPWS.ON AE_name_org = new GDPWS.ON();
			AE_name_org.Text = new String[1] { AS.Situation.GetProp<String>("nom_structure") };
			representedOrganization.name = new GDPWS.ON[1] { AE_name_org };
			GDPWS.COCT_MT150003UV03ContactParty AE_contactFonction = new GDPWS.COCT_MT150003UV03ContactParty();
			AE_contactFonction.classCode = GDPWS.RoleClassContact.CON;
			// A contact party entry with a null contactPerson is still added to the organization.
			AE_contactFonction.contactPerson = null;
			representedOrganization.contactParty = new GDPWS.COCT_MT150003UV03ContactParty[1] { AE_contactFonction };


			// Final wiring from the bottom up: person and organization into assignedEntity, then
			// author, registrationRequest, subject and controlActProcess, and finally into the
			// message.
			assignedEntity.representedOrganization = representedOrganization;
			assignedEntity.Item = AE_person;

			author.assignedEntity = assignedEntity;
			registrationRequest.author = author;

			subject.registrationRequest = registrationRequest;
			controlActProcess.subject = subject;

			Hl7V3Message.controlActProcess = controlActProcess;
			
			
			return Hl7V3Message;
		}
	}
}
