using System;
using System.Linq;
using Microsoft.Web.Services3.Design;
using System.Runtime.InteropServices;

using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;

using LibDMP.Filtres;
using LibDMP.VIHF;
using LibDMP.SoapService;
using LibDMP.Tools;
using LibDMP.DocumentRegistryService;
using LibDMP.Trace_Exception;

namespace LibDMP.Requetes
{
    /// <summary>
    /// TD31 - Rechercher des documents
    /// </summary>
    public class TD31_RechercherDocs
    {
        /// <summary>
        /// TD01 - Rechercher un seul document par son oid (pour l'instant ce n'est pas un document id, mais l'oid du document
        /// </summary>
        /// <param name="Patient">Entité représentant les attributs INSA et INSC. C'est elle qui sera utilisé par la couche SOAP pour récupérer les bonnes données dans le jeton...</param>
        public static Entite GetSingleDocument(Entite Patient, string oiddoc, Entite[] InfoDoc, out Int32 NbDoc)
        {
            TraceDMP.TraceFct("DMP_GetSingleDocument", true);

            // Creation du jeton VIHF
            TraceDMP.TraceCom("Debut de la recherche du document");

            TraceDMP.TraceCom("Creation de l'object VIHF");
            VIHF.VIHF myVIHF = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");
            // Creation de la requete
            AdhocQueryRequest Request = new AdhocQueryRequest();
            return FindSingleDocument(Request, myVIHF, oiddoc, InfoDoc, out NbDoc);
        }

        /// <summary>
        /// TD01 - Rechercher un seul document par son oid de document
        /// </summary>
        private static Entite FindSingleDocument(AdhocQueryRequest request, VIHF.VIHF vihf, string oiddoc, Entite[] InfosDoc, out Int32 NbDoc)
        {

            AdhocQueryType query = new AdhocQueryType();
            SlotType1[] slots = new SlotType1[1];
            // The id is wrapped as ('id'). A quote inside oiddoc would end the quoted value early.
            slots[0] = createSlot("$XDSDocumentEntryUniqueId",
                @"('" + oiddoc + @"')");

            // Recherche Document
            query.id = "urn:uuid:5c4f972b-d56b-40ac-a5fc-c8ca9b40b9d4";

            query.Slot = slots;
            request.ResponseOption = new ResponseOptionType();
            request.ResponseOption.returnComposedObjects = true;
            request.ResponseOption.returnType = ResponseOptionTypeReturnType.LeafClass;
            request.AdhocQuery = query;

            // Creation du WebService pour le DMP
            DocumentRegistrySoapService proxy = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");


            // Nouvelle strategie d'assertion
            Policy pol = new Policy();
            // Each query step logs its request and response to its own pair of files, with
            // suffixes s, none, a, b and c, so the trace can tell the steps apart.
            pol.Assertions.Add(new AssertionTracerFlux(@"REPONSE_DMP - TD 3.1s.xml", @"REQUETE_LPS - TD 3.1s.xml"));
            proxy.WebServices.SetPolicy(pol);

            // Envoi de la requete
            TraceDMP.TraceCom("Appel de la fonction WebService");
            AdhocQueryResponse response = proxy.RechercheDocument(request, vihf);
            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // Traitement de la reponse 
            Entite TabDoc = TraitementReponse(response, InfosDoc, out NbDoc);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin de la recherche du document");
            TraceDMP.TraceFct("DMP_GetSingleDocument", false);
            TraceDMP.TraceFctArg(false, new object[] { TabDoc });

            return TabDoc;
        }

        /// <summary>
        /// TD31 - Rechercher documents (version simple - patient invoque directement
        /// </summary>
        /// <param name="Filtres">Entité contentant les filtres de la recherche :
        /// - actif (bool) -> true (recherche doc actif)
        /// - status (string) -> "tout" si veut les doc obsolete en plus a cote du doc actif
        /// - date_debut (date) -> document apres cette date
        /// - date_fin (date) -> document avant cette date
        /// - borne_debut (string) ["<" ">=" ]-> type de la borne de la date debut
        /// - borne_fin (string) - ["<" ">=" ]> type de la borne de la date debut
        /// - type_doc (string) -> Type de document
        /// - confidentialite (string) -> Niveau de confidentialite
        /// </param>

