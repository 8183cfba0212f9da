// Stands in for the national DMP's XDS.b document registry and repository: documents stored with
// their metadata (ProvideAndRegisterDocumentSet-b, with the replacement association RPLC), found
// by stored query (FindDocuments, FindSubmissionSets, GetAssociations, GetDocuments), retrieved
// (RetrieveDocumentSet) and updated (UpdateDocumentSet: a new version of a document's metadata,
// or its status changed: archived, approved again, deleted). A refusal is a Failure status with
// its RegistryErrorList.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using LibDMP.DocumentRegistryService;
using LibDMP.DocumentRepositoryService;
using ReponseRegistre = LibDMP.DocumentRegistryService.RegistryResponseType;
using ReponseDepot = LibDMP.DocumentRepositoryService.RegistryResponseType;

namespace DMPServer
{
    public partial class Services
    {
        public const string SCHEMA_PATIENT_LOT = "urn:uuid:6b5aea1a-874d-4603-a4bc-96a0a7b38446";
        public const string SCHEMA_PATIENT_DOC = "urn:uuid:58a6f841-87b3-4a3e-92fd-a8ffeff98427";
        public const string SCHEMA_UNIQUEID_DOC = "urn:uuid:2e82c1f6-a085-4c72-9da3-8640a32e42ab";
        public const string SCHEMA_TYPE_CODE = "urn:uuid:f0306f51-975f-434e-a61c-c59651d33983";
        public const string SCHEMA_CONFIDENTIALITE = "urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f";
        public const string SCHEMA_AUTEUR = "urn:uuid:93606bcf-9494-43ec-9b4e-a7748d1a838d";

        public const string APPROUVE = "urn:oasis:names:tc:ebxml-regrep:StatusType:Approved";
        public const string OBSOLETE = "urn:oasis:names:tc:ebxml-regrep:StatusType:Deprecated";
        public const string ARCHIVE = "urn:asip:ci-sis:2010:StatusType:Archived";
        public const string SUPPRIME = "urn:asip:ci-sis:2010:StatusType:Deleted";

        public const string SUCCES = "urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:Success";
        public const string ECHEC = "urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:Failure";
        public const string GRAVITE_ERREUR = "urn:oasis:names:tc:ebxml-regrep:ErrorSeverityType:Error";

        public const string HAS_MEMBER = "urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember";
        public const string RPLC = "urn:ihe:iti:2007:AssociationType:RPLC";
        public const string SIGNE = "urn:ihe:iti:2007:AssociationType:signs";
        public const string MAJ_STATUT = "urn:ihe:iti:2010:AssociationType:UpdateAvailabilityStatus";

        public const string FIND_DOCUMENTS = "urn:uuid:14d4debf-8f97-4251-9a74-a90016b0af0d";
        public const string FIND_SUBMISSION_SETS = "urn:uuid:f26abbcb-ac74-4422-8a30-edb644bbc1a9";
        public const string GET_ASSOCIATIONS = "urn:uuid:a7ae438b-4bc2-4642-93e9-be891f7bb155";
        public const string GET_DOCUMENTS = "urn:uuid:5c4f972b-d56b-40ac-a5fc-c8ca9b40b9d4";

        /// <summary>The repository's unique id, as TD32 asks for it.</summary>
        public const string DEPOT = "1.2.250.1.213.4.1.1.1.2";

        /// <summary>Submission sets, documents and associations, in the order stored.</summary>
        private readonly List<RegistryObjectType> Registre = new List<RegistryObjectType>();
        /// <summary>The record each registry object belongs to.</summary>
        private readonly Dictionary<string, string> PatientDe = new Dictionary<string, string>();
        /// <summary>Document contents by unique id.</summary>
        private readonly Dictionary<string, byte[]> Contenus = new Dictionary<string, byte[]>();

