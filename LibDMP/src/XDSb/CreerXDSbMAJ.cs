using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using System.Drawing.Imaging;
using LibDMP.DocumentRegistryService;

namespace LibDMP.XDSb {
	/// <summary>
	/// Contient la classe d'encapsulation pour le lancement d'une requête d'envoi des documents de mise à jour.
	/// </summary>
	class CreerXDSbMAJ {

		/// <summary>
		/// Crée le tableau de documents XdsB correspondant aux documents de mise à jour.
		/// </summary>
		/// <param name="Patient">Entité du patient.</param>
		/// <param name="Infos">Entité avec les informations optionnelles</param>
		/// <param name="TabExtrinsic">Tableaux des documents déjà envoyés au DMP</param>
		/// <param name="NumeroVersion">Numero de version du tableau document</param>
		/// <param name="Action">Action a executer</param>
		/// <param name="LotOID">Identifiant du lot</param>
		/// <returns>Objet SbmitObjectRequest complet</returns>
		public static SubmitObjectsRequest createXDSbMAJ(Entite Patient, Entite Infos, IdentifiableType[] TabExtrinsic, int NumeroVersion, string Action, out string LotOID) {
			// The out value is set first so the caller gets the same batch id that is written into
			// the uniqueId identifier below.
			LotOID = OID.Complet(OID.ExtensionLotSoumission());
			string StrPatientId = createStrPatientID(Patient);

			SubmitObjectsRequest Sbm = new SubmitObjectsRequest();

			RegistryPackageType RP = new RegistryPackageType();
			RP.id = "SubmissionSet";
			// Each call takes the current time, so two requests built in a row get different
			// submission times.
			RP.Slot = new SlotType1[1] { createSlot("submissionTime", Time.getConcatenatedActualTime()) };
			// Name and Description are left unset when the optional info lacks "titre" or
			// "description".
			if (Infos.Contient("titre"))
				RP.Name = createInternationalStringType(Infos.GetProp<string>("titre"), "FR", "UTF8");
			if (Infos.Contient("description"))
				RP.Description = createInternationalStringType(Infos.GetProp<string>("description"), "FR", "UTF8");

			// The three author slots read the session state in AS, so a session with its author
			// and situation must already be set.
			SlotType1 SlotAuteurPerson = createSlot("authorPerson", createStrAuthorPerson(AS.Infos));
			SlotType1 SlotAuteurSpecialty = createSlot("authorSpecialty", createStrAuthorSpeciality(AS.SpecialiteAuteur));
			SlotType1 SlotAuteurInstitution = createSlot("authorInstitution", createStrAuthorInstitution(AS.Situation));
			ClassificationType RegistryClass1 = createClassificationScheme("urn:uuid:a7058bb9-b4e4-4307-ba5b-e3f0ab85e12d", "SubmissionSet", "cla55", "");
			RegistryClass1.Slot = new SlotType1[3] { SlotAuteurPerson, SlotAuteurSpecialty, SlotAuteurInstitution };

			// The activity sector is looked up in contentTypeCode three times. Its code, OID and
			// label must all come from the same table entry.
			ClassificationType RegistryClass2 = createClassificationScheme("urn:uuid:aa543740-bdda-424e-8c96-df4873be8500", "SubmissionSet", "cla56", AS.Situation.GetProp<string>("secteur_activite"));
			RegistryClass2.Slot = new SlotType1[1] { createSlot("codingScheme", Nomenclature.Tables["contentTypeCode"][AS.Situation.GetProp<string>("secteur_activite"), false].OID) };
			RegistryClass2.Name = createInternationalStringType(Nomenclature.Tables["contentTypeCode"][AS.Situation.GetProp<string>("secteur_activite"), false].Val, "FR", "UTF8");

			// This classification uses classificationNode rather than classificationScheme and
			// passes no nodeRepresentation, so that attribute stays unset.
			ClassificationType RegistryClass3 = createClassificationNode("urn:uuid:a54d6aa5-d40d-43f9-88c5-b4633d873bdd", "SubmissionSet", "cla57", null);

			RP.Classification = new ClassificationType[3] { RegistryClass1, RegistryClass2, RegistryClass3 };

			RP.ExternalIdentifier = new ExternalIdentifierType[]{createExternalIdentifier("ei22", "urn:uuid:6b5aea1a-874d-4603-a4bc-96a0a7b38446", 
									"SubmissionSet", StrPatientId , "XDSSubmissionSet.patientId"),
								createExternalIdentifier("ei23", "urn:uuid:554ac39e-e3fe-47fe-b233-965d2a147832",
									"SubmissionSet", OID.Root(), "XDSSubmissionSet.sourceId"),
								createExternalIdentifier("ei24", "urn:uuid:96fdda7c-d067-4183-912e-bf5ee74998a8",
									"SubmissionSet", LotOID, "XDSSubmissionSet.uniqueId")};

			// TabExtrinsic must hold at least one document, because every known action reads
			// TabExtrinsic[0].id. For an empty array, indexing throws.
			AssociationType1[] TabAssociationTypes = new AssociationType1[TabExtrinsic.Length + 4];

			// Only masquer, visibilite and test use a HasMember link. Only the first two also
			// append the documents themselves to the request further down.
			if ((Action == "masquer") || (Action == "visibilite")) {
				TabAssociationTypes[0] = createAssociation("urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember", "association" + 1, 
					"urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet",TabExtrinsic[0].id);
				// The postfix increment writes the value the caller passed, not value + 1. The
				// increment only changes the local copy.
				TabAssociationTypes[0].Slot = new SlotType1[] { createSlot("SubmissionSetStatus", "Original"), createSlot("PreviousVersion", (NumeroVersion++).ToString()) };
			}else if(Action == "archiver"){
				// Archiving and unarchiving differ only in the order of the Approved and Archived
				// statuses in the slots.
				TabAssociationTypes[0] = createAssociation("urn:ihe:iti:2010:AssociationType:UpdateAvailabilityStatus", "association" + 1,
					"urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet", TabExtrinsic[0].id);
				TabAssociationTypes[0].Slot = new SlotType1[2] { 
					createSlot("OriginalStatus", "urn:oasis:names:tc:ebxml-regrep:StatusType:Approved"), 
					createSlot("NewStatus", "urn:asip:ci-sis:2010:StatusType:Archived")
				};
			}else if (Action == "dearchiver") {
				TabAssociationTypes[0] = createAssociation("urn:ihe:iti:2010:AssociationType:UpdateAvailabilityStatus", "association" + 1,
					"urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet", TabExtrinsic[0].id);
				TabAssociationTypes[0].Slot = new SlotType1[2] { 
					createSlot("OriginalStatus", "urn:asip:ci-sis:2010:StatusType:Archived"), 
					createSlot("NewStatus", "urn:oasis:names:tc:ebxml-regrep:StatusType:Approved")
				};
			}
			else if (Action == "depublier") {
				TabAssociationTypes[0] = createAssociation("urn:ihe:iti:2010:AssociationType:UpdateAvailabilityStatus", "association" + 1,
					"urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet", TabExtrinsic[0].id);
				// The current status decides the OriginalStatus. Any value other than "actif" or
				// "archive" leaves Slot unset on the association.
				switch ((string)Infos.GetProp("status")) {
					case "actif":
						TabAssociationTypes[0].Slot = new SlotType1[2] { 
							createSlot("OriginalStatus", "urn:oasis:names:tc:ebxml-regrep:StatusType:Approved"), 
							createSlot("NewStatus", "urn:asip:ci-sis:2010:StatusType:Deleted"),
						};
						break;
					case "archive":
						TabAssociationTypes[0].Slot = new SlotType1[2] { 
							createSlot("OriginalStatus", "urn:asip:ci-sis:2010:StatusType:Archived"), 
							createSlot("NewStatus", "urn:asip:ci-sis:2010:StatusType:Deleted"),
						};
						break;
				}
			}
			else if (Action == "test") { 
				TabAssociationTypes[0] = createAssociation("urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember", "association" + 1,
					"urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet",TabExtrinsic[0].id);
				TabAssociationTypes[0].Slot = new SlotType1[] { createSlot("SubmissionSetStatus", "Original"), createSlot("PreviousVersion", (NumeroVersion++).ToString()) };
				TabAssociationTypes[1] = createAssociation("urn:ihe:iti:2007:AssociationType:RPLC", "association" + 2, 
					"urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", TabExtrinsic[0].id, "urn:uuid:6e22550e-2fc2-11e1-913d-00163e587543");
			}
			
			// Total size is one package, plus every association slot, plus one slot per document.
			// For example, 1 document gives 1 + 5 + 1 = 7 entries.
			UInt32 i = (uint) (TabExtrinsic.Length + TabAssociationTypes.Length + 1);
			IdentifiableType[] TabIdentifiable = new IdentifiableType[i];

			i = 0;
			// The submission set is always at index 0, followed by the associations in array
			// order.
			TabIdentifiable[i++] = RP;

			foreach (AssociationType1 Association in TabAssociationTypes)
				TabIdentifiable[i++] = Association;

			// For the other actions, the document slots at the end are left unfilled.
			if ((Action == "masquer") || (Action == "visibilite")) {
				foreach (IdentifiableType Document in TabExtrinsic)
					TabIdentifiable[i++] = Document;
			}

			Sbm.RegistryObjectList = TabIdentifiable;
			return Sbm;
		}