        public static Entite launch(Entite Patient, Entite Filtres, Entite[] InfoDoc, out Int32 NbDoc, [Optional]string fichierresponse)
        {
            TraceDMP.TraceFct("DMP_RechercherDocs", true);
            TraceDMP.TraceFctArg(true, new object[] { Patient, Filtres });

            // Creation du jeton VIHF
            TraceDMP.TraceCom("Debut de la recherche de documents");

            TraceDMP.TraceCom("Creation de l'object VIHF");
            VIHF.VIHF myVIHF = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");
            // Creation de la requete
            AdhocQueryRequest Request = new AdhocQueryRequest();

            ///////////////////////////
            // Traitements des filtres
            ///////////////////////////

            // filtre actif
            if ((!Filtres.ListeProprietes.Contains("actif")) || (Filtres.GetProp<string>("actif") == ""))
            {
                Filtres["actif"] = "true";
            }



            //filtre archive
            if ((!Filtres.ListeProprietes.Contains("archive")) || (Filtres.GetProp<string>("archive") == ""))
            {
                Filtres["archive"] = "false";
            }

            if ((!Filtres.ListeProprietes.Contains("obsolete")) || (Filtres.GetProp<string>("obsolete") == ""))
            {
                Filtres["obsolete"] = "false";
            }


            // Setting the value to null rather than removing the key lets the builders use a
            // single null test to skip the date, type and confidentiality slots.
            if ((!Filtres.ListeProprietes.Contains("date_debut")) || (Filtres.GetProp<string>("date_debut") == ""))
            {
                Filtres["date_debut"] = null;
            }

            if ((!Filtres.ListeProprietes.Contains("date_fin")) || (Filtres.GetProp<string>("date_fin") == ""))
            {
                Filtres["date_fin"] = null;
            }

            if ((!Filtres.ListeProprietes.Contains("type_doc")) || (Filtres.GetProp<string>("type_doc") == ""))
            {
                Filtres["type_doc"] = null;
            }

            if ((!Filtres.ListeProprietes.Contains("confidentialite")) || (Filtres.GetProp<string>("confidentialite") == ""))
            {
                Filtres["confidentialite"] = null;
            }


            ///////////////////////////
            // La requete differe suivant les filtres choisis
            ///////////////////////////
            // Only type_date == "date_ajout" switches to the submission-set chain. Any other value
            // or an absent key searches by care dates.
            if (Filtres.ListeProprietes.Contains("type_date") && Filtres.GetProp<string>("type_date") == "date_ajout")
                return RechercherDocumentsDate(myVIHF, Patient, Filtres, InfoDoc, out NbDoc);

            else
                return RechercherDocuments(myVIHF, Patient, Filtres, InfoDoc, out NbDoc, fichierresponse);
        }