        /// <summary>
        /// ProvideAndRegisterDocumentSet-b: each document of the batch with its metadata, for an
        /// open record the professional is authorised on; RPLC makes the replaced document
        /// deprecated.
        /// </summary>
        public ReponseDepot Enregistrer(ProvideAndRegisterDocumentSetRequestType Requete, Jeton J)
        {
            RegistryObjectType[] Objets = ObjetsSoumis(Requete.SubmitObjectsRequest);
            RegistryPackageType Lot = Objets.OfType<RegistryPackageType>().FirstOrDefault();
            string Cle;
            List<RegistryError> Erreurs = ControlerLot(Lot, J, out Cle);

            Dictionary<string, byte[]> Pieces = new Dictionary<string, byte[]>();
            foreach (ProvideAndRegisterDocumentSetRequestTypeDocument Piece in Requete.Document ?? new ProvideAndRegisterDocumentSetRequestTypeDocument[0])
            {
                if (Piece != null && Piece.id != null)
                    Pieces[Piece.id] = Piece.Value ?? new byte[0];
            }
            ExtrinsicObjectType[] Fiches = Objets.OfType<ExtrinsicObjectType>().ToArray();
            List<ExtrinsicObjectType> Remplaces = new List<ExtrinsicObjectType>();
            if (Erreurs.Count == 0)
            {
                HashSet<string> Vus = new HashSet<string>();
                foreach (ExtrinsicObjectType F in Fiches)
                {
                    string UniqueId = Identifiant(F, SCHEMA_UNIQUEID_DOC);
                    if (Identifiants.DepuisCX(Identifiant(F, SCHEMA_PATIENT_DOC)) != Cle)
                        Erreurs.Add(Erreur("XDSPatientIdDoesNotMatch", "L'identifiant du patient du document diffère de celui du lot", F.id));
                    if (string.IsNullOrEmpty(UniqueId))
                        Erreurs.Add(Erreur("XDSRegistryMetadataError", "Identifiant unique du document absent", F.id));
                    else if (Contenus.ContainsKey(UniqueId) || !Vus.Add(UniqueId))
                        Erreurs.Add(Erreur("XDSDuplicateUniqueIdInRegistry", "Un document porte déjà l'identifiant unique " + UniqueId, F.id));
                    if (!Pieces.ContainsKey(F.id))
                        Erreurs.Add(Erreur("XDSMissingDocument", "Contenu du document absent du lot", F.id));
                }
                foreach (string Id in Pieces.Keys.Where(id => !Fiches.Any(f => f.id == id)))
                    Erreurs.Add(Erreur("XDSMissingDocumentMetadata", "Métadonnées du document absentes du lot", Id));
                foreach (AssociationType1 A in Objets.OfType<AssociationType1>().Where(a => a.associationType == RPLC))
                {
                    ExtrinsicObjectType Parent = FichesDe(Cle).FirstOrDefault(f => f.id == A.targetObject);
                    if (Parent == null || Parent.status != APPROUVE)
                        Erreurs.Add(Erreur("XDSRegistryMetadataError", "Le document à remplacer est introuvable ou n'est pas le document actif", A.targetObject));
                    else
                        Remplaces.Add(Parent);
                }
            }
            if (Erreurs.Count > 0)
                return new ReponseDepot { status = ECHEC, RegistryErrorList = new RegistryErrorList { RegistryError = Erreurs.ToArray() } };

            // Every object gets its entry UUID, and the references follow.
            Dictionary<string, string> Ids = new Dictionary<string, string>();
            foreach (RegistryObjectType O in Objets)
                Ids[O.id ?? ""] = NouvelUuid();
            foreach (ExtrinsicObjectType F in Fiches)
            {
                byte[] Contenu = Pieces[F.id];
                string UniqueId = Identifiant(F, SCHEMA_UNIQUEID_DOC);
                F.VersionInfo = new VersionInfoType { versionName = "1" };
                List<SlotType1> Slots = new List<SlotType1>((F.Slot ?? new SlotType1[0]).Where(s => s != null));
                Slots.Add(Slot("size", Contenu.Length.ToString()));
                Slots.Add(Slot("hash", BitConverter.ToString(SHA1.Create().ComputeHash(Contenu)).Replace("-", "").ToLowerInvariant()));
                Slots.Add(Slot("repositoryUniqueId", DEPOT));
                F.Slot = Slots.ToArray();
                Contenus[UniqueId] = Contenu;
            }
            Ranger(Objets, Ids, Cle);
            foreach (ExtrinsicObjectType Parent in Remplaces)
                Parent.status = OBSOLETE;
            Dossiers[Cle].DernierAjout = Dossiers[Cle].DerniereModification = Maintenant();
            return new ReponseDepot { status = SUCCES };
        }