		/// <summary>
		/// Encapsule les informations du patient dans un tableau de chaines de caractère.
		/// </summary>
		/// <param name="Patient">Entité du patient.</param>
		/// <returns>Tableau de chaine contenant les informations du patient.</returns>
		private static string[] createTabStrPatientInfo(Entite Patient) {
			// The array is sized by the number of properties on the patient, but three entries are
			// written. The patient map must therefore hold at least three properties.
			UInt32 i = (uint)Patient.Map.Count;
			string[] TabInfoPatient = new string[i];
						
			i = 0;

			string StrV = "";
			// "nom" and "prenoms" are required, and only the first given name is kept. For
			// example, nom DUPONT and prenoms "JEAN;PAUL" give "PID-5|DUPONT^JEAN^^^^^D".
			StrV = "PID-5" + "|" + Patient.GetProp<string>("nom") + "^" + GetPremierPrenom(Patient.GetProp("prenoms").ToString()) + "^^^^^D";
			// A birth name is appended as a repeat marked L, and a pseudonym as a repeat marked S.
			// Both are separated by '~'.
			if (Patient.Contient("nom_naissance"))
				StrV = StrV + "~" + Patient.GetProp<string>("nom_naissance") + "^^^^^L";
			if (Patient.Contient("nom_pseudo"))
				StrV = StrV + "~" + Patient.GetProp<string>("nom_pseudo") + "^^^^^S";
			TabInfoPatient[i++] = StrV;
			TabInfoPatient[i++] = "PID-7" + "|" + Patient.GetProp<string>("date_naissance");
			TabInfoPatient[i++] = "PID-8" + "|" + Patient.GetProp<string>("sexe");

			return TabInfoPatient;
		}

