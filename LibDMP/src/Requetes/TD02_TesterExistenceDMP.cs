using System;
using LibDMP.SoapService;
using LibDMP.VIHF;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using LibDMP.Filtres;
using LibDMP.DLL;

namespace LibDMP.Requetes
{
	/// <summary>
	/// Teste l'existence du DMP d'un patient
	/// </summary>
	public class TD02_TesterExistenceDMP
	{
		/// <summary>
		/// Appelle la methode de test d'existence
		/// </summary>
		/// <param name="Patient">Informations du patient à test</param>
		/// <returns>Information relative au DMP du patient</returns>
		public static Entite launch(Entite Patient)
		{
			TraceDMP.TraceFct("DMP_TesterExistenceDMP", true);
			TraceDMP.TraceFctArg(true, Patient);

			TraceDMP.TraceCom("Debut du test d'existence d'un DMP");

			TraceDMP.TraceCom("Creation de l'object VIHF");
			VIHF.VIHF _vihf = VIHF.VIHF.CreerJeton(Patient);
			TraceDMP.TraceCom("VIHF cree");

			TraceDMP.TraceCom("Création du message HL7V3");
			GestionDossierPatientPartageService.PRPA_IN201307UV02 _request = createHl7V3Message(Patient);
			TraceDMP.TraceCom("Message HL7V3 créé");


			// The SOAP service is built with the authentication certificate, and the trace policy
			// is attached before the call so the exchange is logged.
			GDPSoapService _gdpService = new GDPSoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service Patient cree");

			//Création d'une assertion pour tracer les flux.
			Microsoft.Web.Services3.Design.Policy _politiquePatient = new Microsoft.Web.Services3.Design.Policy(new Microsoft.Web.Services3.Design.PolicyAssertion[0]);
			// The file names given here are where the traced response and request of this exchange
			// are written.
			_politiquePatient.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 0.2.xml", "REQUETE_LPS - TD 0.2.xml"));
			_gdpService.WebServices.SetPolicy(_politiquePatient);

			TraceDMP.TraceCom("Appel de la fonction WebService");
			GestionDossierPatientPartageService.PRPA_IN201308UV02 _reponse = _gdpService.TestExistence(_request, _vihf);
			
			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			Entite _infoDMP = TraitementReponse(_reponse);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

			TraceDMP.TraceCom("Fin du test d'existence d'un DMP");
			TraceDMP.TraceFct("DMP_TesterExistenceDMP", false);
			TraceDMP.TraceFctArg(false, _infoDMP);
			return _infoDMP;
		}