        /// <summary>
        /// UpdateDocumentSet: HasMember to a document's new metadata (its previous version named),
        /// or UpdateAvailabilityStatus from its current status to another.
        /// </summary>
        public ReponseRegistre MiseAJour(SubmitObjectsRequest Requete, Jeton J)
        {
            RegistryObjectType[] Objets = ObjetsSoumis(Requete);
            RegistryPackageType Lot = Objets.OfType<RegistryPackageType>().FirstOrDefault();
            string Cle;
            List<RegistryError> Erreurs = ControlerLot(Lot, J, out Cle);

            Dictionary<string, string> Ids = new Dictionary<string, string>();
            List<RegistryObjectType> Nouveaux = new List<RegistryObjectType>();
            List<KeyValuePair<ExtrinsicObjectType, string>> Statuts = new List<KeyValuePair<ExtrinsicObjectType, string>>();
            if (Erreurs.Count == 0)
            {
                Ids[Lot.id ?? ""] = NouvelUuid();
                Nouveaux.Add(Lot);
                foreach (AssociationType1 A in Objets.OfType<AssociationType1>())
                {
                    Ids[A.id ?? ""] = NouvelUuid();
                    Nouveaux.Add(A);
                    if (A.sourceObject != Lot.id)
                        Erreurs.Add(Erreur("XDSRegistryMetadataError", "L'association ne part pas du lot de soumission", A.id));
                    else if (A.associationType == HAS_MEMBER)
                    {
                        ExtrinsicObjectType Version = Objets.OfType<ExtrinsicObjectType>().FirstOrDefault(f => f.id == A.targetObject);
                        string UniqueId = Version == null ? null : Identifiant(Version, SCHEMA_UNIQUEID_DOC);
                        ExtrinsicObjectType Actuelle = UniqueId == null ? null : FichesDe(Cle).FirstOrDefault(f => Identifiant(f, SCHEMA_UNIQUEID_DOC) == UniqueId);
                        if (Actuelle == null)
                            Erreurs.Add(Erreur("XDSUnknownDocument", "Document à mettre à jour introuvable", A.targetObject));
                        else if (Actuelle.status == OBSOLETE)
                            Erreurs.Add(Erreur("XDSMetadataUpdateError", "Un document remplacé ne peut être mis à jour", Actuelle.id));
                        else if (SlotValeur(A, "PreviousVersion") != Actuelle.VersionInfo.versionName)
                            Erreurs.Add(Erreur("XDSMetadataVersionError", "La version précédente indiquée n'est pas la version courante (" + Actuelle.VersionInfo.versionName + ")", Actuelle.id));
                        else
                        {
                            // The stub gives the new version the current entry's id, so Ranger
                            // overwrites the previous version in place. In XDS metadata update,
                            // the new version gets its own entryUUID under the same logical id,
                            // and the previous version stays in the registry as Deprecated.
                            Ids[Version.id ?? ""] = Actuelle.id;
                            Version.status = Actuelle.status;
                            Version.VersionInfo = new VersionInfoType { versionName = (int.Parse(Actuelle.VersionInfo.versionName) + 1).ToString() };
                            Nouveaux.Add(Version);
                        }
                    }
                    else if (A.associationType == MAJ_STATUT)
                    {
                        ExtrinsicObjectType Actuelle = FichesDe(Cle).FirstOrDefault(f => f.id == A.targetObject);
                        string Avant = SlotValeur(A, "OriginalStatus");
                        string Apres = SlotValeur(A, "NewStatus");
                        if (Actuelle == null)
                            Erreurs.Add(Erreur("XDSUnknownDocument", "Document introuvable", A.targetObject));
                        else if (Actuelle.status != Avant)
                            Erreurs.Add(Erreur("XDSMetadataUpdateError", "Le statut du document n'est pas " + Avant, Actuelle.id));
                        else if (!((Avant == APPROUVE && (Apres == ARCHIVE || Apres == SUPPRIME)) || (Avant == ARCHIVE && (Apres == APPROUVE || Apres == SUPPRIME))))
                            Erreurs.Add(Erreur("XDSMetadataUpdateError", "Changement de statut refusé : " + Avant + " vers " + Apres, Actuelle.id));
                        else
                            Statuts.Add(new KeyValuePair<ExtrinsicObjectType, string>(Actuelle, Apres));
                    }
                    else
                        Erreurs.Add(Erreur("XDSRegistryMetadataError", "Type d'association non pris en charge : " + A.associationType, A.id));
                }
            }
            if (Erreurs.Count > 0)
                return new ReponseRegistre { status = ECHEC, RegistryErrorList = new RegistryErrorList { RegistryError = Erreurs.ToArray() } };

            Ranger(Nouveaux, Ids, Cle);
            foreach (KeyValuePair<ExtrinsicObjectType, string> Statut in Statuts)
            {
                if (Statut.Value == SUPPRIME)
                {
                    // Unpublished: gone from the registry and the repository.
                    Registre.Remove(Statut.Key);
                    Contenus.Remove(Identifiant(Statut.Key, SCHEMA_UNIQUEID_DOC));
                }
                else
                    Statut.Key.status = Statut.Value;
            }
            Dossiers[Cle].DerniereModification = Maintenant();
            return new ReponseRegistre { status = SUCCES };
        }