		/// <summary>
		/// Retourne un string contenant l'ID du patient.
		/// </summary>
		/// <param name="Patient">Entité du patient.</param>
		/// <returns>Chaine contenant l'ID du patient.</returns>
		private static string createStrPatientID(Entite Patient) {
			string StrPatientID;

			// INS-A takes precedence. INS-C is used only when no "insa" property exists.
			if(Patient.Contient("insa"))
				StrPatientID = Patient.GetProp<string>("insa") + "^^^&1.2.250.1.213.1.4.1&ISO^INS-A^^";
			else {
				// The INS-C form ends with its calculation date. When "date_calcul_insc" is
				// absent, today's date in yyyyMMdd is used, for example 20240115.
				StrPatientID = Patient.GetProp<string>("insc") + "^^^&1.2.250.1.213.1.4.2&ISO^INS-C^^"
					+ Patient.GetProp<string>("date_calcul_insc", DateTime.Now.ToString("yyyyMMdd"));
			}
			return StrPatientID;
		}

		/// <summary>
		/// Crée une chaine de caractère contenant automatiquement l'authorInstitution.
		/// </summary>
		/// <param name="Auteur">Entité correspondant à l'auteur.</param>
		/// <returns>Chaine contenant l'authorInstitution.</returns>
		private static string createStrAuthorInstitution(Entite Auteur) {
			return Auteur.GetProp<string>("nom_structure") + "^^^^^&1.2.250.1.71.4.2.2&ISO^IDNST^^^" + Auteur.GetProp<string>("id_structure");
		}