        /// <summary>
        /// Fonction interne appelée selon le choix du mode de recherche par defaut date
        /// </summary>
        /// <param name="vihf">Jeton VIHF</param>
        /// <param name="Patient">Donnees patient ( Référence en out )</param>
        /// <param name="Filtres">Filtres</param>
        private static Entite RechercherDocuments(VIHF.VIHF vihf, Entite Patient, Entite Filtres, Entite[] InfoDoc, out Int32 NbDoc, [Optional]string fichierresponse)
        {

            AdhocQueryType query = new AdhocQueryType();


            AdhocQueryRequest request = new AdhocQueryRequest();

            // Seven slots hold the patient id, one status slot and at most five filters (type,
            // multiple types, both dates, confidentiality). Slots that go unfilled stay null in
            // the request.
            SlotType1[] slots = new SlotType1[7];
            slots[0] = createSlot(@"$XDSDocumentEntryPatientId",
                @"'" + createStrPatientID(Patient) + @"'");
            UInt32 j = 1;
            // The statuses asked for go into a single $XDSDocumentEntryStatus slot.
            string statuts = "";


            // actif is read as a Boolean here but compared as the string "true" in
            // FindSubmissionSets. Both readings depend on the default "true" set above.
            if (Filtres.GetProp<Boolean>("actif") == true)
            {
                statuts += @",'urn:oasis:names:tc:ebxml-regrep:StatusType:Approved'";
            }

            if (Filtres.GetProp<string>("obsolete") == "true")
            {
                statuts += @",'urn:oasis:names:tc:ebxml-regrep:StatusType:Deprecated'";
            }

            if (Filtres.GetProp<string>("archive") == "true")/*Ou exclure du DMP*/
            {
                statuts += @",'urn:asip:ci-sis:2010:StatusType:Archived'";
            }

            // The tout filter is not defaulted above. It asks for every status, whatever actif,
            // obsolete and archive say.
            if (Filtres.GetProp<string>("tout") == "true")
            {
                statuts = @",'urn:oasis:names:tc:ebxml-regrep:StatusType:Approved','urn:oasis:names:tc:ebxml-regrep:StatusType:Deprecated','urn:asip:ci-sis:2010:StatusType:Archived'";
            }

            if (statuts != "")
            {
                slots[j] = createSlot("$XDSDocumentEntryStatus", "(" + statuts.Substring(1) + ")");
                j++;
            }


            if (Filtres.GetProp<string>("type_doc") != null)
            {
                slots[j] = createSlot("$XDSDocumentEntryTypeCode",
                    @"('" + Filtres.GetProp<string>("type_doc") + @"^^" + Filtres.GetProp<string>("oid_type_doc") + @"')");
                j++;
            }

            if (Filtres.GetProp<string>("multi_type_doc") != null)
            {
                slots[j] = createSlot("$XDSDocumentEntryTypeCode",
                    Filtres.GetProp<string>("multi_type_doc"));
                j++;
            }


            if (Filtres.GetProp<string >("date_debut") != null)
            {
                // Any value other than "<", including null, selects the From parameter, meaning
                // greater or equal.
                if (Filtres.GetProp<string>("borne_debut") == "<")// si borne_debut = "<" alors < sinon >=
                {
                    slots[j] = createSlot("$XDSDocumentEntryServiceStartTimeTo",
                    Filtres.GetProp<string>("date_debut"));
                    j++;
                }
                else
                {
                    slots[j] = createSlot("$XDSDocumentEntryServiceStartTimeFrom",
                    Filtres.GetProp<string>("date_debut"));
                    j++;
                }
            }


            if (Filtres.GetProp<string>("date_fin") != null)
            {
                if (Filtres.GetProp<string>("borne_fin") == "<")// si borne_fin = "<" alors < sinon >=
                {
                    slots[j] = createSlot("$XDSDocumentEntryServiceStopTimeTo",
                    Filtres.GetProp<string>("date_fin"));
                    j++;
                }
                else
                {
                    slots[j] = createSlot("$XDSDocumentEntryServiceStopTimeFrom",
                    Filtres.GetProp<string>("date_fin"));
                    j++;
                }
            }


            if (Filtres.GetProp<string>("confidentialite") != null)
            {
                // Only the two exact labels add a slot. Any other non-null value adds no
                // confidentiality filter at all.
                if (Filtres.GetProp<string>("confidentialite") == "Masqué au PS")// si confidentialite = "Masqué au PS" alors xml avec ce code sinon (Invisible au Patient)
                {
                    slots[j] = createSlot("$XDSDocumentEntryConfidentialityCode",
                    "('MASQUE_PS^^1.2.250.1.213.1.1.4.13')");
                    j++;
                }
                if (Filtres.GetProp<string>("confidentialite") == "Invisible au Patient")
                {
                    slots[j] = createSlot("$XDSDocumentEntryConfidentialityCode",
                    "('INVISIBLE_PATIENT^^1.2.250.1.213.1.1.4.13')");
                    j++;
                }
            }


            // Recherche Document
            query.id = "urn:uuid:14d4debf-8f97-4251-9a74-a90016b0af0d";

            query.Slot = slots;
            request.ResponseOption = new ResponseOptionType();
            request.ResponseOption.returnComposedObjects = true;
            request.ResponseOption.returnType = ResponseOptionTypeReturnType.LeafClass;
            request.AdhocQuery = query;

            // Creation du WebService pour le DMP
            DocumentRegistrySoapService proxy = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            // Nouvelle strategie d'assertion
            Policy pol = new Policy();
            pol.Assertions.Add(new AssertionTracerFlux(@"REPONSE_DMP - TD 3.1.xml", @"REQUETE_LPS - TD 3.1.xml"));
            proxy.WebServices.SetPolicy(pol);

            // Envoi de la requete
            TraceDMP.TraceCom("Appel de la fonction WebService");
            AdhocQueryResponse response = proxy.RechercheDocument(request, vihf);
            // When a path is given, the raw response is also written to disk before it is
            // processed. An existing file is overwritten because of FileMode.Create.
            if (fichierresponse != null)
            {
                XmlSerializer sr = new XmlSerializer(typeof(AdhocQueryResponse));
                FileStream fs = new FileStream(@fichierresponse, FileMode.Create);
                sr.Serialize(fs, response);
                fs.Dispose();

            }
            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // Traitement de la reponse 
            Entite TabDoc = TraitementReponse(response, InfoDoc, out NbDoc);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");
            TraceDMP.TraceCom("Fin de la recherche de documents");
            TraceDMP.TraceFct("DMP_RechercherDocs", false);
            TraceDMP.TraceFctArg(false, new object[] { TabDoc });
            return TabDoc;

        }

