/*
 * Changes a patient's OTP delivery channel on the DMP. launch builds a VIHF token from the patient
 * entity and opens the PatientsSpecific SOAP service with the authentication certificate. It
 * attaches a tracing policy, maps the string Type and ActionType to service enums, and calls
 * AjoutCanalOTP. TraitementReponse then turns the reply into an Entite. An invalid Type or
 * ActionType throws ExceptionsDMP after the token and service already exist, but before any web
 * call.
 */
namespace LibDMP.Requetes {
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml.Serialization;
using LibDMP.SoapService;
using LibDMP.Filtres;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3;

using LibDMP.PatientsSpecificService;
	
/// <summary> Module métier de modification du canal de transmission OTP du patient. </summary>
public class TD15b_MAJCanalOTP {

	/// <returns>Tableau d'entité LibDMP contenant le code de réponse</returns>
	public static Entite launch(Entite Patient, string Type, string Canal, string ActionType) {
				
        // Début de la trace
        TraceDMP.TraceFct("DMP_MAJCanalOTP", true);
        TraceDMP.TraceFctArg(true, Patient, Type, Canal, ActionType);

		// Début du code métier
		// -------------------- 

        TraceDMP.TraceCom("Debut de modification compte internet patient");

        // Création de l'objet Vihf
        TraceDMP.TraceCom("Creation de l'object VIHF");
        VIHF.VIHF Vihf = VIHF.VIHF.CreerJeton(Patient);
        TraceDMP.TraceCom("VIHF cree");

        // Création du WebService
        PatientsSpecificSoapService MonConnexion = new PatientsSpecificSoapService(AS.AuthCertificate);
        TraceDMP.TraceCom("Service PatientSpecific cree");

		// On active les filtres
		Microsoft.Web.Services3.Design.Policy MaPolitique = new Microsoft.Web.Services3.Design.Policy(); 
		// The policy must be set on the connection before the call so the exchange passes through
		// this assertion.
		MaPolitique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.5b.xml", "REQUETE_LPS - TD 1.5b.xml"));
		MonConnexion.WebServices.SetPolicy(MaPolitique);

		// Préparation des paramètres SOAP
        otpChannelTypeEnum TypeOTP = otpChannelTypeEnum.SMS;
        
        // The comparisons are exact and case-sensitive, so "sms" or null fall through to the
        // throw.
        if(Type == "SMS")       TypeOTP = otpChannelTypeEnum.SMS;
        else if(Type == "EMAIL") TypeOTP = otpChannelTypeEnum.EMAIL;
        else throw new ExceptionsDMP(CodeErreurDMP.DMPERRTYPEOTP);

        // Only "AJOUT", "SUPPRESSION" or "MODIFICATION" are accepted. Any other value throws the
        // same error code as a bad Type, so the code alone doesn't tell which argument failed.
        actionTypeEnum ActionTypeOTP = actionTypeEnum.AJOUT;

        if (ActionType == "AJOUT") ActionTypeOTP = actionTypeEnum.AJOUT;
        else if (ActionType == "SUPPRESSION") ActionTypeOTP = actionTypeEnum.SUPPRESSION;
        else if (ActionType == "MODIFICATION") ActionTypeOTP = actionTypeEnum.MODIFICATION;
        else throw new ExceptionsDMP(CodeErreurDMP.DMPERRTYPEOTP);

        // Accès au WebService
        TraceDMP.TraceCom("Appel de la fonction WebService");
        // AjoutCanalOTP serves all three actions; the chosen one travels in ActionTypeOTP.
        WebServiceResponse Reponse = MonConnexion.AjoutCanalOTP(TypeOTP, Canal, ActionTypeOTP, Vihf);

        // Traitement du résultat de la requete
        TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
        Entite ReponseMessage = TD15b_MAJCanalOTP.TraitementReponse(Reponse);
        TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

        TraceDMP.TraceCom("Fin de modification compte internet patient");

		// -------------------
		// Fin du code métier

		TraceDMP.TraceFct("DMP_MAJCanalOTP", false);
		TraceDMP.TraceFctArg(false, ReponseMessage);
					
		return ReponseMessage;
	}

    /// <summary>
    /// Only status and, on failure, context are copied. For example, status "DMPOk" yields an
    /// Entite holding just code_retour.
    /// </summary>
    private static Entite TraitementReponse(WebServiceResponse Reponse)
    {
        Entite Message = new Entite();

        Message["code_retour"] = Reponse.status;
        // Any status other than exactly "DMPOk" counts as a failure.
        if (Reponse.status != "DMPOk")
            Message["message_erreur"] = Reponse.context; //renvoi erreur WS

        return Message;
    }
}
}
