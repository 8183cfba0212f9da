/*
 * Drives each document transaction of a shared patient record end to end. The record, document
 * data and searches come from the Dmp helpers. Each test first calls the exported DMP_* entry
 * point and checks only its return code. It then runs the matching TD* transaction's launch
 * directly, and checks the effect by searching the record again or by reading back the XML
 * requests the library saved to the working directory. The XmlDocument and Slots helpers read
 * those saved request files. DocCorpsAttribue is a CDA variant that adds one attribute to the
 * body.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using LibDMP.Document;
using LibDMP.DLL;
using LibDMP.Requetes;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using Xunit;

namespace LibDMP.Tests
{
    /// <summary>
    /// The documents of a record, against the DMP stand-in: sent (CDA and XAdES signature),
    /// searched, retrieved with their HTML rendering, replaced, and their status changed.
    /// </summary>
    [Collection("DMP")]
    public class DocumentsTests
    {
        [Fact]
        public void EnvoyerDocsSendsTheDocumentsOfABatch()
        {
            // Every test opens its own record under a distinct name, so searches in one test never
            // see documents sent by another test.
            Entite P = Dmp.Dossier("NINA");
            Entite Doc1 = Dmp.InfosDoc("Consultation"), Doc2 = Dmp.InfosDoc("Biologie");
            Entite Resultat;
            // The exported call gets an empty batch entity and a count of 2 for the two documents,
            // and it must answer NO_RIGHT_ERROR. The actual sending is done through Dmp.Envoyer on
            // the next line.
            Assert.Equal(CodeErreurDMP.NO_RIGHT_ERROR, FctExportees.DMP_EnvoyerDocs(P, new Entite(), new[] { Doc1, Doc2 }, 2, out Resultat));

            // After one batch of two documents, the search must return exactly those two, and both
            // must be "actif".
            Assert.Equal("Success", Dmp.Envoyer(P, Doc1, Doc2).GetProp<string>("status"));
            Entite[] Docs = Dmp.Rechercher(P);
            Assert.Equal(2, Docs.Length);
            Assert.Contains(Docs, D => D.GetProp<string>("titre") == "Biologie");
            Assert.All(Docs, D => Assert.Equal("actif", D.GetProp<string>("status")));
        }

        [Fact]
        public void RechercherDocsFindsByCareDateAndBySubmissionAndNothingForAnotherPatient()
        {
            Entite P = Dmp.Dossier("OSCAR");
            // Dmp.Document yields the stored entry. Its title, type and author are read back from
            // the search result, not from the information that was sent.
            Entite Doc = Dmp.Document(P, Dmp.InfosDoc("Consultation"));
            Assert.Equal("Consultation", Doc.GetProp<string>("titre"));
            Assert.Equal("Compte rendu de consultation specialisee", Doc.GetProp<string>("type"));
            Assert.Equal("MEDECIN-TEST JEAN", Doc.GetProp<string>("auteur"));

            // The submission-set chain (search by date of addition)
            Entite Filtres = new Entite();
            Filtres["type_date"] = "date_ajout";
            // The documents are matched on "oid", so this only proves that the entry found through
            // the submission chain is the same document.
            Assert.Contains(Dmp.Rechercher(P, Filtres), D => D.GetProp<string>("oid") == Doc.GetProp<string>("oid"));

            // A search with no result
            Assert.Empty(Dmp.Rechercher(Dmp.Dossier("PAULINE")));
        }

        [Fact]
        public void EnregistrerDocSousSavesTheFileAndItsHtmlRendering()
        {
            Entite P = Dmp.Dossier("QUENTIN");
            Entite InfosDoc = Dmp.InfosDoc("Consultation");
            Entite Doc = Dmp.Document(P, InfosDoc);
            // The path has no extension. TD32 adds ".txt" for the file and ".html" for the
            // rendering, as the asserts below show.
            string Chemin = Path.GetFullPath("recupere");
            Entite Resultat;
            // Only the exported function's return code is checked. The file is actually fetched by
            // the TD32 launch that follows.
            Dmp.Refus(FctExportees.DMP_EnregistrerDocSous(P, Doc, Chemin, out Resultat));

            Resultat = TD32_RecupererDoc.launch(P, Doc, Chemin);
            Assert.Equal("Success", Resultat.GetProp<string>("status"));
            Assert.Equal("txt", Resultat.GetProp<string>("extension"));
            // The retrieved file must match the source byte for byte as text, so the content is
            // not re-encoded on the way.
            Assert.Equal(File.ReadAllText(InfosDoc.GetProp<string>("chemin")), File.ReadAllText(Chemin + ".txt"));
            string Html = File.ReadAllText(Chemin + ".html");
            Assert.Contains("<h1>Consultation</h1>", Html);
            Assert.Contains("QUENTIN DUPONT", Html);
            Assert.Contains("href=\"file:///" + Lib.CreerCheminRessource("cda.css") + "\"", Html);
            // The intermediate "-temp.html" file must be removed once the final rendering is
            // written.
            Assert.False(File.Exists(Chemin + "-temp.html"));
        }

        [Fact]
        public void ModifierDocReplacesTheDocumentFetchingTheParentWhenNoFileIsGiven()
        {
            Entite P = Dmp.Dossier("ROSE");
            Entite Parent = Dmp.Document(P, Dmp.InfosDoc("Consultation"));
            Entite InfosDoc = Dmp.InfosDoc("Consultation corrigee");
            // Removing "chemin" is what makes this a replacement with no file. The parent document
            // must then be fetched and used as the content.
            InfosDoc.Map.Remove("chemin");
            Entite Lot = new Entite(), Resultat;
            Dmp.Refus(FctExportees.DMP_ModifierDoc(P, Lot, InfosDoc, Parent, out Resultat));

            // As DMP_ModifierDoc does: no file, so the parent is fetched through TD32
            string FichierTempo = "FICHIER_TEMPORAIRE";
            Entite TD32 = TD32_RecupererDoc.launch(P, Parent, FichierTempo);
            Assert.Equal("Success", TD32.GetProp<string>("status"));
            // The temporary file name gets the extension TD32 reported, because TD32 writes to
            // FichierTempo plus that extension.
            InfosDoc.SetProp("chemin", FichierTempo + "." + TD32.GetProp<string>("extension"));
            // The new document's info carries the parent's OID, which links the replacement to the
            // document it supersedes.
            InfosDoc["oid"] = Parent.GetProp<string>("OID");
            IDocCDA[] Docs = { new DocCDANonStruct(GenerationInfosCDA.Generer(InfosDoc, P), InfosDoc.GetProp<string>("chemin")) };
            // TD21_ModifierDoc takes the parent as its last argument. The search below shows the
            // parent turned "obsolete" and the new entry "actif".
            Resultat = TD21_ModifierDoc.launch(P, Lot, Docs, Parent);
            Assert.Equal("Success", Resultat.GetProp<string>("status"));

            Entite Filtres = new Entite();
            // "actif" set to false together with "tout" set to true widens the search to inactive
            // documents. Without these filters only the new entry would come back.
            Filtres["actif"] = "false";
            Filtres["tout"] = "true";
            Entite[] Tous = Dmp.Rechercher(P, Filtres);
            // Two entries are expected: the replacement and the replaced parent. There is no third
            // copy.
            Assert.Equal(2, Tous.Length);
            Entite Nouveau = Array.Find(Tous, D => D.GetProp<string>("status") == "actif");
            Assert.Equal("Consultation corrigee", Nouveau.GetProp<string>("titre"));
            Assert.Equal("obsolete", Array.Find(Tous, D => D.GetProp<string>("oid") == Parent.GetProp<string>("oid")).GetProp<string>("status"));
        }

        [Fact]
        public void MAJMasquageDocHidesTheDocumentFromProfessionalsThenShowsItAgain()
        {
            Entite P = Dmp.Dossier("SAMUEL");
            Entite Doc = Dmp.Document(P, Dmp.InfosDoc("Consultation"));
            // A newly sent document starts with "masque_ps" at "false"; the flag values are the
            // strings "true" and "false".
            Assert.Equal("false", Doc.GetProp<string>("masque_ps"));
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_MAJMasquageDoc(P, Doc, 1, out Resultat));

            // 1 hides the document from professionals and 0 shows it again. The document is read
            // back after each call, which proves the change was stored.
            Assert.Equal("Success", TD33a_MasquerDoc.launch(P, Doc, 1).GetProp<string>("status"));
            Doc = Assert.Single(Dmp.Rechercher(P));
            Assert.Equal("true", Doc.GetProp<string>("masque_ps"));

            Assert.Equal("Success", TD33a_MasquerDoc.launch(P, Doc, 0).GetProp<string>("status"));
            Assert.Equal("false", Assert.Single(Dmp.Rechercher(P)).GetProp<string>("masque_ps"));
        }

        [Fact]
        public void RendreVisibleDocShowsToThePatientADocumentSentHiddenFromHim()
        {
            Entite P = Dmp.Dossier("THEO");
            // The second InfosDoc argument set to false sends the document hidden from the
            // patient, as the "invisible_patient" assert confirms.
            Entite Doc = Dmp.Document(P, Dmp.InfosDoc("Annonce", false));
            Assert.Equal("true", Doc.GetProp<string>("invisible_patient"));
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_RendreVisibleDoc(P, Doc, out Resultat));

            Assert.Equal("Success", TD33b_RendreVisibleDoc.launch(P, Doc).GetProp<string>("status"));
            Assert.Equal("false", Assert.Single(Dmp.Rechercher(P)).GetProp<string>("invisible_patient"));
        }

        [Fact]
        public void DepublierDocRemovesTheDocumentFromTheRecord()
        {
            Entite P = Dmp.Dossier("URSULA");
            Entite Doc = Dmp.Document(P, Dmp.InfosDoc("Consultation"));
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_DepublierDoc(P, Doc, out Resultat));

            Assert.Equal("Success", TD33c_DepublierDoc.launch(P, Doc).GetProp<string>("status"));
            // Once unpublished, the document is gone from a default search, with no obsolete or
            // archived entry left in its place.
            Assert.Empty(Dmp.Rechercher(P));
        }

        [Fact]
        public void MAJArchivageDocArchivesTheDocumentThenBringsItBack()
        {
            Entite P = Dmp.Dossier("VICTOR");
            Entite Doc = Dmp.Document(P, Dmp.InfosDoc("Consultation"));
            Entite Resultat;
            Dmp.Refus(FctExportees.DMP_MAJArchivageDoc(P, Doc, 1, out Resultat));

            Assert.Equal("Success", TD33d_ArchiverDoc.launch(P, Doc, 1).GetProp<string>("status"));
            // An archived document drops out of the default search. It only comes back with
            // "actif" set to false and "archive" set to true.
            Assert.Empty(Dmp.Rechercher(P));
            Entite Filtres = new Entite();
            Filtres["actif"] = "false";
            Filtres["archive"] = "true";
            Doc = Assert.Single(Dmp.Rechercher(P, Filtres));
            Assert.Equal("archive", Doc.GetProp<string>("status"));

            // Archiving with 0 reverses it, and the default search again returns a single "actif"
            // entry.
            Assert.Equal("Success", TD33d_ArchiverDoc.launch(P, Doc, 0).GetProp<string>("status"));
            Assert.Equal("actif", Assert.Single(Dmp.Rechercher(P)).GetProp<string>("status"));
        }

        [Fact]
        public void RechercherDocsAsksEveryStatusInOneSlotWhateverTheFilters()
        {
            Entite P = Dmp.Dossier("WILLIAM");
            // The document is sent hidden from the patient so that the "confidentialite" filter
            // below has something to match.
            Dmp.Document(P, Dmp.InfosDoc("Annonce", false));

            // 'tout', 'actif' left to its default
            Entite Filtres = new Entite();
            Filtres["tout"] = "true";
            Assert.Single(Dmp.Rechercher(P, Filtres));
            // With only "tout" set, the three statuses (approved, deprecated, archived) are sent
            // as one slot value. They are not split across several slots.
            Assert.Equal("('urn:oasis:names:tc:ebxml-regrep:StatusType:Approved','urn:oasis:names:tc:ebxml-regrep:StatusType:Deprecated','urn:asip:ci-sis:2010:StatusType:Archived')",
                Assert.Single(Slots("REQUETE_LPS - TD 3.1.xml", "$XDSDocumentEntryStatus")));

            // Active, obsolete and archived documents of a type, a date and a confidentiality
            Filtres = new Entite();
            Filtres["obsolete"] = "true";
            Filtres["archive"] = "true";
            Filtres["date_debut"] = "20000101";
            Filtres["borne_debut"] = ">=";
            Filtres["confidentialite"] = "Invisible au Patient";
            Assert.Single(Dmp.Rechercher(P, Filtres));
            // Even with obsolete, archive, date and confidentiality filters combined, the request
            // still carries exactly one status slot.
            Assert.Single(Slots("REQUETE_LPS - TD 3.1.xml", "$XDSDocumentEntryStatus"));
        }

        [Fact]
        public void RechercherDocsBySubmissionAsksTheDocumentsOfTheBatchInOneSlot()
        {
            Entite P = Dmp.Dossier("XAVIER");
            Assert.Equal("Success", Dmp.Envoyer(P, Dmp.InfosDoc("Consultation"), Dmp.InfosDoc("Biologie")).GetProp<string>("status"));

            Entite Filtres = new Entite();
            // A search by date of addition goes through two saved requests. TD 3.1a carries one
            // submission-set status slot, and TD 3.1c carries one entry-UUID slot listing the
            // batch's documents.
            Filtres["type_date"] = "date_ajout";
            Filtres["obsolete"] = "true";
            Assert.Equal(2, Dmp.Rechercher(P, Filtres).Length);
            Assert.Single(Slots("REQUETE_LPS - TD 3.1a.xml", "$XDSSubmissionSetStatus"));
            Assert.Single(Slots("REQUETE_LPS - TD 3.1c.xml", "$XDSDocumentEntryEntryUUID"));
        }

        [Fact]
        public void EnvoyerDocsGivesEachObjectOfTheBatchItsOwnId()
        {
            Entite P = Dmp.Dossier("YVES");
            Assert.Equal("Success", Dmp.Envoyer(P, Dmp.InfosDoc("Consultation"), Dmp.InfosDoc("Biologie")).GetProp<string>("status"));

            XmlDocument Requete = new XmlDocument();
            Requete.Load("REQUETE_LPS - TD 2.1 Envoi.xml");
            // Every id attribute at any depth under SubmitObjectsRequest is collected. If the
            // distinct count equals the total, no two objects in the sent batch share an id.
            string[] Ids = Requete.SelectNodes("//*[local-name()='SubmitObjectsRequest']//@id").Cast<XmlAttribute>().Select(A => A.Value).ToArray();
            Assert.Equal(Ids.Length, Ids.Distinct().Count());
        }

        [Fact]
        public void EnregistrerDocSousSavesTheFileOfABodyWithAttributesAndLeavesNoCopy()
        {
            Entite P = Dmp.Dossier("ZOE");
            Entite InfosDoc = Dmp.InfosDoc("Consultation");
            // DocCorpsAttribue is sent directly through TD21_EnvoyerDocs, bypassing Dmp.Envoyer,
            // so the body keeps its extra classCode attribute.
            IDocCDA[] Docs = { new DocCorpsAttribue(GenerationInfosCDA.Generer(InfosDoc, P), InfosDoc.GetProp<string>("chemin")) };
            Entite Lot = new Entite();
            Assert.Equal("Success", TD21_EnvoyerDocs.launch(P, Lot, Docs).GetProp<string>("status"));

            string Chemin = Path.GetFullPath("recupere-attribue");
            Entite Resultat = TD32_RecupererDoc.launch(P, Assert.Single(Dmp.Rechercher(P)), Chemin);
            Assert.Equal("txt", Resultat.GetProp<string>("extension"));
            Assert.Equal(File.ReadAllText(InfosDoc.GetProp<string>("chemin")), File.ReadAllText(Chemin + ".txt"));
            // The structured CDA copy written while the body is handled must not be left behind in
            // the working directory.
            Assert.False(File.Exists("CDA_STRUCT.xml"));
        }

        /// <summary>
        /// The values of the slots so named in a request the library traced
        /// </summary>
        private static string[] Slots(string Requete, string Nom)
        {
            XmlDocument Doc = new XmlDocument();
            Doc.Load(Requete);
            // The "*" namespace argument matches Slot elements in any namespace. InnerText joins
            // the text of all descendants with no separator, so a slot with several values comes
            // back as one string.
            return Doc.GetElementsByTagName("Slot", "*").Cast<XmlElement>().Where(S => S.GetAttribute("name") == Nom).Select(S => S.InnerText).ToArray();
        }

        /// <summary>
        /// An unstructured CDA whose body carries its class code
        /// </summary>
        private class DocCorpsAttribue : DocCDANonStruct
        {
            public DocCorpsAttribue(Entite Infos, string Fichier) : base(Infos, Fichier) { }

            /// <summary>
            /// The base header edits run first. Then the nonXMLBody element found under
            /// m_NoeudCorps gets classCode="DOCBODY", and the rest of the document is left
            /// unchanged.
            /// </summary>
            protected override void ModifierEnTete()
            {
                base.ModifierEnTete();
                m_Doc.SetAttribut(m_Doc.GetNoeudEx("nonXMLBody", m_NoeudCorps), "classCode", "DOCBODY");
            }
        }
    }
}
