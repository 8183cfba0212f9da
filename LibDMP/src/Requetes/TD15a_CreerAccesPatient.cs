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
	
/// <summary> Module métier de création de l'accès patient sur le DMP. </summary>
public class TD15a_CreerAccesPatient {

	/// <returns>Tableau d'entité LibDMP contenant le code de réponse</returns>
	public static Entite launch(Entite Patient, string Type, string Canal) {
				
        // Début de la trace
        TraceDMP.TraceFct("DMP_CreerAccesPatient", true);
        TraceDMP.TraceFctArg(true, Patient, Type, Canal);

		// Début du code métier
		// -------------------- 

        TraceDMP.TraceCom("Debut de création compte internet patient");

        // Création de l'objet Vihf
        TraceDMP.TraceCom("Creation de l'object VIHF");
        VIHF.VIHF Vihf = VIHF.VIHF.CreerJeton(Patient);
        TraceDMP.TraceCom("VIHF cree");

		// Création du WebService
		PatientsSpecificSoapService MonConnexion = new PatientsSpecificSoapService(AS.AuthCertificate);
        TraceDMP.TraceCom("Service PatientSpecific cree");

		// On active les filtres
		Microsoft.Web.Services3.Design.Policy MaPolitique = new Microsoft.Web.Services3.Design.Policy(); 
		MaPolitique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.5a.xml", "REQUETE_LPS - TD 1.5a.xml"));
		MonConnexion.WebServices.SetPolicy(MaPolitique);

		// Préparation des paramètres SOAP
        otpChannelTypeEnum TypeOTP = otpChannelTypeEnum.SMS;
        
        // The comparison is exact and case-sensitive: only "SMS" or "EMAIL" are accepted, and
        // anything else, null included, throws before the service is called.
        if(Type == "SMS")       TypeOTP = otpChannelTypeEnum.SMS;
        else if(Type == "EMAIL") TypeOTP = otpChannelTypeEnum.EMAIL;
        else throw new ExceptionsDMP(CodeErreurDMP.DMPERRTYPEOTP);

        // Accès au WebService
        TraceDMP.TraceCom("Appel de la fonction WebService");
        // Canal is passed as given, with no check on its format.
        PatientAccessResponse Reponse = MonConnexion.CreationComptePatient(TypeOTP, Canal, Vihf);

        // Traitement du résultat de la requete
        TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
        Entite ReponseMessage = TD15a_CreerAccesPatient.TraitementReponse(Reponse);
        TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

        TraceDMP.TraceCom("Fin de création compte internet patient");

		// -------------------
		// Fin du code métier

		TraceDMP.TraceFct("DMP_CreerAccesPatient", false);
		TraceDMP.TraceFctArg(false, ReponseMessage);
					
		return ReponseMessage;
	}

    /// <summary>
    /// code_retour always holds the raw status; on any status other than DMPOk, login and password
    /// are left out and the context goes to message_erreur.
    /// </summary>
    private static Entite TraitementReponse(PatientAccessResponse Reponse)
    {
        Entite Message = new Entite();

        Message["code_retour"] = Reponse.status;
        if(Reponse.status != "DMPOk")
            Message["message_erreur"] = Reponse.context; //renvoi erreur WS
        else
        {
            Message["login"] = Reponse.login;
            // The returned password is stored in the result entity as is and is also passed to the
            // closing trace call.
            Message["password"] = Reponse.password;
        }

        return Message;
    }
}
}
