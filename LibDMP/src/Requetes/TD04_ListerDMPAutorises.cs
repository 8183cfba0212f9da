/*
 * Asks the patient-specific web service for every DMP the caller holds rights on, filtered by one
 * of two date kinds from a start date, and copies each returned patient into an array the caller
 * supplies. launch builds a token with no patient, attaches a policy that traces the request and
 * the response to two XML files, maps the date-kind string, calls the service and hands the
 * response to TraitementReponse. TraitementReponse fills the status entity and the out count.
 * ListeDMP must be allocated by the caller: results past its length are dropped.
 */
using System;
using LibDMP.SoapService;
using LibDMP.VIHF;
using LibDMP.Tools;
using LibDMP.PatientsSpecificService;
using LibDMP.Trace_Exception;
using LibDMP.Filtres;
namespace LibDMP.Requetes
{
	/// <summary>
	/// Liste les DMP où un médecin à des autorisations
	/// </summary>
	public class TD04_ListerDMPAutorises
	{
		/// <summary>
		/// Récupère et retourne les DMP où un médecin à des autorisations
		/// </summary>
		/// <param name="dateType">Indique quelle date est filtré</param>
		/// <param name="startDate">Indique la date utilisée pour le filtrage</param>
		/// <param name="ListeDMP">Liste des identifiants de DMP demandés</param>
		/// <param name="NbDMP">Nombre de DMP trouvés</param>
		/// <returns>Valeur de retour du service</returns>
		public static Entite launch(string dateType, string startDate, Entite[] ListeDMP, out int NbDMP)
		{
			TraceDMP.TraceFct("DMP_ListerDMPAutorises", true);
			TraceDMP.TraceFctArg(true, dateType, startDate);

			TraceDMP.TraceCom("Debut de recherche de nouveau(x) document(s)");

			TraceDMP.TraceCom("Creation de l'object VIHF");
			// No patient entity is given to the token here, unlike the per-patient requests.
			VIHF.VIHF _vihf = VIHF.VIHF.CreerJeton(null);
			TraceDMP.TraceCom("VIHF cree");


			PatientsSpecificSoapService _patientSpecificService = new PatientsSpecificSoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service PatientSpecific cree");

			//Création d'une assertion pour tracer les flux.
			Microsoft.Web.Services3.Design.Policy _politiquePatient = new Microsoft.Web.Services3.Design.Policy(new Microsoft.Web.Services3.Design.PolicyAssertion[0]);
			_politiquePatient.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 0.4.xml", "REQUETE_LPS - TD 0.4.xml"));
			_patientSpecificService.WebServices.SetPolicy(_politiquePatient);

			// This default is overwritten by both valid branches; any other string, null included,
			// throws a parameter error before the service is called.
			dateTypeEnum _dateType = dateTypeEnum.LASTAUTORIZATION;
			if (dateType == "LASTAUTORIZATION")
			{ _dateType = dateTypeEnum.LASTAUTORIZATION; }
			else if (dateType == "LASTDOC")
			{ _dateType = dateTypeEnum.LASTDOC; }
			else
			{
				throw(new ExceptionsDMP(CodeErreurDMP.e_acc2_Mediatrice_erreurParam));
			}

			TraceDMP.TraceCom("Appel de la fonction WebService");
			// startDate is passed on as given, with no format check here.
			PatientListDataResponse _reponse = _patientSpecificService.ListeDMPAutorises(_dateType, startDate, _vihf);

			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			Entite _valeurRetour = TraitementReponse(_reponse, ListeDMP, out NbDMP);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

			TraceDMP.TraceCom("Fin de recherche de nouveau(x) document(s)");
			
			TraceDMP.TraceFct("DMP_ListerDMPAutorises", false);
			TraceDMP.TraceFctArg(false, _valeurRetour, ListeDMP);

			return _valeurRetour;


		}	

		private static Entite TraitementReponse(PatientListDataResponse Reponse, Entite[] ListeDMP, out int NbDMP)
		{
			Entite _informations = new Entite();

			_informations["code_retour"] = Reponse.status;
			// Set before any branch so the out value is defined on every path; on a non-OK status
			// it stays 0 and ListeDMP is left untouched.
			NbDMP = 0;


			if (Reponse.status != "DMPOk")
			{
				_informations["message_erreur"] = Reponse.context;
			}
			else if (Reponse.patientlistData != null)
			{
				_informations["nb_resultats"] = Reponse.patientlistData.Length;
				// nb_resultats keeps the server's count while NbDMP is capped to the array size:
				// 12 results into an array of 10 give nb_resultats 12, NbDMP 10, and only the
				// first 10 are copied.
				NbDMP = Reponse.patientlistData.Length;
				if (NbDMP > ListeDMP.Length)
					NbDMP = ListeDMP.Length;

				for (int i = 0; i < NbDMP; i++)
				{
					PatientListData _dmpReponse = Reponse.patientlistData[i];
					Entite _info = new Entite();
					// Only the two national identifier roots are kept, and others are ignored; if
					// the same root appears twice, the last value wins.
					foreach (PatientIdentifierListData _identifiant in _dmpReponse.patientIdentifier)
					{
						if (_identifiant.nationalIdType == "1.2.250.1.213.1.4.2") { _info["insc"] = _identifiant.nationalId; }
						else if (_identifiant.nationalIdType == "1.2.250.1.213.1.4.1") { _info["insa"] = _identifiant.nationalId; }
					}
					_info["nom_usuel"] = _dmpReponse.lastName;
					if (_dmpReponse.patronymicalName != null) { _info["nom_naissance"] = _dmpReponse.patronymicalName; }
					_info["prenom"] = _dmpReponse.firstName;
					_info["date_naissance"] = _dmpReponse.dateOfBirth;
					_info["medecin_traitant"] = _dmpReponse.MT;
					_info["message"] = _dmpReponse.message;
					// Missing dates are stored as empty strings, so these keys are always present.
					if (_dmpReponse.lastAccessDate == null)
					{
						_info["dernier_acces"] = "";
					}
					else
					{
						// The parsed value has an unspecified kind, which ToLocalTime treats as
						// UTC, so a noon value becomes 13:00 on a UTC+1 machine.
						DateTime _date = DateTime.ParseExact(_dmpReponse.lastAccessDate, "yyyyMMddHHmmss", null);
						DateTime _dateConvertit = _date.ToLocalTime();
						_info["dernier_acces"] = _dateConvertit.ToString("yyyyMMddHHmmss");
					}

					if (_dmpReponse.lastUpdateDate == null) { _info["derniere_modification"] = ""; }
					else
					{
						DateTime _date = DateTime.ParseExact(_dmpReponse.lastUpdateDate, "yyyyMMddHHmmss", null);
						DateTime _dateConvertit = _date.ToLocalTime();
						_info["derniere_modification"] = _dateConvertit.ToString("yyyyMMddHHmmss");
					}

					if (_dmpReponse.lastAddDate != null)
					{
						DateTime _date = DateTime.ParseExact(_dmpReponse.lastAddDate, "yyyyMMddHHmmss", null);
						DateTime _dateConvertit = _date.ToLocalTime();
						_info["dernier_ajout"] = _dateConvertit.ToString("yyyyMMddHHmmss");
					}
					else
						_info["dernier_ajout"] = "";


					// Slots at index NbDMP and above keep whatever the caller put there.
					ListeDMP[i] = _info;
				}
			}
			else
			{
				// An OK status with no list counts as zero results.
				_informations["nb_resultats"] = 0;
			}

			return _informations;
		}
	}
}