		/// <summary>
		/// Analyse la réponse retourné par la fonction de test d'existence
		/// </summary>
		/// <param name="Reponse">Reponse retourné par la fonction de test</param>
		/// <returns>Information relative au DMP du patient</returns>
		private static Entite TraitementReponse(GestionDossierPatientPartageService.PRPA_IN201308UV02 Reponse)
		{
			// Keys are filled only for the fields the response carries, so a caller must check
			// "code_retour" and "response_code" before reading the patient keys.
			Entite _infoDMP = new Entite();

			//Analyse du status donné par la fonction
			_infoDMP["code_retour"] = Reponse.acknowledgement[0].typeCode;
			// Only an "AA" acknowledgement is read further; any other type code goes to the error
			// branch, which reads the first acknowledgement detail.
			if (_infoDMP.GetProp<string>("code_retour") == "AA")
			{ // OK
				//Récupération du code réponse et correspondance nationale
				_infoDMP["response_code"] = Reponse.controlActProcess.queryAck.queryResponseCode.code;
				// Si un DMP est attribué à l'usager , on continue la fonction
				if (Reponse.controlActProcess.queryAck.queryResponseCode.code.ToString() == "OK")
				{
					//Récupération du sujet de la réponse
					GestionDossierPatientPartageService.PRPA_IN201308UV02MFMI_MT700711UV01Subject1 _subject1 = Reponse.controlActProcess.subject[0];

					// The first identifier is stored as "insc" only when its root is the INS-C
					// root; any other root, the INS-A one included, is stored as "insa".
					switch (_subject1.registrationEvent.subject1.patient.id[0].root.ToString())
					{
						case "1.2.250.1.213.1.4.2":
							_infoDMP["insc"] = _subject1.registrationEvent.subject1.patient.id[0].extension;
							break;
						default:
							_infoDMP["insa"] = _subject1.registrationEvent.subject1.patient.id[0].extension;
							break;
					}
					// Vérification que l'XML contient bien 2 identifiants notionnels
					if(_subject1.registrationEvent.subject1.patient.id.Length > 1){
						switch (_subject1.registrationEvent.subject1.patient.id[1].root.ToString())
						{
							case "1.2.250.1.213.1.4.2":
								_infoDMP["insc"] = _subject1.registrationEvent.subject1.patient.id[1].extension;
								break;
							default:
								_infoDMP["insa"] = _subject1.registrationEvent.subject1.patient.id[1].extension;
								break;
						}
					}


					//Récupération du patient de la réponse
					GestionDossierPatientPartageService.PRPA_MT201303UV02Person _patient =
						(GestionDossierPatientPartageService.PRPA_MT201303UV02Person)_subject1.registrationEvent.subject1.patient.Item;

					//Récupération du prénom et des noms du patient de la réponse
					foreach (GestionDossierPatientPartageService.ENXP _partieNom in _patient.name[0].Items)
					{

						// Types are compared exactly, so a subclass of these name-part types is
						// not matched. When several given names come back, the last one wins.
						if (_partieNom.GetType() == typeof(GestionDossierPatientPartageService.engiven))
						{
							_infoDMP["prenom"] = _partieNom.Text[0];
						}
						if (_partieNom.GetType() == typeof(GestionDossierPatientPartageService.enfamily) && _partieNom.qualifier != null)
						{
							// Only the first qualifier of a family name is looked at; a family
							// name with no qualifier or no text is skipped.
							if (_partieNom.qualifier[0] == GestionDossierPatientPartageService.EntityNamePartQualifier.SP && _partieNom.Text != null) { _infoDMP["nom_usuel"] = _partieNom.Text[0]; }
							if (_partieNom.qualifier[0] == GestionDossierPatientPartageService.EntityNamePartQualifier.BR && _partieNom.Text != null) { _infoDMP["nom_naissance"] = _partieNom.Text[0]; }
						}
					}

					//Récupération des autres informations du patients
					_infoDMP["sexe"] = _patient.administrativeGenderCode.code;
					_infoDMP["date_naissance"] = _patient.birthTime.value;

					//Récupération de l'état du patient
					_infoDMP["status_code"] = _subject1.registrationEvent.subject1.patient.statusCode.code;

					// The closing date and reason are filled only for a record whose status is
					// "terminated"; an open record has neither key.
					if (_subject1.registrationEvent.subject1.patient.statusCode.code.ToString() == "terminated")
					{
						_infoDMP["date_fermeture"] = _subject1.registrationEvent.effectiveTime.value;
						// A missing reason anywhere along the chain gives an empty reason instead
						// of an error, so a closed record still returns its date.
						try
						{
							_infoDMP["motif_fermeture"] = Reponse.controlActProcess.reasonOf[0].detectedIssueEvent.text.Text[0];
						}
						catch
						{
							_infoDMP["motif_fermeture"] = "";
						}
					}


					//Récupération des informations de sécurité
					if (Reponse.attentionLine != null)
					{
						// Only the AUTORISATION and STATUT_MT attention lines are kept; other
						// keywords are ignored. Each value is cast to the type that matches its
						// keyword.
						foreach (GestionDossierPatientPartageService.MCCI_MT000300UV01AttentionLine attLine in Reponse.attentionLine)
						{
							switch (attLine.keyWordText.code)
							{
								case "AUTORISATION":
									GestionDossierPatientPartageService.CV _autorisation = (GestionDossierPatientPartageService.CV)attLine.value;
									_infoDMP["autorisation"] = _autorisation.code;
									break;
								case "STATUT_MT":
									GestionDossierPatientPartageService.BL _estMT = (GestionDossierPatientPartageService.BL)attLine.value;
									_infoDMP["statut_medecin_traitant"] = _estMT.value;
									break;
								default:
									break;
							}
						}
					}
				}

			}
			// Et dans le cas contraire retourné le code erreur et un message d'erreur
			else
			{
				_infoDMP["code_retour"] = Reponse.acknowledgement[0].typeCode;
				_infoDMP["code_erreur"] = Reponse.acknowledgement[0].acknowledgementDetail[0].code.code;
				_infoDMP["message_erreur"] = Reponse.acknowledgement[0].acknowledgementDetail[0].text.Text[0];
			}
			return _infoDMP;
		}

