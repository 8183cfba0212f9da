/*
 * Masks or unmasks a document by adding or removing the MASQUE_PS classification on its registry
 * metadata, then sends the update to the document registry. launch checks the flag, builds a VIHF
 * token and fills a default batch title and description in Infos. It then recovers the metadata
 * object from a pointer held in Infos, edits it, and has CreerXDSbMAJ wrap it in a
 * SubmitObjectsRequest tagged "masquer". DocumentRegistrySoapService sends the request under a
 * tracing policy, and TraitementReponse turns the RegistryResponseType into an Entite.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using LibDMP.VIHF;
using LibDMP.XDSb;
using LibDMP.Tools;
using LibDMP.Trace_Exception;

using Microsoft.Web.Services3.Design;
using LibDMP.SoapService;
using LibDMP.DocumentRegistryService;
using LibDMP.Filtres;

namespace LibDMP.Requetes
{
    public class TD33a_MasquerDoc
    {
        /// <summary>
        /// Masquage is 1 to add the mask and 0 to remove it; any other value throws ExceptionsDMP
        /// before a token is built. Infos must carry "version" and "metadonnees".
        /// </summary>
        public static Entite launch(Entite Patient, Entite Infos, Int16 Masquage)
        {
            TraceDMP.TraceFct("DMP_MAJMasquageDoc", true);
            TraceDMP.TraceFctArg(true, Patient, Infos, Masquage);

            TraceDMP.TraceCom("Debut de masquage/demasquage de document aux PS");

            //Verification de l'existence et la validite de l'argument masquage
            if (Masquage != 1 && Masquage != 0)
                throw new ExceptionsDMP(CodeErreurDMP.E_ArgumentInvalide);

            //Creation du jeton VIHF
            TraceDMP.TraceCom("Creation de l'object VIHF");
            LibDMP.VIHF.VIHF vihf = LibDMP.VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            // A missing or empty title or description gets a default written back into Infos, so
            // the Infos passed to createXDSbMAJ holds both.
            if (!Infos.ListeProprietes.Contains("titre") || Infos.GetProp<string>("titre") == "")
            {
                Infos["titre"] = "Titre du lot";
            }
            if (!Infos.ListeProprietes.Contains("description") || Infos.GetProp<string>("description") == "")
            {
                Infos["description"] = "Description du lot";
            }


            //Reconstruction de l'objet MDOC
            int version = Convert.ToInt32(Infos["version"]);
            // Infos["metadonnees"] holds a COM object pointer written as a decimal number; it is
            // read as a 64-bit value, the size of a pointer in a 64-bit process.
            IntPtr iObjetMetadonnees = (IntPtr)Convert.ToInt64(Infos["metadonnees"].ToString());
            ExtrinsicObjectType metadonnees = (ExtrinsicObjectType)Marshal.GetObjectForIUnknown(iObjetMetadonnees);
            
            //Creation des métadonnées a publier et transaction de publication
            if (Masquage == 1)
            {
                // Both branches reset id to "Document" and clear status before the object goes
                // into the update request.
                metadonnees.id = "Document";
                metadonnees.status = null;

                // Classification must not be null. The array is copied into one that is a slot
                // larger so the mask entry goes last: three existing entries give four, with the
                // new one at index 3.
                ClassificationType[] temp = new ClassificationType[metadonnees.Classification.Length + 1];
                metadonnees.Classification.CopyTo(temp, 0);

                // Its node representation MASQUE_PS is the value the unmask branch filters on, and
                // it carries a codingScheme slot.
                temp[temp.Length - 1] = CreerXDSbMAJ.createClassification("urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f", "urn:uuid:6bfddd9f-fa4d-11e0-a0cb-00163e587543", "cla17", "MASQUE_PS",
                    new SlotType1[] { CreerXDSbMAJ.createSlot("codingScheme", "1.2.250.1.213.1.1.4.13") }, "Masqué aux professionnels de santé");

                metadonnees.Classification = temp;
            }
            else if (Masquage == 0)
            {
                metadonnees.id = "Document";
                metadonnees.status = null;

                ClassificationType[] temp = new ClassificationType[metadonnees.Classification.Length + 1];
                // i counts the kept entries, so each classification other than MASQUE_PS moves to
                // the front of temp in its original order.
                int i = 0;
                foreach (ClassificationType c in metadonnees.Classification)
                {
                    if (c.nodeRepresentation != "MASQUE_PS")
                    {
                        temp[i] = c;
                        i++;
                    }
                }
                
                metadonnees.Classification = temp;
            }

            ExtrinsicObjectType[] lstObjet = new ExtrinsicObjectType[1];
            lstObjet[0] = metadonnees;

            string idLot;

            SubmitObjectsRequest xdsbPubli = CreerXDSbMAJ.createXDSbMAJ(Patient, Infos, lstObjet, version, "masquer", out idLot);
            TraceDMP.TraceCom("Metadonnées XDSb générées");

            // The client uses the certificate in AS.AuthCertificate, and its policy adds an
            // AssertionTracerFlux given the response and request file names for this TD 3.3a
            // exchange.
            DocumentRegistrySoapService drp = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            Policy politique = new Policy();
            politique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 3.3a.xml", "REQUETE_LPS - TD 3.3a.xml"));
            drp.WebServices.SetPolicy(politique);

            TraceDMP.TraceCom("Appel de la fonction WebService");
            RegistryResponseType reponse = drp.MasquerDocument(xdsbPubli, vihf);

            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            Entite result = TraitementReponse(reponse);

            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin de masquage/demasquage de document aux PS");

            TraceDMP.TraceFct("DMP_MAJMasquageDoc", false);
            TraceDMP.TraceFctArg(false, result);

            return result;
        }

        /// <summary>
        /// Keeps the text after the last colon of the status, so
        /// "urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:Failure" gives "Failure". Only then
        /// are the errors copied as code1, location1, severity1, code_context1 and so on, with
        /// nb_erreurs 0 when the list is absent; a null status throws.
        /// </summary>
        private static Entite TraitementReponse(RegistryResponseType Reponse)
        {
            Entite result = new Entite();

            //Recuperation du status de la reponse
            string[] status = Reponse.status.Split(':');
            result.SetProp("status", status[status.Length - 1]);
            if (status[status.Length - 1] == "Failure")
            {
                //Recuperation d'un rusltat detaillé en cas d'erreur
                result.SetProp("nb_erreurs", Reponse.RegistryErrorList != null ? Reponse.RegistryErrorList.RegistryError.Length : 0);

                for (int i = 0; Reponse.RegistryErrorList != null && i < Reponse.RegistryErrorList.RegistryError.Length; i++)
                {
                    result.SetProp("code" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].errorCode);
                    result.SetProp("location" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].location);
                    result.SetProp("severity" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].severity);
                    result.SetProp("code_context" + (i + 1), Reponse.RegistryErrorList.RegistryError[i].codeContext);
                }
            }
            else
            {
                //Faire rien 
            }
            
            return result;
        }
    }
}