        /// <summary>
        /// Fonction interne appelée selon le choix du mode de recherche par date d'ajout
        /// </summary>
        /// <param name="vihf">Jeton VIHF</param>
        /// <param name="Patient">Donnees patient ( Référence en out )</param>
        /// <param name="Filtres">Filtres</param>
        private static Entite RechercherDocumentsDate(VIHF.VIHF vihf, Entite Patient, Entite Filtres, Entite[] InfoDoc, out Int32 NbDoc)
        {

            AdhocQueryRequest request = new AdhocQueryRequest();
            return FindSubmissionSets(request, vihf, Patient, Filtres, InfoDoc, out NbDoc);

        }

        /// <summary>
        /// Fonction interne appelée en cas de recherche par date d'ajout
        /// </summary>
        /// <param name="request">Requete</param>
        /// <param name="vihf">Jeton VIHF</param>
        /// <param name="Patient">Donnees patient ( Référence en out )</param>
        /// <param name="Filtres">Filtres</param>
        private static Entite FindSubmissionSets(AdhocQueryRequest request, VIHF.VIHF vihf, Entite Patient, Entite Filtres, Entite[] InfosDoc, out Int32 NbDoc)
        {
            AdhocQueryType query = new AdhocQueryType();
            SlotType1[] slots = new SlotType1[6];

            slots[0] = createSlot("$XDSSubmissionSetPatientId", @"'" + createStrPatientID(Patient) + @"'");
            UInt32 j = 1;
            // The statuses asked for go into a single $XDSSubmissionSetStatus slot.
            string statuts = "";

            if (Filtres.GetProp<string>("actif") == "true")
            {
                statuts += @",'urn:oasis:names:tc:ebxml-regrep:StatusType:Approved'";
            }

            if (Filtres.GetProp<string>("obsolete") == "true")
            {
                statuts += @",'urn:oasis:names:tc:ebxml-regrep:StatusType:Deprecated'";
            }

            if (Filtres.GetProp<string>("archive") == "true")/*Ou exclure du DMP*/
            {
                statuts += @",'urn:asip:ci-sis:2010:StatusType:Archived'";
            }

            if (statuts != "")
            {
                slots[j] = createSlot("$XDSSubmissionSetStatus", "(" + statuts.Substring(1) + ")");
                j++;
            }

            if (Filtres.GetProp<string>("date_debut") != null)
            {
                slots[j] = createSlot("$XDSSubmissionSetSubmissionTimeFrom", Filtres.GetProp<string>("date_debut"));
                j++;
            }

            if (Filtres.GetProp<string>("date_fin") != null)
            {
                slots[j] = createSlot("$XDSSubmissionSetSubmissionTimeTo", Filtres.GetProp<string>("date_fin"));
                j++;
            }

            // Recherche Submissions sets
            query.id = "urn:uuid:f26abbcb-ac74-4422-8a30-edb644bbc1a9";

            query.Slot = slots;
            request.ResponseOption = new ResponseOptionType();
            request.ResponseOption.returnComposedObjects = true;
            // ObjectRef is asked for because only the submission-set ids are needed. Those ids
            // feed the $uuid slot of GetAssociations.
            request.ResponseOption.returnType = ResponseOptionTypeReturnType.ObjectRef;
            request.AdhocQuery = query;


            // Creation du WebService pour le DMP
            DocumentRegistrySoapService proxy = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            // Nouvelle strategie d'assertion
            Policy pol = new Policy();
            pol.Assertions.Add(new AssertionTracerFlux(@"REPONSE_DMP - TD 3.1a.xml", @"REQUETE_LPS - TD 3.1a.xml"));
            proxy.WebServices.SetPolicy(pol);

            AdhocQueryResponse response = proxy.RechercheDocument(request, vihf);

            // An empty submission-set list goes straight to TraitementReponse, so it reports zero
            // results without chaining the two follow-up queries. A non-empty list triggers two
            // more registry calls, GetAssociations and then GetDocuments.
            if (response.RegistryObjectList.Length == 0)
            {
                TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
                // Traitement de la reponse 
                Entite TabDoc = TraitementReponse(response, InfosDoc, out NbDoc);
                TraceDMP.TraceCom("Fin du traitement de la reponse reçue");
                TraceDMP.TraceCom("Fin de la recherche de documents");
                TraceDMP.TraceFct("DMP_RechercherDocs", false);
                TraceDMP.TraceFctArg(false, new object[] { TabDoc });
                return TabDoc;
            }
            else
                return GetDocuments(request, vihf, InfosDoc, out NbDoc, GetAssociations(request, vihf, response));
        }