        /// <summary>
        /// The stored queries TD31 runs, on the record named by the patient id parameter or else
        /// by the token; LeafClass gives the objects, ObjectRef their references.
        /// </summary>
        public AdhocQueryResponse Rechercher(AdhocQueryRequest Requete, Jeton J)
        {
            AdhocQueryType Requete2 = Requete.AdhocQuery ?? new AdhocQueryType();
            Dictionary<string, List<string>> P = Parametres(Requete2.Slot);
            string Patient = Premier(P, "$XDSDocumentEntryPatientId") ?? Premier(P, "$XDSSubmissionSetPatientId");
            // With no patient id parameter, the stub falls back to the token's patient. An XDS
            // registry requires the patient id for FindDocuments and FindSubmissionSets and
            // refuses the query with XDSStoredQueryParamNumber when it is missing.
            string Cle = Patient != null ? Identifiants.DepuisCX(Patient) : J.Patient;
            Dossier D;
            Refus R = Controler(Cle, J, out D);
            if (R != null)
                return new AdhocQueryResponse { status = ECHEC, RegistryErrorList = new RegistryErrorList { RegistryError = new[] { Erreur(R.Code, R.Texte, null) } } };

            IEnumerable<RegistryObjectType> Resultat;
            List<string> V;
            switch (Requete2.id)
            {
                case FIND_DOCUMENTS:
                    // The stub filters only on status, type code, confidentiality code and service
                    // start and stop times. It ignores every other FindDocuments parameter, such
                    // as class code, creation time or author, which an XDS registry filters on.
                    Resultat = FichesVisibles(Cle, J, D).Where(F =>
                        (!P.TryGetValue("$XDSDocumentEntryStatus", out V) || V.Contains(F.status))
                        && (!P.TryGetValue("$XDSDocumentEntryTypeCode", out V) || V.Any(c => Classe(F, SCHEMA_TYPE_CODE, c)))
                        && (!P.TryGetValue("$XDSDocumentEntryConfidentialityCode", out V) || V.Any(c => Classe(F, SCHEMA_CONFIDENTIALITE, c)))
                        && Periode(SlotValeur(F, "serviceStartTime"), P, "$XDSDocumentEntryServiceStartTime")
                        && Periode(SlotValeur(F, "serviceStopTime"), P, "$XDSDocumentEntryServiceStopTime"));
                    break;
                case FIND_SUBMISSION_SETS:
                    Resultat = DuPatient<RegistryPackageType>(Cle).Where(L =>
                        (!P.TryGetValue("$XDSSubmissionSetStatus", out V) || V.Contains(L.status))
                        && Periode(SlotValeur(L, "submissionTime"), P, "$XDSSubmissionSetSubmissionTime"));
                    break;
                case GET_ASSOCIATIONS:
                    List<string> Uuids = P.TryGetValue("$uuid", out V) ? V : new List<string>();
                    Resultat = DuPatient<AssociationType1>(Cle).Where(A => Uuids.Contains(A.sourceObject) || Uuids.Contains(A.targetObject));
                    break;
                case GET_DOCUMENTS:
                    // When neither entry UUIDs nor unique ids are given, this stub returns an
                    // empty Success. An XDS registry refuses GetDocuments without one of the two
                    // parameters, answering XDSStoredQueryParamNumber.
                    List<string> Entrees = P.TryGetValue("$XDSDocumentEntryEntryUUID", out V) ? V : new List<string>();
                    List<string> UniqueIds = P.TryGetValue("$XDSDocumentEntryUniqueId", out V) ? V : new List<string>();
                    Resultat = FichesVisibles(Cle, J, D).Where(F => Entrees.Contains(F.id) || UniqueIds.Contains(Identifiant(F, SCHEMA_UNIQUEID_DOC)));
                    break;
                default:
                    return new AdhocQueryResponse { status = ECHEC, RegistryErrorList = new RegistryErrorList { RegistryError = new[] { Erreur("XDSUnknownStoredQuery", "Requête stockée inconnue : " + Requete2.id, null) } } };
            }
            bool References = Requete.ResponseOption != null && Requete.ResponseOption.returnType == ResponseOptionTypeReturnType.ObjectRef;
            IdentifiableType[] Liste = References
                ? Resultat.Select(o => (IdentifiableType)new ObjectRefType { id = o.id }).ToArray()
                : Resultat.Cast<IdentifiableType>().ToArray();
            return new AdhocQueryResponse { status = SUCCES, RegistryObjectList = Liste };
        }