		/// <summary>
		/// Crée une chaine de caractère contenant automatiquement l'authorSpecialty.
		/// </summary>
		/// <param name="CodeSpecialite">Code de spécialité du service.</param>
		/// <returns>Chaine contenant l'authorSpecialty.</returns>
		private static string createStrAuthorSpeciality(string CodeSpecialite) {
			// The specialty code must exist in authorSpeciality. Label and OID are both read from
			// the same entry.
			return CodeSpecialite + "^" + Nomenclature.Tables["authorSpeciality"][CodeSpecialite,false].Val + "^" + Nomenclature.Tables["authorSpeciality"][CodeSpecialite,false].OID;
		}

		/// <summary>
		/// Crée une chaine de caractère contenant automatiquement l'authorPerson.
		/// </summary>
		/// <param name="Auteur">Entité correspondant à l'auteur.</param>
		/// <returns>Chaine contenant l'authorPerson.</returns>
		private static string createStrAuthorPerson(Entite Auteur) {
			string StrPrenom;
			// "prenoms" is preferred, and only its first name is kept. Otherwise the single
			// "prenom" property is used as it stands.
			if (Auteur.Contient("prenoms"))
				StrPrenom = GetPremierPrenom(Auteur.GetProp("prenoms").ToString());
			else
				StrPrenom = Auteur.GetProp<string>("prenom");

			return Auteur.GetProp<string>("nir") + "^" + Auteur.GetProp<string>("nom") + "^" + StrPrenom + "^^^^^^&1.2.250.1.71.4.2.1&ISO^D^^^IDNPS";
		}

		/// <summary>
		/// Renvoie le premier prénom d'une chaine, tout avant le premier séparateur ';'. Si il n''y a pas de ';' dans la chaine, elle est renvoyée entière.
		/// </summary>
		/// <param name="Chaine">Chaine complète contenant les prénoms.</param>
		/// <returns>Chaine ne contenant que le premier prénom.</returns>
		static string GetPremierPrenom(string Chaine) {
			// "A;B;C" gives "A". A string that starts with ';' gives an empty name, and a string
			// without ';' is returned unchanged.
			if (Chaine.Contains(";")) {
				string[] Tab = Chaine.Split(';');
				return Tab[0];
			} else
				return Chaine;
		}

		/// <summary>
		/// Fonction alleger la création d'une association.
		/// </summary>
		/// <param name="associationType">Type d'association</param>
		/// <param name="id">Id de l'association</param>
		/// <param name="objectType">Type de l'objet</param>
		/// <param name="sourceObject">ID de l'objet source</param>
		/// <param name="targetObject">ID de l'objet cible</param>
		/// <returns>Objet AssociationType créé</returns>
		public static AssociationType1 createAssociation(string associationType, string id, string objectType, string sourceObject, string targetObject) { 
			AssociationType1 Association = new AssociationType1();
			Association.associationType = associationType;
			Association.id = id;
			Association.objectType = objectType;
			Association.sourceObject = sourceObject;
			Association.targetObject = targetObject;

			return Association;
		}

