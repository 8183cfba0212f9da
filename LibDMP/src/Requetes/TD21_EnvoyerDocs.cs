using System;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using LibDMP.Document;
using LibDMP.VIHF;
using LibDMP.XDSb;
using LibDMP.DocumentRepositoryService;
using LibDMP.SoapService;
using LibDMP.Filtres;

namespace LibDMP.Requetes
{
	/// <summary>
	/// Classe d'encapsulation de la requete DMP TD 2.1 - Alimenter le DMP
	/// </summary>
	public class TD21_EnvoyerDocs
	{
		/// <summary>
		/// Genère la requete sur le DMP et la joue
		/// </summary>
		/// <param name="Patient">Contient les informations RAC sur le patient</param>
		/// <param name="Infos">Contient les informations pour le lot</param>
		/// <param name="TabDocument">Contient le tableau de documents à envoyer</param>
		/// <returns>Une entité JeuDonnées contenant les paramètre de sorties de la requête</returns>
		public static Entite launch(Entite Patient, Entite Infos, IDocCDA[] TabDocument)
		{
			//Tracage entree dans la fonction
			TraceDMP.TraceFct("DMP_EnvoyerDocs", true);
			TraceDMP.TraceFctArg(true, new object[] { Patient, Infos, TabDocument });

			//TRAITEMENT
			TraceDMP.TraceCom("Debut d'Alimentation du DMP");

			//Creation du jeton associé à la requete
			TraceDMP.TraceCom("Creation de l'object VIHF");
			VIHF.VIHF Jeton = VIHF.VIHF.CreerJeton(Patient);
			TraceDMP.TraceCom("VIHF cree");

			//Creation de l'objet signature
			DocSignature Signature = new DocSignature();

			//Ajout de la signature a la liste des documents à envoyer
			ProvideAndRegisterDocumentSetRequestType Requete = new ProvideAndRegisterDocumentSetRequestType();
			// One extra slot is reserved so the signature is sent as the last document after all
			// CDA documents.
			uint NbDocuments = (uint)TabDocument.Length;
			IDocument[] TousDocuments = new IDocument[NbDocuments+1];
			Array.Copy(TabDocument, TousDocuments, NbDocuments);
			TousDocuments[NbDocuments] = Signature;

			//Créé les métadonnées et HASH des documents
			string OIDLot;
			//Complétion des informations necessaires pour la génération des métadonnées
			if (!Infos.ListeProprietes.Contains("titre") || Infos.GetProp<string>("titre") == "")
			{
				// Missing or empty lot title and description get default values because the XDS-b
				// metadata generation needs them.
				Infos["titre"] =  "Titre du lot";
			}
			if (!Infos.ListeProprietes.Contains("description") || Infos.GetProp<string>("description") == "")
			{
				Infos["description"] = "Description du lot";
			}
			// Metadata must be built before signing because the signature covers the batch OID produced
			// here.
			Requete.SubmitObjectsRequest = CreerXDSbRegistry.createXDSb(Patient, Infos, TousDocuments, out OIDLot);
			TraceDMP.TraceCom("Metadonnées XDSb générées");

			//Apposer la signature des docs & des métadonnées XDS-b via Xades, recalcul du HASH des docs au préalable
			Signature.CalculerSignature(TabDocument, OIDLot , AS.SignCertificate);
			TraceDMP.TraceCom("Signature Xades cree");

			//Sauvegarde la signature localement
			System.IO.StreamWriter SW = new System.IO.StreamWriter(new System.IO.FileStream("Xades_part.xml", System.IO.FileMode.Create));
			// Writes the signature text to a fixed file in the working directory, overwritten on
			// each send.
			SW.Write(Signature);
			SW.Close();

			//Vérification de la signature sur le document
			TraceDMP.TraceCom("Verification de la signature");
			// Verification runs before anything is sent, so a signature failure stops the request.
			Signature.VerifieSignature();

			//Préparation des données pour les envoyer au WS
			Requete.Document = new ProvideAndRegisterDocumentSetRequestTypeDocument[NbDocuments+1];
			uint k = 0;
			foreach (IDocument Doc in TousDocuments)
			{
				Requete.Document[k] = new ProvideAndRegisterDocumentSetRequestTypeDocument();
				if (Doc.GetType() == typeof(DocSignature))
				{
					Requete.Document[k].id = "Signature";
					// k is incremented only after both id and Value are set, so ids count from
					// Document0 in array order.
					Requete.Document[k++].Value = Signature.ToBytes();
				}
				else
				{
					Requete.Document[k].id = "Document" + k;
					Requete.Document[k++].Value = Doc.ToBytes();
				}
			}

			//Creation du service soap avec la requete pretée
			DocumentRepositorySoapService Service = new DocumentRepositorySoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service Repository cree");

			//Ajout de la couche filtre de logs
			Microsoft.Web.Services3.Design.Policy policy = new Microsoft.Web.Services3.Design.Policy();
			policy.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 2.1 Envoi.xml","REQUETE_LPS - TD 2.1 Envoi.xml"));
			Service.WebServices.SetPolicy(policy);

			//Appel de la requete sur le DMP
			TraceDMP.TraceCom("Appel de la fonction WebService");
			RegistryResponseType Reponse = Service.EnvoyerDocument(Requete, Jeton);

			//Modifie la reponse pour générer un JDD de sortie propre et utilisable
			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			Entite Sortie = TraitementReponse(Reponse);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

			//Renvoi du jeu de donnee et destruction de l'object
			TraceDMP.TraceCom("Fin d'Alimentation du DMP");

			//Tracage sortie de la fonction
			TraceDMP.TraceFct("DMP_EnvoyerDocs", false);
			TraceDMP.TraceFctArg(false, new object[] { Sortie });
			return Sortie;
		}

		/// <summary>
		/// Converti les données reçue par l'appel WebService en JeuDonnées en envoyant les log 
		/// d'erreur si besoin
		/// </summary>
		/// <param name="Reponse">Données de sortie du Appel WebService</param>
		/// <returns>Informations formatées pour le LPS</returns>
		private static Entite TraitementReponse(RegistryResponseType Reponse)
		{
			Entite Sortie = new Entite();

			//Recupere le status dans le XML de sortie
			string[] StrTmp = Reponse.status.Split(':');
			// A status like "urn:...:ResponseStatusType:Success" is split on ':' and its last part
			// kept; a status with fewer than three parts is treated as Failure.
			if (StrTmp.Length > 2)
				Sortie["status"] = StrTmp[StrTmp.Length - 1];
			else
				Sortie["status"] = "Failure";

			//Recupere les erreur eventuelles
			if (Sortie.GetProp<string>("status") == "Failure")
			{
				// nb_erreurs is zero when the error list is absent; each error then gets keys
				// suffixed from 1, e.g. code1, location1.
				Sortie.SetProp("nb_erreurs", Reponse.RegistryErrorList != null ? Reponse.RegistryErrorList.RegistryError.Length : 0);
				for (int i = 0; Reponse.RegistryErrorList != null && i < Reponse.RegistryErrorList.RegistryError.Length; i++)
				{
					Sortie.SetProp("code" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].errorCode);
					Sortie.SetProp("location" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].location);
					Sortie.SetProp("severity" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].severity);
					Sortie.SetProp("code_context" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].codeContext);
				}
			}

			return Sortie;
		}
	}
}