        /// <summary>
        /// Fonction interne appelée uniquement en cas de recherche par date d'ajout
        /// </summary>
        /// <param name="request">Requete</param>
        /// <param name="vihf">Jeton VIHF</param>
        /// <param name="responseFindSubmissionSets">Reponse de la requête FindSubmissionSets</param>
        private static AdhocQueryResponse GetAssociations(AdhocQueryRequest request, VIHF.VIHF vihf, AdhocQueryResponse responseFindSubmissionSets)
        {
            AdhocQueryType query = new AdhocQueryType();
            // One slot per submission set is allocated, but only slots[0] is filled, with all ids
            // joined. The rest stay null.
            SlotType1[] slots = new SlotType1[responseFindSubmissionSets.RegistryObjectList.Length];
            UInt32 i = 0;

            UInt32 j = 0;
            string submissionsets = "";

            // The ids are joined into a quoted list for the query. Three sets a, b and c give
            // ('a','b','c').
            foreach (ObjectRefType obj in responseFindSubmissionSets.RegistryObjectList)
            {
                if (j == 0)
                {
                    submissionsets = "'" + obj.id + "'";
                }
                else
                {
                    submissionsets = submissionsets + ",'" + obj.id + "'";
                }
                j++;
            }

            slots[i] = createSlot("$uuid", "(" + submissionsets + ")");
            i = i + 1;


            // Recherche GetAssociations
            query.id = "urn:uuid:a7ae438b-4bc2-4642-93e9-be891f7bb155";

            query.Slot = slots;
            ResponseOptionType response_option = new ResponseOptionType();
            response_option.returnComposedObjects = true;
            response_option.returnType = ResponseOptionTypeReturnType.LeafClass;
            request.ResponseOption = response_option;
            request.AdhocQuery = query;


            // Creation du WebService pour le DMP
            DocumentRegistrySoapService proxy = new DocumentRegistrySoapService(AS.AuthCertificate);

            // Nouvelle strategie d'assertion
            Policy pol = new Policy();
            pol.Assertions.Add(new AssertionTracerFlux(@"REPONSE_DMP - TD 3.1b.xml", @"REQUETE_LPS - TD 3.1b.xml"));
            proxy.WebServices.SetPolicy(pol);

            AdhocQueryResponse response = proxy.RechercheDocument(request, vihf);

            return response;
        }