		/// <summary>
		/// Fonction alléger la création d'un ExternalIdentifierType avec son nom.
		/// </summary>
		/// <param name="id">Id pour l'élément en cours</param>
		/// <param name="identificationScheme">IdScheme de l'objet a ajouter</param>
		/// <param name="registryObject">Objet registre a ajouter</param>
		/// <param name="value">Valeur</param>
		/// <param name="name">Nom de l'objet a ajouter</param>
		/// <returns>Objet ExternalIdentifierType créé</returns>
		private static ExternalIdentifierType createExternalIdentifier(string id, string identificationScheme, string registryObject, 
			string value, string name) {
			ExternalIdentifierType ExternalIdentifier = createExternalIdentifier(id, identificationScheme, registryObject, value);
			ExternalIdentifier.Name = createInternationalStringType(name, "FR", "UTF8");

			return ExternalIdentifier;
		}

		/// <summary>
		/// Fonction alleger la création d'un ExternalIdentifierType
		/// </summary>
		/// <param name="id">Id pour l'élément en cours</param>
		/// <param name="identificationScheme">IdScheme de l'objet a ajouter</param>
		/// <param name="registryObject">Objet registre a ajouter</param>
		/// <param name="value">Valeur</param>
		/// <returns>Objet ExternalIdentifierType créé</returns>
		private static ExternalIdentifierType createExternalIdentifier(string id, string identificationScheme, string registryObject, string value) {
			ExternalIdentifierType ExternalIdentifier = new ExternalIdentifierType();
			ExternalIdentifier.id = id;
			ExternalIdentifier.identificationScheme = identificationScheme;
			ExternalIdentifier.registryObject = registryObject;
			ExternalIdentifier.value = value;

			return ExternalIdentifier;
			
		}

		/// <summary>
		/// Fonction alleger la création d'un ClassificationType.
		/// </summary>
		/// <param name="classificationScheme">Criterion de classification</param>
		/// <param name="classifiedObject">Objet de classification</param>
		/// <param name="id">Id pour l'élément en cours</param>
		/// <param name="nodeRepresentation">Representation du noeud</param>
		/// <param name="slots">Tableaux de slots</param>
		/// <param name="name">Nom de l'élément en cours</param>
		/// <returns>Objet ClassificationType créé</returns>
		public static ClassificationType createClassification(string classificationScheme, string classifiedObject, string id, string nodeRepresentation,
			SlotType1[] slots, string name) {
			ClassificationType Classification = createClassificationScheme(classificationScheme, classifiedObject, id, nodeRepresentation);
			Classification.Slot = slots;
			// A null name leaves Name unset instead of creating an empty localized string.
			if (name != null)
				Classification.Name = createInternationalStringType(name, "FR", "UTF8");

			return Classification;
		}

		/// <summary>
		/// Fonction alléger la création d'un ClassificationType avec ses références de scheme
		/// </summary>
		/// <param name="classificationScheme">Criterion de classification</param>
		/// <param name="classifiedObject">Objet de classification</param>
		/// <param name="id">Id pour l'élément en cours</param>
		/// <param name="nodeRepresentation">Representation du noeud</param>
		/// <returns></returns>
		public static ClassificationType createClassificationScheme(string classificationScheme, string classifiedObject, string id, string nodeRepresentation) {
			ClassificationType Classification = new ClassificationType();
			Classification.classificationScheme = classificationScheme;
			Classification.classifiedObject = classifiedObject;
			Classification.id = id;
			// A null nodeRepresentation leaves the attribute unset, while an empty string is
			// written as given.
			if (nodeRepresentation != null)
				Classification.nodeRepresentation = nodeRepresentation;

			return Classification;
		}

