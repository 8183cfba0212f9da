using System;
using LibDMP.SoapService;
using LibDMP.VIHF;
using LibDMP.Tools;
using LibDMP.HabilitationsService;
using LibDMP.Trace_Exception;
using LibDMP.Filtres;

namespace LibDMP.Requetes
{
	/// <summary>
	/// Modifie les autorisations du patient
	/// </summary>
	public class TD03_MAJAutorisation
	{
		/// <summary>
		/// Appelle les fonctions permettant de modifier les autorisations du patient
		/// </summary>
		/// <param name="Patient">Information sur le patient</param>
		/// <param name="ActionType">Type de modification à réaliser</param>
		/// <param name="RoleType">Rôle du médecin à traîter (null si le médecin à traiter n'est pas le médecin traitant)</param>
		/// <returns>Code de retour du service qui est à DMPOk uniquement si la modification est un succès</returns>
		public static Entite launch(Entite Patient, string ActionType, string RoleType = null)
		{
			TraceDMP.TraceFct("DMP_MAJAutorisation", true);
			TraceDMP.TraceFctArg(true, Patient, ActionType, RoleType);

			TraceDMP.TraceCom("Debut de modification d'autorisation");
			
			//Creation et et initialisation des fonctions utilisées
			//Creation de l'objet VIHF
			TraceDMP.TraceCom("Creation de l'object VIHF");
			VIHF.VIHF _vihf = VIHF.VIHF.CreerJeton(Patient);
			TraceDMP.TraceCom("VIHF cree");
			//Creation de l'object HAbilitations service
			HabilitationsSoapService _habilitationsService = new HabilitationsSoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service Habilitation cree");

			/// <summary>
			/// Assertion pour tracer les flux
			/// </summary>
			Microsoft.Web.Services3.Design.Policy _politiquePatient = new Microsoft.Web.Services3.Design.Policy(new Microsoft.Web.Services3.Design.PolicyAssertion[0]);
			_politiquePatient.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 0.3.xml", "REQUETE_LPS - TD 0.3.xml"));
			_habilitationsService.WebServices.SetPolicy(_politiquePatient);

			//Chuagement de la demande en fonction de la valeur en entrée de la fonction
			actionType _actionType = actionType.AJOUT;
			// The comparison is case-sensitive; any value other than "AJOUT" or "SUPPRESSION"
			// throws before the service is called.
			if (ActionType == "AJOUT")
			{ _actionType = actionType.AJOUT; }
			else if (ActionType == "SUPPRESSION")
			{ _actionType = actionType.SUPPRESSION; }
			else
			{
				throw (new ExceptionsDMP(CodeErreurDMP.e_acc2_Mediatrice_erreurParam));
			}

			TraceDMP.TraceCom("Appel de la fonction WebService");
			//Appel de la fonction en passant ou non un role en paramêtre
			WebServiceResponse _reponse = new WebServiceResponse();
			// Only the exact string "MEDECIN_TRAITANT" takes the treating-doctor call; null or any
			// other value takes the general authorization call.
			if (RoleType == "MEDECIN_TRAITANT")
			{ _reponse = _habilitationsService.setAuthorizationMT(_actionType, _vihf); }
			else
			{ _reponse = _habilitationsService.setAuthorization(_actionType, _vihf); }

			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			Entite _valeurRetour = TraitementReponse(_reponse);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

			TraceDMP.TraceCom("Fin de modification d'autorisation");

			TraceDMP.TraceFct("DMP_MAJAutorisation", false);
			TraceDMP.TraceFctArg(false, _valeurRetour);

			return _valeurRetour;
		}

		/// <summary>
		/// Traite la réponse retournée par la fonction de modification d'autorisations
		/// </summary>
		/// <param name="Reponse">Information sur le résultat de la modification d'autorisation</param>
		/// <returns>Code de retour du service qui est à DMPOk uniquement si la modification est un succès</returns>
		private static Entite TraitementReponse(HabilitationsService.WebServiceResponse Reponse)
		{
			Entite _informations = new Entite();

			_informations["code_retour"] = Reponse.status;
			// The service context is copied as the error message only on failure, so a success
			// holds just "code_retour" = "DMPOk".
			if (Reponse.status != "DMPOk")
				_informations["message_erreur"] = Reponse.context;

			return _informations;
		}
	}
}
