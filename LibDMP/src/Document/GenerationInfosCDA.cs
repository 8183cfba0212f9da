using System;
using LibDMP.Tools;
using LibDMP.Trace_Exception;

namespace LibDMP.Document
{
	/// <summary>
	/// Classe de génération des infos génériques de l'entête CDA
	/// </summary>
	public class GenerationInfosCDA
	{
		/// <summary>
		/// Création des informations géneriques de l'entête d'un document CDA
		/// </summary>
		/// <param name="InfosDoc">Informations spécifiques du document</param>
		/// <param name="InfosPatient">Informations spécifiques du patient</param>
		/// <returns>Informations d'entête au complet</returns>
		public static Entite Generer(Entite InfosDoc, Entite InfosPatient)
		{
			Entite Infos = new Entite();
			// The document date is one second before the current concatenated time, and the same
			// value is reused as the start date of the main act and of the encounter so all three
			// agree.
			DateTime Date = DateTime.ParseExact(Time.getConcatenatedActualTime(), "yyyyMMddHHmmss", null).AddSeconds(-1);
			string DateDebut = Date.ToString("yyyyMMddHHmmss");

			//Informations de base
			Infos["type_doc"] = InfosDoc.GetProp<string>("type_doc");
			Infos["titre"] = InfosDoc.GetProp<string>("titre");
			Infos["date_document"] = DateDebut;
			Infos["commentaire"] = InfosDoc.GetProp<string>("commentaire", null);
			Infos["visible_patient"] = InfosDoc.GetProp<bool>("visible_patient");
			Infos["masque_ps"] = InfosDoc.GetProp<bool>("masque_ps");

			//Callsifié confidentiellement
			Infos["niveau_confidentialite"] = "N";

			//Si il y a un OID dans les propriétés de l'infosDoc, c'est qu'on écrase un doc existant
			if (InfosDoc.Contient("oid"))
			{
				// Passing an oid makes the generated header replace an existing document rather
				// than create a new one.
				Infos["oid"] = InfosDoc.GetProp<string>("oid");
			}

			//Informations sur l'acte principal
			Entite Cadre = new Entite();
			Cadre["date_debut"] = DateDebut;
			// The main act, author and responsible party are all the current user and their
			// situation, taken from AS.
			Cadre["nir"] = AS.Infos.GetProp<string>("nir");
			Cadre["prenoms"] = AS.Infos.GetProp<string>("prenom");
			Cadre["nom"] = AS.Infos.GetProp<string>("nom");
			Cadre["id_structure"] = AS.Situation.GetProp<string>("id_structure");
			Cadre["nom_structure"] = AS.Situation.GetProp<string>("nom_structure");
			Cadre["cadre_exercice"] = InfosDoc.GetProp<string>("cadre_exercice");
			Infos["acte_principal"] = Cadre;
			Infos["actes_sup"] = null;

			//Info sur le patient
			Entite Patients = new Entite();
			Entite Patient = new Entite();
			if (InfosPatient.Contient("insa"))
				Patient["insa"] = InfosPatient.GetProp<string>("insa");
			if (InfosPatient.Contient("insc"))
				Patient["insc"] = InfosPatient.GetProp<string>("insc");
			Patient["prenoms"] = InfosPatient.GetProp<string>("prenom");
			Patient["nom"] = InfosPatient.GetProp<string>("nom_usuel");
			Patient["sexe"] = InfosPatient.GetProp<string>("sexe");
			Patient["date_naissance"] = InfosPatient.GetProp<string>("date_naissance");
			Patient["id_pat"] = InfosPatient.GetProp<string>("id_pat");

			// Patient is stored before nom_naissance is added; this works because the same object
			// is referenced, not copied.
			Patients["0"] = Patient;
			if (InfosPatient.Contient("nom_naissance"))
			{
				Patient["nom_naissance"] = InfosPatient.GetProp<string>("nom_naissance");
			}

			Infos["patients"] = Patients;

			//Information sur l'auteur
			Entite Auteurs = new Entite();
			Entite Auteur = new Entite();
			Auteur["nir"] = AS.Infos.GetProp<string>("nir");
			Auteur["prenoms"] = AS.Infos.GetProp<string>("prenom");
			Auteur["nom"] = AS.Infos.GetProp<string>("nom");
			Auteur["specialite"] = AS.SpecialiteAuteur;
			Auteur["id_structure"] = AS.Situation.GetProp<string>("id_structure");
			Auteur["nom_structure"] = AS.Situation.GetProp<string>("nom_structure");
			Auteurs["0"] = Auteur;
			Infos["auteurs"] = Auteurs;

			//Informations du responsable de l'acte, de la structure ayant rédigée
			Entite Responsable = new Entite();
			Responsable["nir"] = AS.Infos.GetProp<string>("nir");
			Responsable["prenoms"] = AS.Infos.GetProp<string>("prenom");
			Responsable["nom"] = AS.Infos.GetProp<string>("nom");
			Responsable["id_structure"] = AS.Situation.GetProp<string>("id_structure");
			Responsable["nom_structure"] = AS.Situation.GetProp<string>("nom_structure");
			Infos["responsable"] = Responsable;

			//Information sur la rencontre
			Entite Rencontre = new Entite();
			Rencontre["date_debut"] = DateDebut;
			Rencontre["code"] = AS.Situation.GetProp<string>("secteur_activite");
			Infos["rencontre"] = Rencontre;

			return Infos;
		}
	}
}