        /// <summary>
        /// Fonction interne appelée uniquement en cas de recherche par date d'ajout
        /// </summary>
        /// <param name="request">Requete</param>
        /// <param name="vihf">Jeton VIHF</param>
        /// <param name="responseGetAssociations">Reponse de la requête GetAssociations</param>
        private static Entite GetDocuments(AdhocQueryRequest request, VIHF.VIHF vihf, Entite[] InfosDoc, out Int32 NbDoc, AdhocQueryResponse responseGetAssociations)
        {
            AdhocQueryType query = new AdhocQueryType();
            // The targets of the HasMember associations are joined into one quoted list, the
            // single $XDSDocumentEntryEntryUUID slot; the other slots stay null.
            SlotType1[] slots = new SlotType1[responseGetAssociations.RegistryObjectList.Length];
            UInt32 i = 0;
            string documents = "";

            foreach (AssociationType1 obj in responseGetAssociations.RegistryObjectList)
            {
                if (obj.associationType == "urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember")
                {
                    documents = documents + (i == 0 ? "'" : ",'") + obj.targetObject + "'";
                    i = i + 1;
                }
            }
            if (i > 0)
                slots[0] = createSlot("$XDSDocumentEntryEntryUUID", "(" + documents + ")");

            // This is the same stored query id as FindSingleDocument, but here it is keyed by
            // entry UUID instead of unique id.
            query.id = "urn:uuid:5c4f972b-d56b-40ac-a5fc-c8ca9b40b9d4";

            query.Slot = slots;
            request.ResponseOption = new ResponseOptionType();
            request.ResponseOption.returnComposedObjects = true;
            request.ResponseOption.returnType = ResponseOptionTypeReturnType.LeafClass;
            request.AdhocQuery = query;


            // Creation du WebService pour le DMP
            DocumentRegistrySoapService proxy = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            // Nouvelle strategie d'assertion
            Policy pol = new Policy();
            pol.Assertions.Add(new AssertionTracerFlux(@"REPONSE_DMP - TD 3.1c.xml", @"REQUETE_LPS - TD 3.1c.xml"));
            proxy.WebServices.SetPolicy(pol);

            // Envoi de la requete
            TraceDMP.TraceCom("Appel de la fonction WebService");
            AdhocQueryResponse response = proxy.RechercheDocument(request, vihf);
            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // Traitement de la reponse 
            Entite TabDoc = TraitementReponse(response, InfosDoc, out NbDoc);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");
            TraceDMP.TraceCom("Fin de la recherche de documents");
            TraceDMP.TraceFct("DMP_RechercherDocs", false);
            TraceDMP.TraceFctArg(false, new object[] { TabDoc });
            return TabDoc;
        }

