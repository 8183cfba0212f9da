/*
 * Builds an ebXML registry SubmitObjectsRequest for an XDS.b submission from a patient entity,
 * submission info and an array of documents. createXDSb first builds the submission-set package
 * from AS data, then turns each document into an ExtrinsicObjectType. CDA documents go through
 * GenerationFromDocCDA and signature documents through GenerationFromDocSignature. It links each
 * entry to the package with associations and writes package, entries and associations into one
 * object list. The private create* helpers build the caret-separated patient, author and
 * institution strings and wrap the repeated construction of slots, classifications, external
 * identifiers and localized strings, with codes, labels and coding-scheme OIDs looked up in
 * Nomenclature.Tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibDMP.Tools;
using LibDMP.Document;
using LibDMP.DocumentRegistryService;
using LibDMP.Trace_Exception;

namespace LibDMP.XDSb
{
    /// <summary>
    /// Has no fields and only static methods, so each createXDSb call builds a fresh request from
    /// its arguments and the static sources it reads (AS, OID, Nomenclature, the clock and the
    /// current culture).
    /// </summary>
    internal class CreerXDSbRegistry
    {
        /// <summary>
        /// Returns the request and hands back through LotOID the same value written as the
        /// package's XDSSubmissionSet.uniqueId, so the caller can refer to the submission later.
        /// Infos supplies only the optional title and description. Throws ExceptionsDMP when an
        /// element of TabDocs is neither derived from IDocCDA nor exactly a DocSignature; that
        /// check runs element by element, so it happens after earlier entries were already built.
        /// </summary>
        public static SubmitObjectsRequest createXDSb(Entite Patient, Entite Infos, IDocument[] TabDocs, out string LotOID)
        {
            // Computed before anything else because the value serves twice: as the out parameter
            // and as the ei24 external identifier of the package.
            LotOID = OID.Complet(OID.ExtensionLotSoumission());
            // Built once from Patient and shared by the package's patientId identifier and by any
            // signature entry, so both carry the same identifier string.
            string xdsPatientIDDoc = createStrPatientID(Patient);

            //Création de la requete registry
            SubmitObjectsRequest registry = new SubmitObjectsRequest();

            //generation du lot de soumission

            RegistryPackageType soumission = new RegistryPackageType();
            // "SubmissionSet" is a symbolic id reused below as classifiedObject, registryObject,
            // association source or target and as the prefix of external identifier ids; changing
            // it here means changing every one of those literals.
            soumission.id = "SubmissionSet";
            // Only one slot is set on the package; its value is whatever
            // Time.getConcatenatedActualTime returns at build time, passed through without
            // reformatting.
            soumission.Slot = new SlotType1[] { createSlot("submissionTime", LibDMP.Tools.Time.getConcatenatedActualTime()) };

            // Name and Description are set only when the keys exist in Infos; otherwise the
            // package is sent without them.
            if (Infos.Contient("titre"))
                soumission.Name = createInternationalStringType(Infos.GetProp<string>("titre"), "FR", "UTF8");

            if (Infos.Contient("description"))
                soumission.Description = createInternationalStringType(Infos.GetProp<string>("description"), "FR", "UTF8");

            //Constitution des slots Auteur du lot
            SlotType1 Slot_authorPerson = createSlot("authorPerson", createStrAuthorPerson(AS.Infos));
            SlotType1 Slot_authorSpecialty = createSlot("authorSpecialty", createStrAuthorSpeciality(AS.SpecialiteAuteur));
            SlotType1 Slot_authorInstitution = createSlot("authorInstitution", createStrAuthorInstitution(AS.Situation));

            // Uses createClassificationScheme directly rather than createClassification, so this
            // id stays "cla55" without the "SubmissionSet-" prefix that createClassification adds;
            // nodeRepresentation is the empty string.
            ClassificationType class_authorOfSubmissionSet = createClassificationScheme("urn:uuid:a7058bb9-b4e4-4307-ba5b-e3f0ab85e12d", "SubmissionSet", "cla55", "");
            class_authorOfSubmissionSet.Slot = new SlotType1[] { Slot_authorPerson, Slot_authorSpecialty, Slot_authorInstitution };

            // The code comes from AS.Situation's secteur_activite; the same code keys the
            // contentTypeCode table, whose entry gives both the codingScheme OID slot and the
            // localized Name.
            ClassificationType class_contentTypeCode = createClassificationScheme("urn:uuid:aa543740-bdda-424e-8c96-df4873be8500", "SubmissionSet", "cla56", AS.Situation.GetProp<string>("secteur_activite"));
            class_contentTypeCode.Slot = new SlotType1[] { createSlot("codingScheme", Nomenclature.Tables["contentTypeCode"][AS.Situation.GetProp<string>("secteur_activite"), false].OID) };
            class_contentTypeCode.Name = createInternationalStringType(Nomenclature.Tables["contentTypeCode"][AS.Situation.GetProp<string>("secteur_activite"), false].Val, "FR", "UTF8");

            // Unlike the two classifications above, this one sets classificationNode instead of
            // classificationScheme, and passes null so no nodeRepresentation is written.
            ClassificationType class_LotSubmissionSet = createClassificationNode("urn:uuid:a54d6aa5-d40d-43f9-88c5-b4633d873bdd", "SubmissionSet", "cla57", null);

            soumission.Classification = new ClassificationType[] { class_authorOfSubmissionSet, class_contentTypeCode, class_LotSubmissionSet };

            // IMPORTANT !!! On choisit une racine d'identifiant systeme et on génère un UID pour le lot de soumission

            soumission.ExternalIdentifier = new ExternalIdentifierType[] {
                createExternalIdentifier("ei22", "urn:uuid:6b5aea1a-874d-4603-a4bc-96a0a7b38446", "SubmissionSet", xdsPatientIDDoc, "XDSSubmissionSet.patientId"),
                createExternalIdentifier("ei23", "urn:uuid:554ac39e-e3fe-47fe-b233-965d2a147832", "SubmissionSet", OID.Root(), "XDSSubmissionSet.sourceId"),
                createExternalIdentifier("ei24", "urn:uuid:96fdda7c-d067-4183-912e-bf5ee74998a8", "SubmissionSet", LotOID, "XDSSubmissionSet.uniqueId")
            };

            //Création des objets pour les documents et les liens avec les documents
            ExtrinsicObjectType[] TabExtrinsicObjectDoc = new ExtrinsicObjectType[TabDocs.Length];
            // One slot more than the document count: index i holds the HasMember association of
            // document i, and the last index is written only when a DocSignature is met, with its
            // signs association. Example: two documents, one of them a signature, give three
            // associations at indexes 0, 1 and 2.
            AssociationType1[] TabAssociationDoc = new AssociationType1[TabDocs.Length + 1];

            // The position i doubles as the suffix of the association id and as NumDoc, so CDA
            // entries are named "Document0", "Document1" and so on by array position.
            for (uint i = 0; i < TabDocs.Length; i++)
            {
                // The runtime type is tested by derivation from IDocCDA first; only types that
                // fail that test reach the exact-type match on DocSignature below.
                if (TabDocs[i].GetType().IsSubclassOf(typeof(IDocCDA)))
                {
                    TabExtrinsicObjectDoc[i] = GenerationFromDocCDA((IDocCDA)TabDocs[i], i);

                    // HasMember goes from the package to the entry, and its single
                    // SubmissionSetStatus slot is "Original".
                    TabAssociationDoc[i] = createAssociation("urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember", "association" + i, "urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet", TabExtrinsicObjectDoc[i].id, "SubmissionSetStatus", "Original");
                }
                else if (TabDocs[i].GetType() == typeof(DocSignature))
                {
                    // The signature entry takes no patient or author data of its own: it reuses
                    // the package's patient id string and the three author slots built from AS.
                    TabExtrinsicObjectDoc[i] = GenerationFromDocSignature((DocSignature)TabDocs[i], xdsPatientIDDoc, Slot_authorPerson, Slot_authorSpecialty, Slot_authorInstitution);

                    TabAssociationDoc[i] = createAssociation("urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember", "association" + i, "urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", "SubmissionSet", TabExtrinsicObjectDoc[i].id, "SubmissionSetStatus", "Original");
                    // Direction is reversed compared with HasMember: the signature entry is the
                    // source and the package the target. The id is the fixed
                    // "associationSignature" and the slot is always the last index, after every
                    // per-document slot.
                    TabAssociationDoc[TabAssociationDoc.Length - 1] = createAssociation("urn:ihe:iti:2007:AssociationType:signs", "associationSignature", "urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:Association", TabExtrinsicObjectDoc[i].id, "SubmissionSet", "SubmissionSetStatus", "Original");
                }
                else
                    throw new ExceptionsDMP(CodeErreurDMP.XDSb_DocSoumisInvalide, "Le document à la position " + i + " du tableau de document n'est pas du type attendu.");
            }

            //Création du tableau d'objets à soumettre
            uint Taille = (uint)(TabExtrinsicObjectDoc.Length + TabAssociationDoc.Length + 1);
            // Sized as entries plus associations plus one for the package. Example: two documents
            // give 2 + 3 + 1 = 6 elements.
            IdentifiableType[] Content = new IdentifiableType[Taille];

            //Attention ordre de construction : Soumission -> Docs -> Associations
            Taille = 0;
            // Taille, reset just above, now serves as the write cursor, so each of the following
            // loops appends right after the previous one.
            Content[Taille++] = soumission;

            // Entries are copied in TabDocs order, so their position in the list follows the
            // caller's array.
            foreach (IdentifiableType identifiableType_doc in TabExtrinsicObjectDoc)
                Content[Taille++] = identifiableType_doc;

            // Associations follow the entries in index order, the signs association last.
            foreach (IdentifiableType identifiableType_doc in TabAssociationDoc)
                Content[Taille++] = identifiableType_doc;

            //Remplissage de la requete registry
            registry.RegistryObjectList = Content;

            // LotOID was already assigned at the start, so both outputs are complete at this
            // point.
            return registry;
        }


        /// <summary>
        /// Builds one XDS document entry from a CDA document, reading content data (patients,
        /// auteurs, responsable, actes_sup) from InfosCDA and metadata (times, codes, visibility
        /// flags, title, comment) from Infos. NumDoc only shapes the id "Document" + NumDoc, which
        /// every classification and external identifier of the entry uses as classifiedObject or
        /// prefix.
        /// </summary>
        private static ExtrinsicObjectType GenerationFromDocCDA(IDocCDA Document, uint NumDoc)
        {
            //Obligatoire mais pas dans le CDA, pas besoin de l'OID
            string extrinsicID = "Document" + NumDoc;
            Entite Acte = Document.InfosCDA.GetProp<Entite>("acte_principal");

            //Optionnel
            string[] TabStrPatientInfo = null;
            string xdsPatientIDDoc = null;
            // Patient data is optional here: without "patients", TabStrPatientInfo and
            // xdsPatientIDDoc stay null, so no sourcePatientInfo slot is added while the
            // sourcePatientId slot and the ei25 identifier carry a null value.
            if (Document.InfosCDA.Contient("patients"))
            {
                Entite patients = Document.InfosCDA.GetProp<Entite>("patients");
                Entite Patient = patients.GetProp<Entite>("0"); //On prend le 1er patient seulement (celui a la position 0)

                // Must run before the slot count below, which adds one slot only when this array
                // exists.
                TabStrPatientInfo = createTabStrPatientInfo(Patient);

                // Same format as the package's patient id, but built from the document's own first
                // patient rather than from the Patient argument of createXDSb.
                xdsPatientIDDoc = createStrPatientID(Patient);
            }

            //Déclarations des variables pour les auteurs
            //count authorPerson = count authorInstitution = count authorSpecialty = count authorRole = count auteurs
            Entite auteurs = Document.InfosCDA.GetProp<Entite>("auteurs");
            // The array holds one classification per author; NbAuteurs is then reset and reused as
            // the write index inside the loop.
            uint NbAuteurs = (uint)auteurs.Map.Count;
            ClassificationType[] Tab_Classif_Authors = new ClassificationType[NbAuteurs];
            NbAuteurs = 0;

            // Authors are numbered in the Map's enumeration order, which therefore decides which
            // author gets cla58-1, cla58-2 and so on.
            foreach (KeyValuePair<string, object> Auteur in auteurs.Map)
            {
                Entite infosAuteur = (Entite)Auteur.Value;
                uint k = 0;
                // Sized by the author's property count; the first three positions are always
                // filled and a fourth only when a role exists.
                SlotType1[] Authors = new SlotType1[infosAuteur.Map.Count];
                Authors[k++] = createSlot("authorPerson", createStrAuthorPerson(infosAuteur));
                // The specialty code is expanded through the authorSpeciality table into
                // code^label^OID by createStrAuthorSpeciality.
                Authors[k++] = createSlot("authorSpecialty", createStrAuthorSpeciality(infosAuteur.GetProp<string>("specialite")));
                Authors[k++] = createSlot("authorInstitution", createStrAuthorInstitution(infosAuteur));

                // authorRole is the only optional author slot and is written after the three fixed
                // ones.
                if (infosAuteur.Contient("role"))
                    Authors[k++] = createSlot("authorRole", infosAuteur.GetProp<string>("role"));

                // NbAuteurs is already incremented here, so ids run "cla58-1", "cla58-2", and so
                // on (after the entry's id, as every classification of an entry).
                Tab_Classif_Authors[NbAuteurs++] = createClassification("urn:uuid:93606bcf-9494-43ec-9b4e-a7748d1a838d", extrinsicID, "cla58-" + NbAuteurs, "", Authors, null);
            }

            //Auteur légal du document (le responsable de l'acte)

            Entite responsable = Document.InfosCDA.GetProp<Entite>("responsable");
            // The legal authenticator uses the same person format as authors, built from the
            // "responsable" entity of InfosCDA.
            string StrLegalAuthenticator = createStrAuthorPerson(responsable);

            //Slots du document
            uint NbSlots = 7;
            // NbSlots starts from a fixed base and grows by one per optional slot; it is then
            // reset and reused as the write cursor for the array.
            if (Document.Infos.Contient("service_stop_time"))
                NbSlots++;
            if (TabStrPatientInfo != null)
                NbSlots++;

            // The five unconditional slots are written first, then serviceStopTime and
            // sourcePatientInfo in that order when present.
            SlotType1[] Slots = new SlotType1[NbSlots];

            NbSlots = 0;
            // Times are taken as strings from Infos and passed through unchanged, so their format
            // is the caller's responsibility.
            Slots[NbSlots++] = createSlot("creationTime", Document.Infos.GetProp<string>("creation_time"));
            // The language comes from the host's current culture, not from the document; for
            // example a thread running under fr-FR yields "fr-FR".
            Slots[NbSlots++] = createSlot("languageCode", System.Globalization.CultureInfo.CurrentCulture.Name); //CA DOIT ETRE VALABLE POUR TOUS LES DOCUMENTS CDA
            Slots[NbSlots++] = createSlot("serviceStartTime", Document.Infos.GetProp<string>("service_start_time"));
            // Null when the CDA has no "patients" entry, as set above.
            Slots[NbSlots++] = createSlot("sourcePatientId", xdsPatientIDDoc);
            Slots[NbSlots++] = createSlot("legalAuthenticator", StrLegalAuthenticator);

            // Added only when the key exists, mirroring the count increment above.
            if (Document.Infos.Contient("service_stop_time"))
                Slots[NbSlots++] = createSlot("serviceStopTime", Document.Infos.GetProp<string>("service_stop_time"));

            // Holds the PID-5, PID-7 and PID-8 strings built by createTabStrPatientInfo as the
            // values of a single slot.
            if (TabStrPatientInfo != null)
                Slots[NbSlots++] = createSlot("sourcePatientInfo", TabStrPatientInfo);

            //Création du tableau de classification

            uint NbClassifs = (uint)(6 + 1 + auteurs.Map.Count);

            // The actes_sup count is added only when the key exists and its value is non-null; the
            // filling loop below repeats both checks so it writes as many elements as were counted
            // here.
            if (Document.InfosCDA.Contient("actes_sup"))
            {
                Entite Actes = Document.InfosCDA.GetProp<Entite>("actes_sup");

                if (Actes != null)
                    NbClassifs += (uint)Document.InfosCDA.GetProp<Entite>("actes_sup").Map.Count;
            }
            // Counting only tests that the key exists; the filling step further down also tests
            // the flag's value.
            if (Document.Infos.Contient("visible_patient"))
                NbClassifs++;
            if (Document.Infos.Contient("masque_ps"))
                NbClassifs++;
            // The GetProp overload with a null default lets a missing key count as absent; all
            // three values must be present.
            if (Document.Infos.GetProp<string>("event_code", null) != null && Document.Infos.GetProp<string>("event_code_oid", null) != null && Document.Infos.GetProp<string>("event_code_displayname", null) != null)
                NbClassifs++;

            // NbClassifs is reset after sizing and reused as the write cursor, starting with the
            // author classifications.
            ClassificationType[] Classif = new ClassificationType[NbClassifs];
            NbClassifs = 0;

            // Author classifications come first, in the order built in the loop above.
            foreach (ClassificationType class_Author in Tab_Classif_Authors)
                Classif[NbClassifs++] = class_Author;

            //ajout de l'action actuelle (X04 ou X05) dans le codingSheme uniquement pour la CDA
            // classCode = class_X_04/X05

            string TypeCode = Document.Infos.GetProp<string>("type_code");
            // Two-step lookup: type_code keys the X04 table, whose Val is itself a code that keys
            // the classCode table for its label and OID. Example: type_code T maps through X04 to
            // code C, and classCode[C] supplies both the Name and the codingScheme of cla59.
            string CodeX05 = Nomenclature.Tables["X04"][TypeCode, false].Val;
            string LibX05 = Nomenclature.Tables["classCode"][CodeX05, false].Val;
            string OidX05 = Nomenclature.Tables["classCode"][CodeX05, false].OID;

            // classCode therefore comes from the document's type code, while cla65 below uses
            // type_code directly.
            Classif[NbClassifs++] = createClassification("urn:uuid:41a5887f-8865-4c09-adf7-e362475b143a", extrinsicID, "cla59", CodeX05, new SlotType1[] { createSlot("codingScheme", OidX05) }, LibX05);

            // Code, coding-scheme OID and label all come from the caller's confidentiality_code
            // through the confidentialityCode table.
            Classif[NbClassifs++] = createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", extrinsicID, "cla60", Document.Infos.GetProp<string>("confidentiality_code"),
               new SlotType1[] { createSlot("codingScheme", Nomenclature.Tables["confidentialityCode"][Document.Infos.GetProp<string>("confidentiality_code"), false].OID) },
               Nomenclature.Tables["confidentialityCode"][Document.Infos.GetProp<string>("confidentiality_code"), false].Val);

            // Written only when visible_patient exists and is false; it shares the
            // classificationScheme of cla60, so it adds a second confidentiality-type code with a
            // fixed coding scheme and label.
            if (Document.Infos.Contient("visible_patient") && !Document.Infos.GetProp<bool>("visible_patient"))
                Classif[NbClassifs++] = createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", extrinsicID, "cla16", "INVISIBLE_PATIENT",
                       new SlotType1[] { createSlot("codingScheme", "1.2.250.1.213.1.1.4.13") },
                       "Non visible par le patient");

            // Written only when masque_ps exists and is true, under the same scheme and fixed
            // coding scheme as the previous one.
            if (Document.Infos.Contient("masque_ps") && Document.Infos.GetProp<bool>("masque_ps"))
                Classif[NbClassifs++] = createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", extrinsicID, "cla17", "MASQUE_PS",
                       new SlotType1[] { createSlot("codingScheme", "1.2.250.1.213.1.1.4.13") },
                       "Masqué aux professionnels de santé");
            // The three values are re-read here with the same null-default test used for counting,
            // so this element is written exactly when it was counted.
            if (Document.Infos.GetProp<string>("event_code", null) != null && Document.Infos.GetProp<string>("event_code_oid", null) != null && Document.Infos.GetProp<string>("event_code_displayname", null) != null)
                Classif[NbClassifs++] = createClassification("urn:uuid:2c6b8cb7-8b2a-4051-b291-b1ae6a575ef4", extrinsicID, "cla68", Document.Infos.GetProp<string>("event_code"),
                       new SlotType1[] { createSlot("codingScheme", Document.Infos.GetProp<string>("event_code_oid")) },
                       Document.Infos.GetProp<string>("event_code_displayname"));

            // Each extra act becomes its own classification under the same scheme as the event
            // code cla68.
            if (Document.InfosCDA.Contient("actes_sup"))
            {
                Entite Actes = Document.InfosCDA.GetProp<Entite>("actes_sup");

                if (Actes != null)
                {
                    // Numbering here starts at 0 ("cla68-0", "cla68-1"), unlike the author ids
                    // above, which start at 1.
                    uint j = 0;
                    foreach (Entite acte in Actes.Map.Values)
                    {
                        // The coding scheme comes from OID.Acte applied to the act's code_type,
                        // and the label from code_libelle.
                        Classif[NbClassifs++] = createClassification("urn:uuid:2c6b8cb7-8b2a-4051-b291-b1ae6a575ef4", extrinsicID,
                            "cla68-" + (j++),
                            acte.GetProp<string>("code"),
                            new SlotType1[] { createSlot("codingScheme", OID.Acte(acte.GetProp<string>("code_type"))) },
                            acte.GetProp<string>("code_libelle"));
                    }
                }
            }

            // formatCode, healthcareFacilityTypeCode, practiceSettingCode and typeCode follow one
            // pattern: the caller's code is the nodeRepresentation, and the matching Nomenclature
            // table entry gives the codingScheme OID and the Name.
            Classif[NbClassifs++] = createClassification("urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d", extrinsicID, "cla61", Document.Infos.GetProp<string>("format_code"),
               new SlotType1[] { createSlot("codingScheme", Nomenclature.Tables["formatCode"][Document.Infos.GetProp<string>("format_code"), false].OID) },
               Nomenclature.Tables["formatCode"][Document.Infos.GetProp<string>("format_code"), false].Val);

            Classif[NbClassifs++] = createClassification("urn:uuid:f33fb8ac-18af-42cc-ae0e-ed0b0bdb91e1", extrinsicID, "cla63", Document.Infos.GetProp<string>("healthcare_facility_type_code"),
               new SlotType1[] { createSlot("codingScheme", Nomenclature.Tables["healthcareFacilityTypeCode"][Document.Infos.GetProp<string>("healthcare_facility_type_code"), false].OID) },
               Nomenclature.Tables["healthcareFacilityTypeCode"][Document.Infos.GetProp<string>("healthcare_facility_type_code"), false].Val);

            Classif[NbClassifs++] = createClassification("urn:uuid:cccf5598-8b07-4b77-a05e-ae952c785ead", extrinsicID, "cla64", Document.Infos.GetProp<string>("practice_setting_code"),
               new SlotType1[] { createSlot("codingScheme", Nomenclature.Tables["practiceSettingCode"][Document.Infos.GetProp<string>("practice_setting_code"), false].OID) },
               Nomenclature.Tables["practiceSettingCode"][Document.Infos.GetProp<string>("practice_setting_code"), false].Val);

            // Uses type_code as given, whereas cla59 uses the code obtained through X04.
            Classif[NbClassifs++] = createClassification("urn:uuid:f0306f51-975f-434e-a61c-c59651d33983", extrinsicID, "cla65", Document.Infos.GetProp<string>("type_code"),
               new SlotType1[] { createSlot("codingScheme", Nomenclature.Tables["typeCode"][Document.Infos.GetProp<string>("type_code"), false].OID) },
               Nomenclature.Tables["typeCode"][Document.Infos.GetProp<string>("type_code"), false].Val);

            //identifiants externes du doc xds

            ExternalIdentifierType[] ExternalIdentifiers = new ExternalIdentifierType[] { 
                createExternalIdentifier("ei25", "urn:uuid:58a6f841-87b3-4a3e-92fd-a8ffeff98427", extrinsicID, xdsPatientIDDoc, "XDSDocumentEntry.patientId"), 
                createExternalIdentifier("ei26", "urn:uuid:2e82c1f6-a085-4c72-9da3-8640a32e42ab", extrinsicID, Document.OID, "XDSDocumentEntry.uniqueId") };

            //retour d'un objet xds
            return createExtrinsicObject(extrinsicID, "text/xml", "urn:uuid:7edca82f-054d-47f2-a032-9b2a5b5186c1", Slots, Document.Infos.GetProp<string>("title"), Document.Infos.GetProp<string>("comment", null), Classif, ExternalIdentifiers);
        }
        /// <summary>
        /// Builds the entry for a signature document. Its id is the fixed "Signature", so it does
        /// not depend on the document's position. Author data is the AS-based slots passed in
        /// rather than anything read from the signature. Every slot and classification is written
        /// unconditionally, including both visibility codes and the event code, unlike the
        /// conditional handling for CDA entries.
        /// </summary>
        private static ExtrinsicObjectType GenerationFromDocSignature(DocSignature Signature, string xdsPatientIDDoc, SlotType1 Slot_authorPerson, SlotType1 Slot_authorSpecialty, SlotType1 Slot_authorInstitution)
        {
            //Obligatoire mais pas dans le CDA, pas besoin de l'OID

            string extrinsicID = "Signature";

            // A single author classification, so its id is "cla58" without a numeric suffix; it
            // reuses the three slot instances shared with the package.
            ClassificationType class_authorDocument = createClassification("urn:uuid:93606bcf-9494-43ec-9b4e-a7748d1a838d", extrinsicID, "cla58", "", new SlotType1[] { Slot_authorPerson, Slot_authorSpecialty, Slot_authorInstitution }, null);

            // Six fixed slots in a fixed order. The language is read from Infos language_code
            // instead of the current culture, and legalAuthenticator copies the first value of the
            // shared authorPerson slot.
            SlotType1[] Slots = new SlotType1[] {
                      createSlot("creationTime",  Signature.Infos.GetProp<string>("creation_time")) ,
                      createSlot("languageCode",  Signature.Infos.GetProp<string>("language_code")) ,
                      createSlot("serviceStartTime",  Signature.Infos.GetProp<string>("service_start_time")) ,
                      createSlot("sourcePatientId",  xdsPatientIDDoc) ,
                      createSlot("legalAuthenticator",  Slot_authorPerson.ValueList.Value[0]),            
                      createSlot("serviceStopTime",  Signature.Infos.GetProp<string>("service_stop_time")) };

            // classCode = class_X_04
            string TypeCode = Signature.Infos.GetProp<string>("type_code");
            // Same two-step X04 then classCode lookup as for CDA entries.
            string CodeX05 = Nomenclature.Tables["X04"][TypeCode, false].Val;
            string LibX05 = Nomenclature.Tables["classCode"][CodeX05, false].Val;
            string OidX05 = Nomenclature.Tables["classCode"][CodeX05, false].OID;

            // INVISIBLE_PATIENT and MASQUE_PS are always present here regardless of any flag, and
            // the event code reads its three values without defaults.
            ClassificationType[] Classif = new ClassificationType[]{    
                        class_authorDocument,
                        createClassification("urn:uuid:41a5887f-8865-4c09-adf7-e362475b143a", extrinsicID, "cla59", CodeX05, new SlotType1[] { createSlot("codingScheme", OidX05) }, LibX05),
                        createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", extrinsicID, "cla60", Signature.Infos.GetProp<string>("confidentiality_code"),
                                                new SlotType1[]{
                                                    createSlot("codingScheme", Nomenclature.Tables["confidentialityCode"][Signature.Infos.GetProp<string>("confidentiality_code"), false].OID)},
                                                Nomenclature.Tables["confidentialityCode"][Signature.Infos.GetProp<string>("confidentiality_code"), false].Val),
                         createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", extrinsicID, "cla16", "INVISIBLE_PATIENT",
                                                new SlotType1[] { createSlot("codingScheme", "1.2.250.1.213.1.1.4.13")},
                                                "Non visible par le patient"),   
                         createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", extrinsicID, "cla17", "MASQUE_PS",
                                                new SlotType1[] { createSlot("codingScheme", "1.2.250.1.213.1.1.4.13") },
                                                "Masqué aux professionnels de santé"),     
                        createClassification("urn:uuid:2c6b8cb7-8b2a-4051-b291-b1ae6a575ef4", extrinsicID, "cla68", Signature.Infos.GetProp<string>("event_code"),
                                                new SlotType1[] { createSlot("codingScheme", Signature.Infos.GetProp<string>("event_code_oid"))},
                                                Signature.Infos.GetProp<string>("event_code_displayname")),             
                        createClassification("urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d", extrinsicID, "cla61", Signature.Infos.GetProp<string>("format_code"),
                                                new SlotType1[]{
                                                    createSlot("codingScheme", Nomenclature.Tables["formatCode"][Signature.Infos.GetProp<string>("format_code"), false].OID)},
                                                Nomenclature.Tables["formatCode"][Signature.Infos.GetProp<string>("format_code"), false].Val),
                        createClassification("urn:uuid:f33fb8ac-18af-42cc-ae0e-ed0b0bdb91e1", extrinsicID, "cla63", Signature.Infos.GetProp<string>("healthcare_facility_type_code"),
                                                new SlotType1[]{
                                                    createSlot("codingScheme", Nomenclature.Tables["healthcareFacilityTypeCode"][Signature.Infos.GetProp<string>("healthcare_facility_type_code"), false].OID)},
                                                Nomenclature.Tables["healthcareFacilityTypeCode"][Signature.Infos.GetProp<string>("healthcare_facility_type_code"), false].Val),
                        createClassification("urn:uuid:cccf5598-8b07-4b77-a05e-ae952c785ead", extrinsicID, "cla64", Signature.Infos.GetProp<string>("practice_setting_code"),
                                                new SlotType1[]{
                                                    createSlot("codingScheme", Nomenclature.Tables["practiceSettingCode"][Signature.Infos.GetProp<string>("practice_setting_code"), false].OID)},
                                                Nomenclature.Tables["practiceSettingCode"][Signature.Infos.GetProp<string>("practice_setting_code"), false].Val),
                        createClassification("urn:uuid:f0306f51-975f-434e-a61c-c59651d33983", extrinsicID, "cla65", Signature.Infos.GetProp<string>("type_code"),
                                                new SlotType1[]{
                                                    createSlot("codingScheme", Nomenclature.Tables["typeCode"][Signature.Infos.GetProp<string>("type_code"), false].OID)},
                                                Nomenclature.Tables["typeCode"][Signature.Infos.GetProp<string>("type_code"), false].Val)};

            // Same patientId and uniqueId identifiers as a CDA entry; with the 5-argument overload
            // the ids become "Signature-ei25" and "Signature-ei26".
            ExternalIdentifierType[] ExternalIdentifiers = new ExternalIdentifierType[]{
                        createExternalIdentifier("ei25", "urn:uuid:58a6f841-87b3-4a3e-92fd-a8ffeff98427", extrinsicID, xdsPatientIDDoc, "XDSDocumentEntry.patientId"),
                        createExternalIdentifier("ei26", "urn:uuid:2e82c1f6-a085-4c72-9da3-8640a32e42ab", extrinsicID, Signature.OID, "XDSDocumentEntry.uniqueId")
                                                            
            };
            // The description is read from the "commentaire" key, not "comment" as for CDA
            // entries, and without a default.
            return createExtrinsicObject(extrinsicID, "text/xml", "urn:uuid:7edca82f-054d-47f2-a032-9b2a5b5186c1", Slots, Signature.Infos.GetProp<string>("title"), Signature.Infos.GetProp<string>("commentaire"), Classif, ExternalIdentifiers);
        }
        /// <summary>
        /// Returns the sourcePatientInfo values as "PID-n|value" strings in HL7 v2 style. The array
        /// is sized by the patient's property count, and its first three positions hold PID-5,
        /// PID-7 and PID-8. Example: nom "A", prenoms "B;C" and nom_naissance "D" give
        /// "PID-5|A^B^^^^^L~D^^^^^D".
        /// </summary>
        private static string[] createTabStrPatientInfo(Entite Patient)
        {
            // k first carries the array size, then is reset to serve as the write index.
            uint k = (uint)Patient.Map.Count;
            string[] Tab_Info = new string[k];
            k = 0;

            //1er PID-5 : Nom de Naissance
            string InfoPatient = "PID-5|" + Patient.GetProp<string>("nom") + "^" + GetPremierPrenom(Patient.GetProp("prenoms").ToString()) + "^^^^^L";

            //2e PID-5 : Nom utilise (Nom marital)
            if (Patient.Contient("nom_naissance"))
                InfoPatient += "~" + Patient.GetProp<string>("nom_naissance") + "^^^^^D";

            //3e PID-5 : Nom utilise (Nom d'artiste, nom de scene)
            if (Patient.Contient("nom_pseudo"))
                InfoPatient += "~" + Patient.GetProp<string>("nom_pseudo") + "^^^^^S";

            //On rajoute l'info de date de naissance
            Tab_Info[k++] = InfoPatient;
            // The birth date is copied as stored, with no reformatting.
            Tab_Info[k++] = "PID-7|" + Patient.GetProp<string>("date_naissance");
            // Sex is likewise copied as stored after the "PID-8|" prefix.
            Tab_Info[k++] = "PID-8|" + Patient.GetProp<string>("sexe");

            return Tab_Info;
        }
        /// <summary>
        /// Builds the patient identifier in caret-separated form. insa is preferred when present.
        /// Otherwise insc is used, followed by date_calcul_insc or, when that key is missing,
        /// today's local date as yyyyMMdd. Example: insa "123" gives
        /// "123^^^&amp;1.2.250.1.213.1.4.1&amp;ISO^INS-A^^".
        /// </summary>
        private static string createStrPatientID(Entite Patient)
        {
            string xdsPatientIDDoc;

            if (Patient.Contient("insa"))
                xdsPatientIDDoc = Patient.GetProp<string>("insa") + "^^^&1.2.250.1.213.1.4.1&ISO^INS-A^^";
            else
            {
                //Cas d'une IMPORTATION d'INSI uniquement
                // dans ce cas, il faut mettre la date
                xdsPatientIDDoc = Patient.GetProp<string>("insc") + "^^^&1.2.250.1.213.1.4.2&ISO^INS-C^^" + Patient.GetProp<string>("date_calcul_insc", System.DateTime.Now.ToString("yyyyMMdd"));
            }
            // Both branches assign the string, so the value is returned in every case.
            return xdsPatientIDDoc;
        }
        private static string createStrAuthorInstitution(Entite Auteur)
        {
            // Example: nom_structure "S" and id_structure "9" give
            // "S^^^^^&1.2.250.1.71.4.2.2&ISO^IDNST^^^9", with the name first and the identifier in
            // the last component.
            return Auteur.GetProp<string>("nom_structure") + "^^^^^&1.2.250.1.71.4.2.2&ISO^IDNST^^^" + Auteur.GetProp<string>("id_structure");
        }
        private static string createStrAuthorSpeciality(string CodeSpecialite)
        {
            // Looks up the same authorSpeciality entry twice, for its label and its OID, producing
            // code^label^OID.
            return CodeSpecialite + "^" + Nomenclature.Tables["authorSpeciality"][CodeSpecialite, false].Val + "^" + Nomenclature.Tables["authorSpeciality"][CodeSpecialite, false].OID;
        }
        /// <summary>
        /// Builds nir^nom^first given name followed by a fixed tail. prenoms is preferred, taking
        /// its first ';'-separated part; otherwise the single prenom key is used.
        /// </summary>
        private static string createStrAuthorPerson(Entite Auteur)
        {
            string prenom;

            if (Auteur.Contient("prenoms"))
                prenom = GetPremierPrenom(Auteur.GetProp("prenoms").ToString());
            else
                prenom = Auteur.GetProp<string>("prenom");

            //authorPerson : NIR^nom^prenom^...^&1.2.250.1.71.4.2.1&ISO^D^^^IDNPS
            return Auteur.GetProp<string>("nir") + "^" + Auteur.GetProp<string>("nom") + "^" + prenom + "^^^^^^&1.2.250.1.71.4.2.1&ISO^D^^^IDNPS";
        }
        /// <summary>
        /// Returns the part before the first ';', for example "B;C" gives "B"; a string without ';'
        /// is returned unchanged, and a leading ';' yields an empty string.
        /// </summary>
        private static string GetPremierPrenom(string Chaine)
        {
            if (Chaine.Contains(";"))
            {
                string[] tab = Chaine.Split(';');
                return tab[0];
            }
            else
                return Chaine;
        }
        /// <summary>
        /// Every association built here carries exactly one slot, made from slotName and slotValue.
        /// </summary>
        private static AssociationType1 createAssociation(string associationType, string id, string objectType, string sourceObject, string targetObject, string slotName, string slotValue)
        {
            AssociationType1 association = new AssociationType1();
            association.associationType = associationType;
            association.id = id;
            association.objectType = objectType;
            association.sourceObject = sourceObject;
            association.targetObject = targetObject;
            association.Slot = new SlotType1[] { createSlot(slotName, slotValue) };
            return association;
        }
        /// <summary>
        /// Also sets a localized Name to the readable label, such as "XDSDocumentEntry.patientId".
        /// Example: id "ei25" on "Document0" becomes "Document0-ei25".
        /// </summary>
        private static ExternalIdentifierType createExternalIdentifier(string id, string identificationScheme, string registryObject, string value, string name)
        {
            // As for classifications, the id is prefixed with the identified object's.
            ExternalIdentifierType externalIdentifier = createExternalIdentifier(registryObject + "-" + id, identificationScheme, registryObject, value);
            externalIdentifier.Name = createInternationalStringType(name, "FR", "UTF8");
            return externalIdentifier;
        }
        /// <summary>
        /// Sets only the four attributes, with no id prefixing and no Name; the prefix is added by
        /// the overload above.
        /// </summary>
        private static ExternalIdentifierType createExternalIdentifier(string id, string identificationScheme, string registryObject, string value)
        {
            ExternalIdentifierType externalIdentifier = new ExternalIdentifierType();
            externalIdentifier.id = id;
            externalIdentifier.identificationScheme = identificationScheme;
            externalIdentifier.registryObject = registryObject;
            externalIdentifier.value = value;
            return externalIdentifier;
        }
        /// <summary>
        /// slots is stored as the given array reference; authors pass "" as nodeRepresentation,
        /// which is kept because only null is skipped.
        /// </summary>
        private static ClassificationType createClassification(string classificationScheme, string classifiedObject, string id, string nodeRepresentation, SlotType1[] slots, string name)
        {
            // Name is set only when given, so a null name leaves the classification without a
            // Name.
            // The id is prefixed with the classified entry's, so the same classification of two
            // entries of one submission keeps distinct ids ("Document0-cla59", "Signature-cla59").
            ClassificationType classification = createClassificationScheme(classificationScheme, classifiedObject, classifiedObject + "-" + id, nodeRepresentation);
            classification.Slot = slots;
            if (name != null)
                classification.Name = createInternationalStringType(name, "FR", "UTF8");
            return classification;
        }
        /// <summary>
        /// Sets classificationScheme and leaves classificationNode unset; a null nodeRepresentation
        /// is left unset, while an empty string is written.
        /// </summary>
        private static ClassificationType createClassificationScheme(string classificationScheme, string classifiedObject, string id, string nodeRepresentation)
        {
            ClassificationType classification = new ClassificationType();
            classification.classificationScheme = classificationScheme;
            classification.classifiedObject = classifiedObject;
            classification.id = id;
            if (nodeRepresentation != null)
                classification.nodeRepresentation = nodeRepresentation;
            return classification;
        }
        /// <summary>
        /// Same as createClassificationScheme except that the URN goes into classificationNode, the
        /// other way an ebXML classification names its category.
        /// </summary>
        private static ClassificationType createClassificationNode(string classificationNode, string classifiedObject, string id, string nodeRepresentation)
        {
            ClassificationType classification = new ClassificationType();
            classification.classificationNode = classificationNode;
            classification.classifiedObject = classifiedObject;
            classification.id = id;
            if (nodeRepresentation != null)
                classification.nodeRepresentation = nodeRepresentation;
            return classification;
        }
        /// <summary>
        /// A null name leaves the slot unnamed; the values array is stored by reference, not
        /// copied.
        /// </summary>
        private static SlotType1 createSlot(string name, string[] values)
        {
            SlotType1 slot = new SlotType1();
            if (name != null)
                slot.name = name;
            slot.ValueList = new ValueListType();
            slot.ValueList.Value = values;
            return slot;
        }
        /// <summary>
        /// Wraps a single value, null included, into a one-element array.
        /// </summary>
        private static SlotType1 createSlot(string name, string value)
        {
            return createSlot(name, new string[] { value });
        }
        /// <summary>
        /// Always produces exactly one LocalizedString; every caller in this class passes "FR" and
        /// "UTF8".
        /// </summary>
        private static InternationalStringType createInternationalStringType(string value, string lang, string charset)
        {
            InternationalStringType inter = new InternationalStringType();
            inter.LocalizedString = new LocalizedStringType[1];
            inter.LocalizedString[0] = new LocalizedStringType();
            inter.LocalizedString[0].charset = charset;
            inter.LocalizedString[0].lang = lang;
            inter.LocalizedString[0].value = value;
            return inter;
        }
        /// <summary>
        /// Name and Description are always wrapped, so a null title or description still yields a
        /// LocalizedString whose value is null.
        /// </summary>
        private static ExtrinsicObjectType createExtrinsicObject(string id, string mimeType, string objectType, SlotType1[] slots, string name, string description, ClassificationType[] classifications, ExternalIdentifierType[] externalIdentifiers)
        {
            ExtrinsicObjectType extrinsicObject = new ExtrinsicObjectType();
            extrinsicObject.id = id;
            extrinsicObject.mimeType = mimeType;
            extrinsicObject.objectType = objectType;
            extrinsicObject.Slot = slots;
            extrinsicObject.Name = createInternationalStringType(name, "FR", "UTF8");
            extrinsicObject.Description = createInternationalStringType(description, "FR", "UTF8");
            extrinsicObject.Classification = classifications;
            extrinsicObject.ExternalIdentifier = externalIdentifiers;
            return extrinsicObject;
        }
    }
}
