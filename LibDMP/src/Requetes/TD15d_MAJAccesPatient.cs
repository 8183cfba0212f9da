namespace LibDMP.Requetes {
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
	
/// <summary> Module métier de déblocage de l'accès patient sur le DMP. </summary>
public class TD15d_MAJAccesPatient {

	/// <returns>Tableau d'entité LibDMP contenant le code de réponse</returns>
	public static Entite launch(Entite Patient) {
				
        // Début de la trace
        TraceDMP.TraceFct("DMP_MAJAccesPatient", true);
        TraceDMP.TraceFctArg(true, Patient);

		// Début du code métier
		// -------------------- 

        TraceDMP.TraceCom("Debut de déblocage de compte internet patient");

        // Création de l'objet Vihf
        TraceDMP.TraceCom("Creation de l'object VIHF");
        VIHF.VIHF Vihf = VIHF.VIHF.CreerJeton(Patient);
        TraceDMP.TraceCom("VIHF cree");

        // Création du WebService
        PatientsSpecificSoapService MonConnexion = new PatientsSpecificSoapService(AS.AuthCertificate);
        TraceDMP.TraceCom("Service PatientSpecific cree");

		// On active les filtres
		Microsoft.Web.Services3.Design.Policy MaPolitique = new Microsoft.Web.Services3.Design.Policy(); 
		MaPolitique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.5d.xml", "REQUETE_LPS - TD 1.5d.xml"));
		MonConnexion.WebServices.SetPolicy(MaPolitique);

        // Accès au WebService
        TraceDMP.TraceCom("Appel de la fonction WebService");
        // Unblocking sends only the token: the patient is identified through the token built from
        // the entity.
        PatientAccessResponse Reponse = MonConnexion.MajAccesPatient(Vihf);

        // Traitement du résultat de la requete
        TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
        Entite ReponseMessage = TD15d_MAJAccesPatient.TraitementReponse(Reponse);
        TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

        TraceDMP.TraceCom("Fin de déblocage de compte internet patient");

		// -------------------
		// Fin du code métier

		TraceDMP.TraceFct("DMP_MAJAccesPatient", false);
		TraceDMP.TraceFctArg(false, ReponseMessage);
					
		return ReponseMessage;
	}

    private static Entite TraitementReponse(PatientAccessResponse Reponse)
    {
        Entite Message = new Entite();

        // As with account creation, a DMPOk status also returns login and password, and the trace
        // call receives them too.
        Message["code_retour"] = Reponse.status;
        if (Reponse.status != "DMPOk")
            Message["message_erreur"] = Reponse.context; //renvoi erreur WS
        else
        {
            Message["login"] = Reponse.login;
            Message["password"] = Reponse.password;
        }

        return Message;
    }
}
}