        /// <summary>
        /// RetrieveDocumentSet: the content of each document asked for by its unique id.
        /// </summary>
        public RetrieveDocumentSetResponseType Recuperer(XmlElement Requete, Jeton J)
        {
            Dossier D;
            Refus R = Controler(J.Patient, J, out D);
            List<RegistryError> Erreurs = new List<RegistryError>();
            List<byte[]> Documents = new List<byte[]>();
            if (R != null)
                Erreurs.Add(Erreur(R.Code, R.Texte, null));
            else
            {
                foreach (XmlElement Demande in Requete.ChildNodes.OfType<XmlElement>())
                {
                    string Depot = Programme.Texte(Demande, "RepositoryUniqueId");
                    string UniqueId = Programme.Texte(Demande, "DocumentUniqueId");
                    if (Depot != DEPOT)
                        Erreurs.Add(Erreur("XDSUnknownRepositoryId", "Entrepôt inconnu : " + Depot, Depot));
                    else if (!FichesVisibles(J.Patient, J, D).Any(f => Identifiant(f, SCHEMA_UNIQUEID_DOC) == UniqueId))
                        Erreurs.Add(Erreur("XDSDocumentUniqueIdError", "Document introuvable : " + UniqueId, UniqueId));
                    else
                        Documents.Add(Contenus[UniqueId]);
                }
            }
            // If any requested document fails, the stub answers Failure and returns no document at
            // all. An XDS repository answers PartialSuccess and still returns the documents it
            // found.
            ReponseDepot Statut = Erreurs.Count == 0 ? new ReponseDepot { status = SUCCES } : new ReponseDepot { status = ECHEC, RegistryErrorList = new RegistryErrorList { RegistryError = Erreurs.ToArray() } };
            return new RetrieveDocumentSetResponseType
            {
                RegistryResponse = Statut,
                DocumentResponse = Erreurs.Count == 0 ? Documents.Select(b => new RetrieveDocumentSetResponseTypeDocumentResponse { Document = b }).ToArray() : null
            };
        }

