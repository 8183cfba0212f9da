using System;
using System.Linq;
using System.IO;
using System.Web.Services;
using System.Xml.Serialization;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using LibDMP.Document;
using LibDMP.VIHF;
using LibDMP.Filtres;
using LibDMP.SoapService;
using LibDMP.DocumentRepositoryService;
using LibDMP.XDSb;
using Microsoft.Xades;
using Microsoft.Web.Services3.Design;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

namespace LibDMP.Requetes
{
    /// <summary>
    /// Replaces a stored document: the batch holds the supplied documents followed by one XAdES
    /// signature, and the XDSb metadata points at the document being replaced.
    /// </summary>
    public class TD21_ModifierDoc
    {

        /// <summary>
        /// Alimentation du DMP en documents.
        /// </summary>
        /// <param name="Patient">Les proprietes du patient</param>
        /// <param name="Infos">Les informations concernant le lot de documents</param>
        /// <param name="TabDocument">Ceux sont les documents a ajouter</param>
        /// <returns>La reponse du DMP a notre requete</returns>
        public static Entite launch(Entite Patient, Entite Infos, IDocCDA[] TabDocument, Entite ExtrincicObject)
        {
            TraceDMP.TraceFct("DMP_ModifierDoc", true);
            TraceDMP.TraceFctArg(true, Patient, Infos, TabDocument);

            TraceDMP.TraceCom("Debut d'Alimentation du DMP");

            // 1) Contruction de l'object VIHF
            TraceDMP.TraceCom("Creation de l'object VIHF");
            VIHF.VIHF Vihf = VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            // 2) Making the signature document to sign and add to the document tab
            DocSignature SignatureXades = new DocSignature();


            // 3) Construction of the ProvideAndRegisterDocumentSetRequestType
            // that contain the XDSb metaData
            // 3.1) making new tab with document + signature
            ProvideAndRegisterDocumentSetRequestType RequetteXDSb = new ProvideAndRegisterDocumentSetRequestType();
            uint NbDoc = (uint)TabDocument.Length;
            IDocument[] TabDocTot = new IDocument[NbDoc + 1];
            // The signature slot is appended last, so every patient document keeps the same index
            // as in TabDocument.
            Array.Copy(TabDocument, TabDocTot, NbDoc);
            TabDocTot[NbDoc] = SignatureXades;
            // 3.2) making infos for the lot
            if (!Infos.ListeProprietes.Contains("titre") || Infos.GetProp<string>("titre") == "")
            {
                Infos["titre"] = "Titre du lot";
            }
            if (!Infos.ListeProprietes.Contains("description") || Infos.GetProp<string>("description") == "")
            {
                Infos["description"] = "Description du lot";
            }
            // 3.3) making documents XDSbs
            
            string _Uid = ExtrincicObject.GetProp<string>("id_doc");
            string OIDLot;
            // OIDLot is produced while building the metadata and must exist before the signature is
            // computed, which is why the signature comes after this step even though its object
            // was created earlier.
            RequetteXDSb.SubmitObjectsRequest = CreerXDSbModifierDoc.createXDSb(Patient, Infos, TabDocTot, out OIDLot, _Uid);
            TraceDMP.TraceCom("Metadonnées XDSb générées");

            // 4) making the signature file & putting the infos in the signature doc
            SignatureXades.CalculerSignature(TabDocument, OIDLot,AS.SignCertificate);

            TraceDMP.TraceCom("Signature Xades générée");
            // Overwrites Xades_part.xml in the current working directory on every call.
            StreamWriter XadesFile = new StreamWriter(new FileStream("Xades_part.xml", FileMode.Create));
            XadesFile.Write(SignatureXades);
            XadesFile.Close();

            TraceDMP.TraceCom("Verification de la signature");
            SignatureXades.VerifieSignature();

            // 5) Filling the lot with the document + signature
            RequetteXDSb.Document = new ProvideAndRegisterDocumentSetRequestTypeDocument[NbDoc + 1];
            // NbDoc is reused as the write index; it is advanced only on the Value assignment, so
            // id and Value of one entry share the same index.
            NbDoc = 0;
            foreach (IDocument Doc in TabDocTot)
            {
                RequetteXDSb.Document[NbDoc] = new ProvideAndRegisterDocumentSetRequestTypeDocument();
                // The exact type is compared, so a type derived from DocSignature would be sent as
                // a patient document.
                if (Doc.GetType() == typeof(DocSignature))
                {
                    // There is the Xades signature
                    RequetteXDSb.Document[NbDoc].id = "Signature";
                    RequetteXDSb.Document[NbDoc++].Value = SignatureXades.ToBytes();
                }
                else
                {
                    // Its a patient's document
                    RequetteXDSb.Document[NbDoc].id = "Document" + NbDoc;
                    RequetteXDSb.Document[NbDoc++].Value = Doc.ToBytes();

                }

            }

            // 6) the call to the Web Service

            DocumentRepositorySoapService WebService = new DocumentRepositorySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Repository cree");
            Policy WSPolicy = new Policy();
            // The tracing assertion writes the outgoing request and the received response under
            // these two file names.
            WSPolicy.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 2.1 Modif.xml", "REQUETE_LPS - TD 2.1 Modif.xml"));
            WebService.WebServices.SetPolicy(WSPolicy);
            TraceDMP.TraceCom("Appel de la fonction WebService");
            RegistryResponseType Reponse = WebService.EnvoyerDocument(RequetteXDSb, Vihf);

            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            // Reponse is dereferenced inside without a null check, so a null response throws
            // there.
            Entite Resultat = TraitementReponse(Reponse);
            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin d'Alimentation du DMP");
            TraceDMP.TraceFct("DMP_ModifierDoc", false);
            TraceDMP.TraceFctArg(false, Resultat);

            return Resultat;
        }

        /// <summary>
        /// Traitement de la reponse recue du DMP
        /// </summary>
        /// <param name="Reponse">La "Reponse" du DMP a notre "Requete"</param>
        /// <returns>Un Entite contenant le "status" de la reponse et les erreurs le cas echeant</returns> 
        private static Entite TraitementReponse(RegistryResponseType Reponse)
        {
            Entite resultat = new Entite();

            string[] strSeparateurs = { ":" };
            // The status is expected as a colon-separated URN; its last segment becomes the
            // status, e.g. "urn:...:ResponseStatusType:Success" gives "Success".
            string[] tabStatut = Reponse.status.Split(strSeparateurs, StringSplitOptions.None);

            // Two or fewer segments, including an empty status, are reported as "Failure".
            if (tabStatut.Length > 2)
                resultat["status"] = tabStatut[tabStatut.Length - 1];
            else
                resultat["status"] = "Failure";

            // Ce qui suit ne devrait etre execute qu'en cas de Failure
            if (resultat.GetProp<string>("status") == "Failure")
            {
                // With no error list, nb_erreurs is 0 and no error properties are added.
                resultat.SetProp("nb_erreurs", Reponse.RegistryErrorList != null ? Reponse.RegistryErrorList.RegistryError.Length : 0);
                for (int i = 0; Reponse.RegistryErrorList != null && i < Reponse.RegistryErrorList.RegistryError.Length; i++)
                {
                    // Error properties are numbered from 1: code1, location1, and so on up to
                    // nb_erreurs.
                    resultat.SetProp("code" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].errorCode);
                    resultat.SetProp("location" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].location);
                    resultat.SetProp("severity" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].severity);
                    resultat.SetProp("code_context" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].codeContext);
                }
            }
            

            return resultat;
        }
    }
}
