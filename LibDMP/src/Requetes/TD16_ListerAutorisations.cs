using LibDMP.Trace_Exception;
using LibDMP.Tools;
using LibDMP.VIHF;
using LibDMP.HabilitationsService;
using LibDMP.SoapService;
using LibDMP.Filtres;

namespace LibDMP.Requetes
{
	/// <summary>
	/// Classe d'encapsulation de la requete DMP TD 1.6
	/// </summary>
	public class TD16_ListerAutorisations
	{
		/// <summary>
		/// Génère la reque sur le DMP et la joue
		/// </summary>
		/// <param name="Patient">Contient les informations RAC sur le patient</param>
		/// <param name="mode">Précise le type d'action à demander au DMP</param>
		/// <param name="ListeAutorisations">Tableau contenant les personnes ayant une actions sur le DMP</param>
		/// <param name="NbAutorisations">Contient le nb d'autorisations transmises par le DMP</param>
		/// <returns>Une entité JeuDonnées contenant les paramètre de sorties de la requête</returns>
		public static Entite launch(Entite Patient, string mode, Entite[] ListeAutorisations, out int NbAutorisations)
		{
			//Tracage entree dans la fonction
			TraceDMP.TraceFct("DMP_ListerAutorisations", true);
			TraceDMP.TraceFctArg(true, new object[] { Patient, mode });

			//TRAITEMENT
			TraceDMP.TraceCom("Debut de recherche des autorisation sur le DMP");

			//Creation du jeton associé à la requete
			TraceDMP.TraceCom("Creation de l'object VIHF");
			// The token is built from the patient entity, so every call needs a fresh one tied to
			// the same patient as the request.
			VIHF.VIHF Jeton = VIHF.VIHF.CreerJeton(Patient);
			TraceDMP.TraceCom("VIHF cree");

			//Creation du service soap avec la requete pretée
			HabilitationsSoapService Service = new HabilitationsSoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service Habilitation cree");

			//Ajout de la couche filtre de logs
			Microsoft.Web.Services3.Design.Policy policy = new Microsoft.Web.Services3.Design.Policy();
			// Request and response XML are traced to these fixed file names, so each call
			// overwrites the previous trace.
			policy.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 1.6.xml","REQUETE_LPS - TD 1.6.xml"));
			Service.WebServices.SetPolicy(policy);
			
			//Determination du mode de l'appel
			modeType Mode = modeType.ACTIVE;
			// Any mode other than these three exact uppercase strings is rejected before the web
			// service is called.
			if (mode == "ACTIVE")
				Mode = modeType.ACTIVE;
			else if (mode == "INTERDITE")
				Mode = modeType.INTERDITE;
			else if (mode == "TOUTE")
				Mode = modeType.TOUTE;
			else
				throw new ExceptionsDMP(CodeErreurDMP.PARAMETRE_INVALIDE);
			

			//Appel de la requete sur le DMP
			TraceDMP.TraceCom("Appel de la fonction WebService");
			AuthorizationByPatientResponse Reponse = Service.getListAutorization(Mode, Jeton);

			//Modifie la reponse pour générer un JDD de sortie propre et utilisable
			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			// ListeAutorisations is filled in place by the caller-supplied array; the returned
			// entity only carries the status and count.
			Entite Sortie = TraitementReponse(Reponse, ListeAutorisations, out NbAutorisations);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

			//Renvoi du jeu de donnee et destruction de l'objet
			TraceDMP.TraceCom("Fin de recherche des autorisation sur le DMP");

			//Tracage sortie de la fonction
			TraceDMP.TraceFct("DMP_ListerAutorisations", false);
			TraceDMP.TraceFctArg(false, new object[] { Sortie, ListeAutorisations });
			return Sortie;
		}

		/// <summary>
		/// Converti les données reçue par l'appel WebService en JeuDonnées en envoyant les log 
		/// d'erreur si besoin
		/// </summary>
		/// <param name="Reponse">Données de sortie du Appel WebService</param>
		/// <param name="NbAutorisations">Contient le nb d'autorisations transmises par le DMP</param>
		/// <returns>Informations formatées pour le LPS</returns>
		private static Entite TraitementReponse(AuthorizationByPatientResponse Reponse, Entite[] ListeAutorisations, out int NbAutorisations) 
		{
			Entite Sortie = new Entite();

			//Recupere le status dans le XML de sortie
			Sortie["code_retour"] = Reponse.status;
			NbAutorisations = 0;

			// Any status other than exactly "DMPOk" is treated as an error and no authorisation is
			// copied.
			if (Reponse.status != "DMPOk")
			{
				Sortie["message_erreur"] = Reponse.context;
			}
			else
			{
				// A missing list in an "DMPOk" response throws here; the catch turns that into
				// zero results instead of an error.
				try
				{
					Sortie["nb_resultats"] = Reponse.listOfAuthorizationByPatient.Length;
					NbAutorisations = Reponse.listOfAuthorizationByPatient.Length;
				}
				catch
				{
					Sortie["nb_resultats"] = 0;
					return Sortie;
				}

				// The count is capped at the caller's array size, so with 12 authorisations
				// received and an array of 10, only the first 10 are copied and NbAutorisations is
				// 10, while nb_resultats still reports 12.
				if (NbAutorisations > ListeAutorisations.Length)
				{
					NbAutorisations = ListeAutorisations.Length;
				}

				//Converti les informations en clair, pour chaque resultats recu...
				for (int i = 0; i < NbAutorisations; i++)
				{
					AuthorizationByPatient Autorisation = Reponse.listOfAuthorizationByPatient[i];
					Entite Auteur = new Entite();

					//Informations generales (nom/prenom est different pour le ps et la structure
					//C'est donc traite dans le cas particulier)
					Auteur["nir"] = Autorisation.nationalId;
					Auteur["nom"] = Autorisation.lastName;
					Auteur["derniere_action"] = Autorisation.lastActionDate;
					Auteur["debut_autorisation"] = Autorisation.startOfAuthorization;
					Auteur["autorisation"] = Autorisation.mode;

					//Informartion particuliere
					switch (Autorisation.nationalIdType)
					{
						//Cas d'un PS Physique
						case "1.2.250.1.71.4.2.1":
							Auteur["nir_type"] = "PS";
							Auteur["prenom"] = Autorisation.firstName;
							// Only the first speciality code and label are kept; with none, they
							// are null.
							Auteur["specialite"] = Autorisation.codeSpeciality?.Length > 0 ? Autorisation.codeSpeciality[0] : null;
							Auteur["specialite_libelle"] = Autorisation.libSpeciality?.Length > 0 ? Autorisation.libSpeciality[0] : null;
							Auteur["medecin_traitant"] = false;

							//Teste les droit PS speciaux
							if (Autorisation.specificRight != null)
							{
								// medecin_traitant starts false and is set true only if an MT role
								// appears among the specific rights.
								foreach (roleType Droit in Autorisation.specificRight)
								{
									switch (Droit)
									{
										case roleType.MT:
											Auteur["medecin_traitant"] = true;
											break;
									}
								}
							}
							break;
						//Cas d'une Structure
						case "1.2.250.1.71.4.2.2":
							// Structures get no first name or speciality; any other identifier
							// type gets no nir_type at all.
							Auteur["nir_type"] = "STRUCTURE";
							break;
					}

					//Ajoute l'autheur a la liste
					ListeAutorisations[i] = Auteur;
				}
			}

			return Sortie;
		}

		/// <summary>
		/// Constructeur par defaut
		/// </summary>
		public TD16_ListerAutorisations()
		{
		}
	}
}