        /// <summary>
        /// The batch's patient (from the submission set) must have an open record the
        /// professional is authorised on.
        /// </summary>
        private List<RegistryError> ControlerLot(RegistryPackageType Lot, Jeton J, out string Cle)
        {
            List<RegistryError> Erreurs = new List<RegistryError>();
            Cle = null;
            if (Lot == null)
            {
                Erreurs.Add(Erreur("XDSRegistryMetadataError", "Lot de soumission absent", null));
                return Erreurs;
            }
            Cle = Identifiants.DepuisCX(Identifiant(Lot, SCHEMA_PATIENT_LOT));
            Dossier D;
            Refus R = Controler(Cle, J, out D);
            if (R != null)
                Erreurs.Add(Erreur(R.Code, R.Texte, Lot.id));
            return Erreurs;
        }

        /// <summary>
        /// Stores the objects under their new ids (replacing an object of the same id): the
        /// references among them follow, their classifications and identifiers point to them,
        /// new objects are approved.
        /// </summary>
        private void Ranger(IEnumerable<RegistryObjectType> Objets, Dictionary<string, string> Ids, string Cle)
        {
            foreach (RegistryObjectType O in Objets)
            {
                O.id = Ids[O.id ?? ""];
                AssociationType1 A = O as AssociationType1;
                if (A != null)
                {
                    if (A.sourceObject != null && Ids.ContainsKey(A.sourceObject))
                        A.sourceObject = Ids[A.sourceObject];
                    if (A.targetObject != null && Ids.ContainsKey(A.targetObject))
                        A.targetObject = Ids[A.targetObject];
                }
                O.Classification = (O.Classification ?? new ClassificationType[0]).Where(c => c != null).ToArray();
                foreach (ClassificationType C in O.Classification)
                {
                    if (C.id == null || !C.id.StartsWith("urn:uuid:"))
                        C.id = NouvelUuid();
                    C.classifiedObject = O.id;
                }
                O.ExternalIdentifier = (O.ExternalIdentifier ?? new ExternalIdentifierType[0]).Where(e => e != null).ToArray();
                foreach (ExternalIdentifierType E in O.ExternalIdentifier)
                {
                    if (E.id == null || !E.id.StartsWith("urn:uuid:"))
                        E.id = NouvelUuid();
                    E.registryObject = O.id;
                }
                if (O.status == null)
                    O.status = APPROUVE;
                int i = Registre.FindIndex(r => r.id == O.id);
                if (i >= 0)
                    Registre[i] = O;
                else
                    Registre.Add(O);
                PatientDe[O.id] = Cle;
            }
        }

        private IEnumerable<T> DuPatient<T>(string Cle) where T : RegistryObjectType
        {
            return Registre.OfType<T>().Where(o => PatientDe[o.id] == Cle);
        }

        /// <summary>
        /// The patient's documents; a batch's signature (the source of its "signs" association)
        /// is kept but is not one of them.
        /// </summary>
        private IEnumerable<ExtrinsicObjectType> FichesDe(string Cle)
        {
            HashSet<string> Signatures = new HashSet<string>(DuPatient<AssociationType1>(Cle).Where(a => a.associationType == SIGNE).Select(a => a.sourceObject));
            return DuPatient<ExtrinsicObjectType>(Cle).Where(f => !Signatures.Contains(f.id));
        }

        /// <summary>
        /// The documents the professional may see: one hidden from professionals (MASQUE_PS) only
        /// to its authors and the patient's treating doctor.
        /// </summary>
        private IEnumerable<ExtrinsicObjectType> FichesVisibles(string Cle, Jeton J, Dossier D)
        {
            Autorisation A;
            bool MedecinTraitant = D.Autorisations.TryGetValue(J.IdPS, out A) && A.MedecinTraitant;
            return FichesDe(Cle).Where(F => MedecinTraitant || !Classe(F, SCHEMA_CONFIDENTIALITE, "MASQUE_PS")
                || (F.Classification ?? new ClassificationType[0]).Any(c => c != null && c.classificationScheme == SCHEMA_AUTEUR && (SlotValeur(c, "authorPerson") ?? "").Split('^')[0] == J.IdPS));
        }

