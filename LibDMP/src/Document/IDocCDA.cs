/*
 * Builds or reads a CDA R2 document and derives from it the XDS-b metadata kept in m_Infos. The
 * building constructor stores the header data in m_InfosCDA and writes the header from it. It then
 * adds a component node under the root, lets the subclass write the body there and adjust the
 * header, and last fills m_Infos. The reading constructor goes the other way: it rebuilds a
 * reduced m_InfosCDA from the existing header, hands the component node to the subclass and fills
 * m_Infos from that reduced data. Every abstract or virtual step runs inside the base constructor,
 * before any subclass constructor body.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LibDMP.Tools;

namespace LibDMP.Document
{
	/// <summary>
	/// Document CDA R2 : l'en-tête commun (patient, auteurs, responsable, acte, rencontre)
	/// construit depuis les informations de GenerationInfosCDA, le corps étant celui de la
	/// classe dérivée. Infos reçoit les clés que lisent les métadonnées XDS-b.
	/// </summary>
	public abstract class IDocCDA : IDocument
	{
		/// <summary>
		/// Id roots written by CreerEntete: OID_NIR for people (authors, legal authenticator,
		/// performer), OID_STRUCTURE for organizations, and OID_INSA and OID_INSC for the patient's
		/// insa and insc identifiers.
		/// </summary>
		protected const string OID_NIR = "1.2.250.1.71.4.2.1";
		protected const string OID_STRUCTURE = "1.2.250.1.71.4.2.2";
		protected const string OID_INSA = "1.2.250.1.213.1.4.1";
		protected const string OID_INSC = "1.2.250.1.213.1.4.2";

		/// <summary>
		/// Les informations d'en-tête du CDA
		/// </summary>
		protected Entite m_InfosCDA;

		/// <summary>
		/// Le noeud component qui porte le corps
		/// </summary>
		protected XmlNode m_NoeudCorps;

		/// <summary>
		/// Crée le document : en-tête depuis Infos, corps depuis Args
		/// </summary>
		public IDocCDA(Entite Infos, params object[] Args)
			: base((Entite)null)
		{
			// Has to be set before CreerEntete, which reads every header value from it.
			m_InfosCDA = Infos;
			XmlNode Racine = CreerEntete();
			m_NoeudCorps = m_Doc.CreerNoeud("component", Racine);
			// Called before the subclass constructor body has run, so CreerCorps can rely only on
			// Args and the subclass's field initializers.
			CreerCorps(m_NoeudCorps, Args);
			// Comes after the body exists, so a subclass can change the header based on what it
			// wrote in the body.
			ModifierEnTete();
			// RemplirInfos reads m_InfosCDA, not the XML, so header changes made in ModifierEnTete
			// reach m_Infos only if they also change m_InfosCDA.
			RemplirInfos();
		}

		/// <summary>
		/// Lit un document CDA existant
		/// </summary>
		public IDocCDA(XmlDoc Doc)
			: base(Doc)
		{
			// Only part of the header is read back (see LireEntete), so the keys that RemplirInfos
			// finds are fewer than for a built document.
			m_InfosCDA = LireEntete();
			m_NoeudCorps = m_Doc.GetNoeudEx("ClinicalDocument/component", null);
			LireCorps(m_NoeudCorps);
			RemplirInfos();
		}

		/// <summary>
		/// Les informations d'en-tête du CDA
		/// </summary>
		public Entite InfosCDA
		{
			get { return m_InfosCDA; }
		}

		public override string GenererOIDExtension()
		{
			return Tools.OID.ExtensionDocument();
		}

		/// <summary>
		/// Subclass hooks. CreerCorps writes the body under the component node using the
		/// constructor's Args, LireCorps parses it from an existing document, and GetTypeCDA
		/// supplies the value stored under type_cda.
		/// </summary>
		protected abstract void CreerCorps(XmlNode Pere, params object[] Args);
		protected abstract void LireCorps(XmlNode Pere);
		protected abstract string GetTypeCDA();

		/// <summary>
		/// Transforme l'en-tête après la création du corps (rien par défaut)
		/// </summary>
		protected virtual void ModifierEnTete()
		{
		}

		/// <summary>
		/// Remplit Infos (les clés des métadonnées XDS-b) depuis l'en-tête
		/// </summary>
		protected virtual void RemplirInfos()
		{
			// If acte_principal is missing, an empty Entite is used, so the act-based keys below
			// take their defaults.
			Entite Acte = m_InfosCDA.GetProp<Entite>("acte_principal", new Entite());
			m_Infos["type_cda"] = GetTypeCDA();
			m_Infos["type_code"] = m_InfosCDA.GetProp<string>("type_doc");
			m_Infos["title"] = m_InfosCDA.GetProp<string>("titre");
			// comment is written only when commentaire exists and is not null; otherwise the key
			// is absent.
			if (m_InfosCDA.GetProp<string>("commentaire", null) != null)
				m_Infos["comment"] = m_InfosCDA.GetProp<string>("commentaire");
			m_Infos["creation_time"] = m_InfosCDA.GetProp<string>("date_document");
			m_Infos["confidentiality_code"] = m_InfosCDA.GetProp<string>("niveau_confidentialite");
			// service_start_time falls back to date_document when the act has no date_debut.
			m_Infos["service_start_time"] = Acte.GetProp<string>("date_debut", m_InfosCDA.GetProp<string>("date_document"));
			if (Acte.Contient("fin_acte"))
				m_Infos["service_stop_time"] = Acte.GetProp<string>("fin_acte");
			// May be stored as null. For a document that was read back it always is, because
			// LireEntete stores no cadre_exercice.
			m_Infos["practice_setting_code"] = Acte.GetProp<string>("cadre_exercice", null);
			// Taken from the encounter code, or null when rencontre or its code is absent.
			m_Infos["healthcare_facility_type_code"] = m_InfosCDA.GetProp<Entite>("rencontre", new Entite()).GetProp<string>("code", null);
			// Both flags are copied only when present, so an absent flag is distinct from false.
			if (m_InfosCDA.Contient("visible_patient"))
				m_Infos["visible_patient"] = m_InfosCDA.GetProp<bool>("visible_patient");
			if (m_InfosCDA.Contient("masque_ps"))
				m_Infos["masque_ps"] = m_InfosCDA.GetProp<bool>("masque_ps");
		}

		/// <summary>
		/// Construit l'en-tête CDA et renvoie la racine ClinicalDocument
		/// </summary>
		private XmlNode CreerEntete()
		{
			XmlNode Racine = m_Doc.CreerNoeud("ClinicalDocument", null);
			Ajouter(Racine, "typeId", "root", "2.16.840.1.113883.1.3", "extension", "POCD_HD000040");
			Ajouter(Racine, "templateId", "root", "1.2.250.1.213.1.1.1.1");
			// OID is the document's own identifier, the same one that DocSignature's manifest
			// references through urn:oid.
			Ajouter(Racine, "id", "root", OID);

			string TypeDoc = m_InfosCDA.GetProp<string>("type_doc");
			// type_doc is looked up in the typeCode table, which supplies its code system
			// (Type.OID) and display name (Type.Val).
			TableNomenclature.Champ Type = Nomenclature.Tables["typeCode"][TypeDoc, false];
			Ajouter(Racine, "code", "code", TypeDoc, "codeSystem", Type.OID, "displayName", Type.Val);
			m_Doc.CreerNoeud("title", Racine).InnerText = m_InfosCDA.GetProp<string>("titre");
			Ajouter(Racine, "effectiveTime", "value", m_InfosCDA.GetProp<string>("date_document"));
			Ajouter(Racine, "confidentialityCode", "code", m_InfosCDA.GetProp<string>("niveau_confidentialite"), "codeSystem", "2.16.840.1.113883.5.25");
			Ajouter(Racine, "languageCode", "code", System.Globalization.CultureInfo.CurrentCulture.Name);

			// Patient (le premier de la liste)
			Entite Patient = m_InfosCDA.GetProp<Entite>("patients").GetProp<Entite>("0");
			// Only the entry under key 0 of patients is written; any further patients are ignored.
			XmlNode PatientRole = m_Doc.CreerNoeud("patientRole", m_Doc.CreerNoeud("recordTarget", Racine));
			// insa and insc are independent: none, one or both may be written, each as its own id.
			if (Patient.Contient("insa"))
				Ajouter(PatientRole, "id", "root", OID_INSA, "extension", Patient.GetProp<string>("insa"));
			if (Patient.Contient("insc"))
				Ajouter(PatientRole, "id", "root", OID_INSC, "extension", Patient.GetProp<string>("insc"));
			XmlNode NoeudPatient = m_Doc.CreerNoeud("patient", PatientRole);
			// CreerNom returns the name node so that the birth name can be added inside it.
			XmlNode Nom = CreerNom(NoeudPatient, Patient);
			if (Patient.Contient("nom_naissance"))
			{
				// The birth name becomes a further family element in the same name, marked with
				// qualifier BR.
				XmlNode NomNaissance = m_Doc.CreerNoeud("family", Nom);
				m_Doc.SetAttribut(NomNaissance, "qualifier", "BR");
				NomNaissance.InnerText = Patient.GetProp<string>("nom_naissance");
			}
			Ajouter(NoeudPatient, "administrativeGenderCode", "code", Patient.GetProp<string>("sexe"), "codeSystem", "2.16.840.1.113883.5.1");
			Ajouter(NoeudPatient, "birthTime", "value", Patient.GetProp<string>("date_naissance"));

			// Auteurs
			foreach (KeyValuePair<string, object> Item in m_InfosCDA.GetProp<Entite>("auteurs").Map)
			{
				// Every value in the Map of auteurs must be an Entite, or this cast throws
				// InvalidCastException. Each one produces a separate author.
				Entite Auteur = (Entite)Item.Value;
				XmlNode NoeudAuteur = m_Doc.CreerNoeud("author", Racine);
				// The author time is the document date.
				Ajouter(NoeudAuteur, "time", "value", m_InfosCDA.GetProp<string>("date_document"));
				XmlNode Assigned = m_Doc.CreerNoeud("assignedAuthor", NoeudAuteur);
				// nir is written for every author; specialite is optional.
				Ajouter(Assigned, "id", "root", OID_NIR, "extension", Auteur.GetProp<string>("nir"));
				if (Auteur.Contient("specialite"))
					Ajouter(Assigned, "code", "code", Auteur.GetProp<string>("specialite"));
				CreerNom(m_Doc.CreerNoeud("assignedPerson", Assigned), Auteur);
				CreerStructure(Assigned, "representedOrganization", Auteur);
			}

			// Structure gardienne du document : celle du responsable
			Entite Responsable = m_InfosCDA.GetProp<Entite>("responsable");
			// Responsable is used twice: its organization becomes the custodian, and below it is
			// the legal authenticator with signature code S.
			CreerStructure(m_Doc.CreerNoeud("assignedCustodian", m_Doc.CreerNoeud("custodian", Racine)), "representedCustodianOrganization", Responsable);

			XmlNode Legal = m_Doc.CreerNoeud("legalAuthenticator", Racine);
			Ajouter(Legal, "time", "value", m_InfosCDA.GetProp<string>("date_document"));
			Ajouter(Legal, "signatureCode", "code", "S");
			XmlNode Entity = m_Doc.CreerNoeud("assignedEntity", Legal);
			Ajouter(Entity, "id", "root", OID_NIR, "extension", Responsable.GetProp<string>("nir"));
			CreerNom(m_Doc.CreerNoeud("assignedPerson", Entity), Responsable);
			CreerStructure(Entity, "representedOrganization", Responsable);

			// Document remplacé
			if (m_InfosCDA.Contient("oid"))
			{
				// An oid key in the header data marks this document as replacing the document with
				// that id (typeCode RPLC).
				XmlNode Relation = m_Doc.CreerNoeud("relatedDocument", Racine);
				m_Doc.SetAttribut(Relation, "typeCode", "RPLC");
				Ajouter(m_Doc.CreerNoeud("parentDocument", Relation), "id", "root", m_InfosCDA.GetProp<string>("oid"));
			}

			// Acte principal
			Entite Acte = m_InfosCDA.GetProp<Entite>("acte_principal");
			// date_debut, nir, the name keys and the structure keys of Acte are all written
			// without a check; only fin_acte is optional.
			XmlNode Evenement = m_Doc.CreerNoeud("serviceEvent", m_Doc.CreerNoeud("documentationOf", Racine));
			XmlNode Periode = m_Doc.CreerNoeud("effectiveTime", Evenement);
			Ajouter(Periode, "low", "value", Acte.GetProp<string>("date_debut"));
			if (Acte.Contient("fin_acte"))
				Ajouter(Periode, "high", "value", Acte.GetProp<string>("fin_acte"));
			XmlNode Executant = m_Doc.CreerNoeud("performer", Evenement);
			m_Doc.SetAttribut(Executant, "typeCode", "PRF");
			XmlNode EntityActe = m_Doc.CreerNoeud("assignedEntity", Executant);
			Ajouter(EntityActe, "id", "root", OID_NIR, "extension", Acte.GetProp<string>("nir"));
			CreerNom(m_Doc.CreerNoeud("assignedPerson", EntityActe), Acte);
			CreerStructure(EntityActe, "representedOrganization", Acte);

			// Rencontre
			Entite Rencontre = m_InfosCDA.GetProp<Entite>("rencontre");
			// Both date_debut and code of Rencontre are written; the same code feeds
			// healthcare_facility_type_code in RemplirInfos.
			XmlNode Encounter = m_Doc.CreerNoeud("encompassingEncounter", m_Doc.CreerNoeud("componentOf", Racine));
			Ajouter(m_Doc.CreerNoeud("effectiveTime", Encounter), "low", "value", Rencontre.GetProp<string>("date_debut"));
			Ajouter(m_Doc.CreerNoeud("healthCareFacility", m_Doc.CreerNoeud("location", Encounter)), "code", "code", Rencontre.GetProp<string>("code"));

			return Racine;
		}

		/// <summary>
		/// Relit les informations d'en-tête d'un document CDA existant
		/// </summary>
		private Entite LireEntete()
		{
			// Rebuilds only type_doc, titre, date_document, niveau_confidentialite, acte_principal
			// (its dates) and rencontre (its code). Patients, authors and responsable are not read
			// back.
			Entite Infos = new Entite();
			Infos["type_doc"] = m_Doc.GetAttributEx("ClinicalDocument/code@code", null);
			// The title is taken from element text; the other keys come from attribute values.
			Infos["titre"] = m_Doc.GetNoeudEx("ClinicalDocument/title", null).InnerText;
			Infos["date_document"] = m_Doc.GetAttributEx("ClinicalDocument/effectiveTime@value", null);
			Infos["niveau_confidentialite"] = m_Doc.GetAttributEx("ClinicalDocument/confidentialityCode@code", null);

			Entite Acte = new Entite();
			Acte["date_debut"] = m_Doc.GetAttributEx("ClinicalDocument/documentationOf/serviceEvent/effectiveTime/low@value", null);
			// fin_acte is set only when a high element exists, mirroring how CreerEntete writes
			// it.
			if (m_Doc.GetNoeud("ClinicalDocument/documentationOf/serviceEvent/effectiveTime/high", null) != null)
				Acte["fin_acte"] = m_Doc.GetAttributEx("ClinicalDocument/documentationOf/serviceEvent/effectiveTime/high@value", null);
			Infos["acte_principal"] = Acte;

			Entite Rencontre = new Entite();
			Rencontre["code"] = m_Doc.GetAttributEx("ClinicalDocument/componentOf/encompassingEncounter/location/healthCareFacility/code@code", null);
			Infos["rencontre"] = Rencontre;
			return Infos;
		}

		/// <summary>
		/// Nom d'une personne : prénoms (séparés par ';') puis nom
		/// </summary>
		private XmlNode CreerNom(XmlNode Pere, Entite Personne)
		{
			// Given names come from prenoms when present (any type, through ToString), otherwise
			// from prenom. For example, A;B gives two given elements, A and B, and A;;B also gives
			// an empty given between them.
			XmlNode Nom = m_Doc.CreerNoeud("name", Pere);
			string Prenoms = Personne.Contient("prenoms") ? Personne.GetProp("prenoms").ToString() : Personne.GetProp<string>("prenom");
			foreach (string Prenom in Prenoms.Split(';'))
				m_Doc.CreerNoeud("given", Nom).InnerText = Prenom;
			m_Doc.CreerNoeud("family", Nom).InnerText = Personne.GetProp<string>("nom");
			return Nom;
		}

		/// <summary>
		/// Writes an organization element named NomNoeud, with an id (root OID_STRUCTURE, extension
		/// id_structure) and a name (nom_structure). It serves the authors, custodian, legal
		/// authenticator and performer.
		/// </summary>
		private void CreerStructure(XmlNode Pere, string NomNoeud, Entite Infos)
		{
			XmlNode Structure = m_Doc.CreerNoeud(NomNoeud, Pere);
			Ajouter(Structure, "id", "root", OID_STRUCTURE, "extension", Infos.GetProp<string>("id_structure"));
			m_Doc.CreerNoeud("name", Structure).InnerText = Infos.GetProp<string>("nom_structure");
		}

		/// <summary>
		/// Ajoute un noeud avec ses attributs (nom, valeur, nom, valeur ...)
		/// </summary>
		private XmlNode Ajouter(XmlNode Pere, string Nom, params string[] Attributs)
		{
			XmlNode Noeud = m_Doc.CreerNoeud(Nom, Pere);
			// Attributs holds name and value pairs. A trailing name without a value is skipped, so
			// root, X, extension sets only root.
			for (int i = 0; i + 1 < Attributs.Length; i += 2)
				m_Doc.SetAttribut(Noeud, Attributs[i], Attributs[i + 1]);
			return Noeud;
		}
	}
}