		/// <summary>
		/// Fonction alléger la création d'un ClassificationType avec ses références de node
		/// </summary>
		/// <param name="classificationNode">Criterion de classification</param>
		/// <param name="classifiedObject">Objet de classification</param>
		/// <param name="id">Id pour l'élément en cours</param>
		/// <param name="nodeRepresentation">Representation du noeud</param>
		/// <returns></returns>
		public static ClassificationType createClassificationNode(string classificationNode, string classifiedObject, string id, string nodeRepresentation) {
			ClassificationType Classification = new ClassificationType();
			Classification.classificationNode = classificationNode;
			Classification.classifiedObject = classifiedObject;
			Classification.id = id;
			if(nodeRepresentation != null)
				Classification.nodeRepresentation = nodeRepresentation;

			return Classification;
		}

		/// <summary>
		/// Fonction alleger la création d'un element Slot pour un seul attribut avec plusieurs valeurs
		/// </summary>
		/// <param name="name">Nom de l'élément en cours</param>
		/// <param name="values">Tableaux des valeurs</param>
		/// <returns>Objet SlotType crée</returns>
		public static SlotType1 createSlot(string name, string[] values) {
			SlotType1 Slot = new SlotType1();
			// A null name leaves the slot without a name attribute.
			if (name != null)
				Slot.name = name;
			Slot.ValueList = new ValueListType();
			Slot.ValueList.Value = values;

			return Slot;
		}

		/// <summary>
		/// Fonction alleger la création d'un element Slot pour un seul attribut
		/// </summary>
		/// <param name="name">Nom de l'élément en cours</param>
		/// <param name="value">Valeur de l'élément</param>
		/// <returns>Objet SlotType crée</returns>
		public static SlotType1 createSlot(string name, string value) {
			return createSlot(name, new string[] { value });
		}

		/// <summary>
		/// Fonction alleger la création d'un minimum complet d'un InternationalString Type
		/// </summary>
		/// <param name="value">Valeur de l'objet</param>
		/// <param name="lang">Langue de l'objet</param>
		/// <param name="charset">Charset de l'objet</param>
		/// <returns>Objet createInternationalStringType crée</returns>
		private static InternationalStringType createInternationalStringType(string value, string lang, string charset) {
			InternationalStringType InternationalString = new InternationalStringType();
			// Exactly one localized string is built, with the language and charset given by the
			// caller.
			InternationalString.LocalizedString = new LocalizedStringType[1];
			InternationalString.LocalizedString[0] = new LocalizedStringType();
			InternationalString.LocalizedString[0].charset = charset;
			InternationalString.LocalizedString[0].lang = lang;
			InternationalString.LocalizedString[0].value = value;

			return InternationalString;
		}

		/// <summary>
		/// Fonction alleger la création d'un Extrinsic Object Type
		/// </summary>
		/// <param name="id">ID de l'element a creer</param>
		/// <param name="mimeType">Type mime du fichier</param>
		/// <param name="objectType">Type d'objet</param>
		/// <param name="slots">Tableaux des slots pour la description du document</param>
		/// <param name="name">Nom du document</param>
		/// <param name="description">Description du document</param>
		/// <param name="classifications">Tableaux des classifications du document</param>
		/// <param name="externalIdentifiers">Tableaux des identifiants externes</param>
		/// <returns>Objet ExtrinsicObjectType crée</returns>
		private static ExtrinsicObjectType createExtrinsicObject(string id, string mimeType, string objectType, SlotType1[] slots,
			string name, string description, ClassificationType[] classifications, ExternalIdentifierType[] externalIdentifiers) {
			ExtrinsicObjectType DocumentEntry = new ExtrinsicObjectType();
			DocumentEntry.id = id;
			DocumentEntry.mimeType = mimeType;
			DocumentEntry.objectType = objectType;
			DocumentEntry.Slot = slots;
			DocumentEntry.Name = createInternationalStringType(name, "FR", "UTF8");
			DocumentEntry.Description = createInternationalStringType(description,"FR","UTF8");
			DocumentEntry.Classification = classifications;
			DocumentEntry.ExternalIdentifier = externalIdentifiers;

			return DocumentEntry;
		}

	}
}