		/// <summary>
		/// Création du message de la requete
		/// </summary>
		/// <param name="Patient">Information sur le patient</param>
		/// <returns>Message de la requete</returns>
		private static GestionDossierPatientPartageService.PRPA_IN201307UV02 createHl7V3Message(Entite Patient)
		{
			//Creation de l'object Request
			GestionDossierPatientPartageService.PRPA_IN201307UV02 _request = new GestionDossierPatientPartageService.PRPA_IN201307UV02();
			_request.ITSVersion = "XML_1.0";
			//Creation et remplissage de l'object _messageId
			GestionDossierPatientPartageService.II _messageId = new GestionDossierPatientPartageService.II();
			// The message id and the query id below use separate OID branches, each with a freshly
			// generated extension.
			_messageId.root = OID.Complet("3");
			_messageId.extension = OID.GenererExtHL7();
			_request.id = _messageId;
			//Creation et remplissage de l'object _creationTime
			GestionDossierPatientPartageService.TS _creationTime = new GestionDossierPatientPartageService.TS();
			// The creation time is in UTC, e.g. 20240131235959, with no timezone suffix.
			_creationTime.value = DateTime.UtcNow.ToString("yyyyMMddHHmmss"); ;
			_request.creationTime = _creationTime;
			//Creation et remplissage de l'object _interactionId
			GestionDossierPatientPartageService.II _interactionId = new GestionDossierPatientPartageService.II();
			_interactionId.root = "2.16.840.1.113883.1.6";
			_interactionId.extension = "PRPA_IN201307UV02";
			_request.interactionId = _interactionId;
			////Creation et remplissage de l'object _processingCode
			GestionDossierPatientPartageService.CS _processingCode = new GestionDossierPatientPartageService.CS();
			_processingCode.code = "P";
			_request.processingCode = _processingCode;
			//Creation et remplissage de l'object _processingModeCode
			GestionDossierPatientPartageService.CS _processingModeCode = new GestionDossierPatientPartageService.CS();
			_processingModeCode.code = "T";
			_request.processingModeCode = _processingModeCode;
			//Creation et remplissage de l'object _acceptAckCode
			GestionDossierPatientPartageService.CS _acceptAckCode = new GestionDossierPatientPartageService.CS();
			_acceptAckCode.code = "AL";
			_request.acceptAckCode = _acceptAckCode;
			//Creation et remplissage du tableau _receiver (qui ne contient qu'un object)
			GestionDossierPatientPartageService.MCCI_MT000100UV01Receiver _receiver = new GestionDossierPatientPartageService.MCCI_MT000100UV01Receiver();
			_receiver.typeCode = GestionDossierPatientPartageService.CommunicationFunctionType.RCV;
			//Creation et remplissage du tableau _device pour _receiver
			GestionDossierPatientPartageService.MCCI_MT000100UV01Device _deviceReceiver = new GestionDossierPatientPartageService.MCCI_MT000100UV01Device();
			_deviceReceiver.classCode = GestionDossierPatientPartageService.EntityClassDevice.DEV;
			_deviceReceiver.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;
			//Creation et remplissage, d'un tableau id pour _receiver.id
			GestionDossierPatientPartageService.II _IDreceiver = new GestionDossierPatientPartageService.II();
			_IDreceiver.root = "1.2.250.1.213.4.1.1.1";
			_deviceReceiver.id = new GestionDossierPatientPartageService.II[] { _IDreceiver };
			//Creation et remplissage du  _softwareName pour _receiver
			GestionDossierPatientPartageService.SC _softwareNamereceiver = new GestionDossierPatientPartageService.SC();
			_softwareNamereceiver.Text = new string[] { "DMP" };
			_deviceReceiver.softwareName = _softwareNamereceiver;
			_receiver.device = _deviceReceiver;
			_request.receiver = new GestionDossierPatientPartageService.MCCI_MT000100UV01Receiver[] { _receiver };
			//Creation et remplissage du tableau _sender
			GestionDossierPatientPartageService.MCCI_MT000100UV01Sender _sender = new GestionDossierPatientPartageService.MCCI_MT000100UV01Sender();
			_sender.typeCode = GestionDossierPatientPartageService.CommunicationFunctionType.SND;
			//Creation et remplissage du tableau _device pour _sender
			GestionDossierPatientPartageService.MCCI_MT000100UV01Device _devicesender = new GestionDossierPatientPartageService.MCCI_MT000100UV01Device();
			_devicesender.classCode = GestionDossierPatientPartageService.EntityClassDevice.DEV;
			_devicesender.determinerCode = GestionDossierPatientPartageService.EntityDeterminerSpecific.INSTANCE;
			//Creation et remplissage, d'un tableau id pour _sender.id
			GestionDossierPatientPartageService.II _IDsender = new GestionDossierPatientPartageService.II();
			_IDsender.root = OID.Root();
			_devicesender.id = new GestionDossierPatientPartageService.II[] { _IDsender };
			//Creation et remplissage du  _softwareName pour _sender
			GestionDossierPatientPartageService.SC _softwareNamesender = new GestionDossierPatientPartageService.SC();
			_softwareNamesender.Text = new string[] { Lib.Infos.GetProp<string>("lps_nom") };
			_devicesender.softwareName = _softwareNamesender;
			_sender.device = _devicesender;
			_request.sender = _sender;
			//Creation et remplissage du _controlActProces
			GestionDossierPatientPartageService.PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess _controlActProcess = new GestionDossierPatientPartageService.PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess();
			_controlActProcess.classCode = GestionDossierPatientPartageService.ActClassControlAct.CACT;
			_controlActProcess.moodCode = GestionDossierPatientPartageService.x_ActMoodIntentEvent.EVN;
			GestionDossierPatientPartageService.CE _reasonCode = new GestionDossierPatientPartageService.CE();
			_reasonCode.code = "TEST_EXST";
			_reasonCode.codeSystem = "1.2.250.1.213.1.1.4.11";
			_reasonCode.displayName = "Test d'existence de dossier";
			_controlActProcess.reasonCode = new GestionDossierPatientPartageService.CE[] { _reasonCode };
			///queryByParameter
			GestionDossierPatientPartageService.PRPA_MT201307UV02QueryByParameter _queryByParameter = new GestionDossierPatientPartageService.PRPA_MT201307UV02QueryByParameter();
			GestionDossierPatientPartageService.II _queryId = new GestionDossierPatientPartageService.II();
			_queryId.root = OID.Complet("4");
			_queryId.extension = OID.GenererExtHL7();
			_queryByParameter.queryId = _queryId;
			GestionDossierPatientPartageService.CS _statusCode = new GestionDossierPatientPartageService.CS();
			_statusCode.code = "new";
			_queryByParameter.statusCode = _statusCode;
			/// paramlist
			GestionDossierPatientPartageService.PRPA_MT201307UV02ParameterList _parameterList = new GestionDossierPatientPartageService.PRPA_MT201307UV02ParameterList();
			GestionDossierPatientPartageService.PRPA_MT201307UV02PatientIdentifier _patientUID = new GestionDossierPatientPartageService.PRPA_MT201307UV02PatientIdentifier();

			GestionDossierPatientPartageService.II _iiPatiend = new GestionDossierPatientPartageService.II();
			// The array is sized to the number of identifiers present: with both INS-A and INS-C
			// it holds two entries, INS-A first. With neither it is empty.
			uint _nb = 0;
			if (Patient.Contient("insa")) _nb++;
			if (Patient.Contient("insc")) _nb++;
			_patientUID.value = new GestionDossierPatientPartageService.II[_nb];

			_nb = 0;
			if (Patient.Contient("insa"))
			{
				_iiPatiend.root = "1.2.250.1.213.1.4.1";
				_iiPatiend.extension = Patient.GetProp<string>("insa");
				_patientUID.value[_nb++] = _iiPatiend;
			}
			if(Patient.Contient("insc")){
				// A new II is created here so the INS-C entry does not overwrite the INS-A object
				// already stored in the array.
				_iiPatiend = new GestionDossierPatientPartageService.II();
				_iiPatiend.root = "1.2.250.1.213.1.4.2";
				_iiPatiend.extension = Patient.GetProp<string>("insc");
				_patientUID.value[_nb] = _iiPatiend;
			}

			GestionDossierPatientPartageService.ST _semanticText = new GestionDossierPatientPartageService.ST();
			_semanticText.Text = new string[] { "Patient.id" };
			_patientUID.semanticsText = _semanticText;
			_parameterList.patientIdentifier = new GestionDossierPatientPartageService.PRPA_MT201307UV02PatientIdentifier[] { _patientUID };

			_queryByParameter.parameterList = _parameterList;

			_controlActProcess.queryByParameter = _queryByParameter;
			_request.controlActProcess = _controlActProcess;
			return _request;
		}
	}
}