        /// <summary>
        /// Traitements de la reponse ... mise à plat dans les chaines passees par reference
        ///  Le principe generique est que les proprietes sont affectees dans le tableau TabDoc, en ecrasant les proprietes d'un document precedent. A l'appelant de switcher de tableau entre 2 appels ou de recopier les infos n-1 a partir de la reference.
        /// </summary>
        /// <returns>Code-retour de la requete AdhocQueryResponse</returns>
        private static Entite TraitementReponse(AdhocQueryResponse Reponse, Entite[] TabDoc, out Int32 NbDoc)
        {
            Entite r = new Entite();
            NbDoc = 0;

            //Reponse
            String[] str = Reponse.status.Split(':');
            // Only the last colon-separated segment of the status URN is kept. For example
            // "urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:Success" becomes "Success".
            r.SetProp("status", str[str.Length - 1]);



            //Si statut en erreur
            if (str[str.Length - 1] == "Failure")
            {
                // This reads RegistryError.Length before the loop below checks RegistryErrorList
                // for null. A Failure response without an error list therefore throws here, not in
                // the loop.
                r.SetProp("nb_erreurs", Reponse.RegistryErrorList.RegistryError.Length);
                for (int j = 0; Reponse.RegistryErrorList != null && j < Reponse.RegistryErrorList.RegistryError.Length; j++)
                {
                    r.SetProp("code" + (j + 1), Reponse.RegistryErrorList.RegistryError[j].errorCode);
                    r.SetProp("location" + (j + 1), Reponse.RegistryErrorList.RegistryError[j].location);
                    r.SetProp("severity" + (j + 1), Reponse.RegistryErrorList.RegistryError[j].severity);
                    r.SetProp("code_context" + (j + 1), Reponse.RegistryErrorList.RegistryError[j].codeContext);

                }
            }
            else //Si statut est OK
            {

                r["nb_resultats"] = Reponse.RegistryObjectList.Length;
                NbDoc = Reponse.RegistryObjectList.Length;
                TraceDMP.TraceCom("NbDoc = " + NbDoc);

                // Pour eviter les mauvaises surprises si le CR est plus grand que le tableau
                if (NbDoc > TabDoc.Length)
                    NbDoc = TabDoc.Length;
                TraceDMP.TraceCom("NbDoc aprés resizing = " + NbDoc);
                //parcours resultat
                int i = 0;
                // Every result is cast to ExtrinsicObjectType. A response that holds other object
                // kinds, such as the ObjectRef list of a submission-set search, throws here unless
                // the list is empty.
                foreach (ExtrinsicObjectType objecttype in Reponse.RegistryObjectList)
                {
                    if (i >= NbDoc) // pour eviter de sortir de la tablettes si Nmax depassé
                    {
                        TraceDMP.TraceCom("NbDoc = " + NbDoc);
                        TraceDMP.TraceCom("i = " + i);
                        TraceDMP.TraceCom("On sort");
                        break;
                    }

                    // entite resultat
                    Entite res = new Entite();

                    // id doc + version
                    res["id_doc"] = objecttype.id;
                    // VersionInfo is read without a null check, so a result that has no version
                    // info throws.
                    res["version"] = objecttype.VersionInfo.versionName;

                    //status doc + code
                    if (objecttype.status == "urn:asip:ci-sis:2010:StatusType:Archived")
                    {
                        res["status"] = "archive";
                    }
                    else if (objecttype.status == "urn:oasis:names:tc:ebxml-regrep:StatusType:Deprecated")
                    {
                        res["status"] = "obsolete";
                    }
                    else
                    {
                        res["status"] = "actif";
                    }

                    //nom+description
                    foreach (LocalizedStringType l in objecttype.Name.LocalizedString)
                    {
                        res["titre"] = l.value;
                    }

                    // On met une description null si elle n'existe pas
                    try
                    {
                        foreach (LocalizedStringType l in objecttype.Description.LocalizedString)
                            if (l.value.Length == 0)
                                res["commentaire"] = "";
                            else
                                res["commentaire"] = l.value;
                    }
                    catch
                    {
                        res["commentaire"] = "";
                    }


                    //slot
                    foreach (SlotType1 ss in objecttype.Slot)
                    {
                        //date creation
                        if (ss.name == "creationTime")
                        {
                            String[] val = ss.ValueList.Value;
                            DateTime date;
                            // An 8-character value is parsed as a date alone, and anything else
                            // must be exactly yyyyMMddHHmmss or it throws. ParseExact yields an
                            // Unspecified kind, which ToLocalTime treats as UTC. For example
                            // "20100115" becomes midnight UTC converted to local time.
                            if (val[0].Length == 8)
                                date = DateTime.ParseExact(val[0], "yyyyMMdd", null).ToLocalTime();
                            else
                                date = DateTime.ParseExact(val[0], "yyyyMMddHHmmss", null).ToLocalTime();
                            res["date_creation"] = date.ToString("yyyyMMddHHmmss");
                        }

                        // taille
                        if (ss.name == "size")
                        {
                            String[] val = ss.ValueList.Value;
                            res["taille"] = val[0];
                        }

                        //date debut activite
                        if (ss.name == "serviceStartTime")
                        {
                            String[] val = ss.ValueList.Value;
                            res["date_acte_debut"] = val[0];
                        }

                        //date fin activite
                        if (ss.name == "serviceStopTime")
                        {
                            String[] val = ss.ValueList.Value;
                            res["date_acte_fin"] = val[0];
                        }

                    }// fin slot

                    //classification
                    foreach (ClassificationType classif in objecttype.Classification)
                    {
                        //confidentialite
                        if (classif.classificationScheme == "urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f")
                        {
                            if (classif.nodeRepresentation == "MASQUE_PS")
                            {
                                res["masque_ps"] = "true";
                                res["invisible_patient"] = "false";
                            }
                            else if (classif.nodeRepresentation == "INVISIBLE_PATIENT")
                            {
                                res["masque_ps"] = "false";
                                res["invisible_patient"] = "true";
                            }
                            else
                            {
                                res["masque_ps"] = "false";
                                res["invisible_patient"] = "false";
                            }

                        }

                        //type doc

                        if (classif.classificationScheme == "urn:uuid:f0306f51-975f-434e-a61c-c59651d33983")
                        {
                            foreach (LocalizedStringType l in classif.Name.LocalizedString)
                            {
                                res["type"] = l.value;
                            }

                        }

                        //cadre exercice et reference etablissement
                        if (classif.classificationScheme == "urn:uuid:cccf5598-8b07-4b77-a05e-ae952c785ead")
                        {
                            if (classif.nodeRepresentation == "ETABLISSEMENT")
                            {
                                res["ref_etab"] = "true";
                            }
                            else
                            {
                                res["ref_etab"] = "false";
                            }

                            res["cadre_exercice"] = classif.nodeRepresentation;


                        }

                        // auteur + specialite + structure
                        foreach (SlotType1 sss in classif.Slot)
                        {
                            // auteur
                            if (sss.name == "authorPerson")
                            {
                                String[] val = sss.ValueList.Value;
                                // Only components 1 and 2 of the caret-separated value are used.
                                // For example "123^DUPONT^Jean" gives "DUPONT Jean". A value with
                                // fewer than 3 components throws.
                                String[] decoupe = val[0].Split('^');
                                // Several authors or specialties are joined with ";" in the order
                                // they are read.
                                if (res.ListeProprietes.Contains("auteur"))
                                    res["auteur"] = res["auteur"] + ";" + decoupe[1] + " " + decoupe[2];
                                else
                                    res["auteur"] = decoupe[1] + " " + decoupe[2];
                            }

                            //specialite
                            if (sss.name == "authorSpecialty")
                            {
                                String[] val = sss.ValueList.Value;
                                String[] decoupe = val[0].Split('^');
                                if (res.ListeProprietes.Contains("specialite"))
                                    res["specialite"] = res["specialite"] + ";" + decoupe[1];
                                else
                                    res["specialite"] = decoupe[1];
                            }
                        }

                    }//fin classification


                    //external id
                    foreach (ExternalIdentifierType s in objecttype.ExternalIdentifier)
                    {
                        foreach (LocalizedStringType l in s.Name.LocalizedString)
                        {
                            if (l.value == "XDSDocumentEntry.uniqueId")
                            {
                                res["OID"] = s.value;
                            }

                        }
                    }

                    // This stores the numeric COM IUnknown pointer of the object as text, not its
                    // content. The reference it adds is never released here.
                    IntPtr mdData = Marshal.GetIUnknownForObject(objecttype);
                    res["metadonnees"] = mdData.ToString();
                    // Results are written into TabDoc in order from index 0, replacing whatever
                    // was there before.
                    TabDoc[i] = res;
                    i++;

                } // Fin foreach ExtrinsicObjectType objecttype in Reponse.RegistryObjectList

            }
            return r;

        }