        private static RegistryObjectType[] ObjetsSoumis(SubmitObjectsRequest Requete)
        {
            if (Requete == null || Requete.RegistryObjectList == null)
                return new RegistryObjectType[0];
            return Requete.RegistryObjectList.OfType<RegistryObjectType>().ToArray();
        }

        /// <summary>
        /// A stored query's parameters by name, each value list "('a','b')" split into its values,
        /// several slots of one name joined.
        /// </summary>
        private static Dictionary<string, List<string>> Parametres(SlotType1[] Slots)
        {
            Dictionary<string, List<string>> P = new Dictionary<string, List<string>>();
            foreach (SlotType1 S in (Slots ?? new SlotType1[0]).Where(s => s != null && s.name != null && s.ValueList != null && s.ValueList.Value != null))
            {
                List<string> Valeurs;
                if (!P.TryGetValue(S.name, out Valeurs))
                    P[S.name] = Valeurs = new List<string>();
                foreach (string Valeur in S.ValueList.Value.Where(v => v != null).Select(v => v.Trim()))
                {
                    IEnumerable<string> Parties = Valeur.StartsWith("(") && Valeur.EndsWith(")") ? Valeur.Substring(1, Valeur.Length - 2).Split(',') : new[] { Valeur };
                    Valeurs.AddRange(Parties.Select(v => v.Trim().Trim('\'')));
                }
            }
            return P;
        }

        private static string Premier(Dictionary<string, List<string>> P, string Nom)
        {
            List<string> V;
            return P.TryGetValue(Nom, out V) && V.Count > 0 ? V[0] : null;
        }

        /// <summary>
        /// The date is within [From, To) when either bound is asked for.
        /// </summary>
        private static bool Periode(string Date, Dictionary<string, List<string>> P, string Prefixe)
        {
            string De = Premier(P, Prefixe + "From");
            string A = Premier(P, Prefixe + "To");
            if (De == null && A == null)
                return true;
            if (Date == null)
                return false;
            return (De == null || ComparerDates(Date, De) >= 0) && (A == null || ComparerDates(Date, A) < 0);
        }

        /// <summary>
        /// Whether the object has the code "code^^scheme" in that classification.
        /// </summary>
        private static bool Classe(RegistryObjectType O, string Schema, string CodeSchema)
        {
            string[] p = CodeSchema.Split('^');
            string CodageAttendu = p.Length > 2 ? p[2] : "";
            return (O.Classification ?? new ClassificationType[0]).Any(c => c != null && c.classificationScheme == Schema && c.nodeRepresentation == p[0]
                && (CodageAttendu == "" || SlotValeur(c, "codingScheme") == CodageAttendu));
        }

        private static string Identifiant(RegistryObjectType O, string Schema)
        {
            ExternalIdentifierType E = (O.ExternalIdentifier ?? new ExternalIdentifierType[0]).FirstOrDefault(e => e != null && e.identificationScheme == Schema);
            return E == null ? null : E.value;
        }

        private static string SlotValeur(IdentifiableType O, string Nom)
        {
            SlotType1 S = (O.Slot ?? new SlotType1[0]).FirstOrDefault(s => s != null && s.name == Nom);
            return S == null || S.ValueList == null || S.ValueList.Value == null || S.ValueList.Value.Length == 0 ? null : S.ValueList.Value[0];
        }

        private static SlotType1 Slot(string Nom, string Valeur)
        {
            return new SlotType1 { name = Nom, ValueList = new ValueListType { Value = new[] { Valeur } } };
        }

        private static RegistryError Erreur(string Code, string Contexte, string Lieu)
        {
            return new RegistryError { errorCode = Code, codeContext = Contexte, location = Lieu, severity = GRAVITE_ERREUR };
        }

        private static string NouvelUuid()
        {
            return "urn:uuid:" + Guid.NewGuid();
        }
    }
}