        /// <summary>
        /// Fonction de construction de slot en mode array
        /// </summary>
        private static SlotType1 createSlot(string name, string[] values)
        {
            SlotType1 slot = new SlotType1();
            // With a null name, slot.name keeps its default value.
            if (name != null)
                slot.name = name;
            slot.ValueList = new ValueListType();
            slot.ValueList.Value = values;
            return slot;
        }

        /// <summary>
        /// Fonction de construction de slot en mode string
        /// </summary>
        private static SlotType1 createSlot(string name, string value)
        {
            return createSlot(name, new string[] { value });
        }

        /// <summary>
        /// Méthode de préparation pour créer l'ID Patient 
        /// </summary>
        private static string createStrPatientID(Entite Patient)
        {
            string id;
            // INS-A takes precedence. Without it, the INS-C is used and date_calcul_insc is
            // appended directly after the "INS-C" suffix, with no separator.
            if (Patient.Contient("insa"))
                id = Patient.GetProp<string>("insa") + @"^^^&1.2.250.1.213.1.4.1&ISO^INS-A";
            else
            {
                id = Patient.GetProp<string>("insc") + @"^^^&1.2.250.1.213.1.4.2&ISO^INS-C";
                if (Patient.Contient("date_calcul_insc"))
                    id += Patient.GetProp<string>("date_calcul_insc");
            }
            return id;
        }






    }
}
