/*
 * Sends a document's unchanged metadata to the document registry as an update tagged "archiver" or
 * "dearchiver". launch checks the flag, builds a VIHF token and recovers the metadata object from
 * the pointer in Infos. It picks the action string for CreerXDSbMAJ from the flag and sends the
 * resulting SubmitObjectsRequest through DocumentRegistrySoapService under a tracing policy.
 * TraitementReponse converts the RegistryResponseType into an Entite.
 */
using System;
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
    public class TD33d_ArchiverDoc
    {
        /// <summary>
        /// Archivage 1 selects "archiver" and 0 selects "dearchiver"; any other value throws
        /// ExceptionsDMP with E_ArgumentInvalide before a token is created.
        /// </summary>
        public static Entite launch(Entite Patient, Entite Infos, Int16 Archivage)
        {
            TraceDMP.TraceFct("DMP_MAJArchivageDoc", true);
            TraceDMP.TraceFctArg(true, Patient, Infos);

            TraceDMP.TraceCom("Debut de l'archivage/dearchivage du document");

            //Verification de l'existence et la validite de l'argument archivage
            if (Archivage != 1 && Archivage != 0)
                throw new ExceptionsDMP(CodeErreurDMP.E_ArgumentInvalide);

            //Creation du jeton VIHF
            TraceDMP.TraceCom("Creation de l'object VIHF");
            LibDMP.VIHF.VIHF vihf = LibDMP.VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            //Reconstruction de l'objet MDOC
            int version = Convert.ToInt32(Infos["version"]);
            // The metadata pointer is stored as decimal text and read as a 64-bit value, the size
            // of a pointer in a 64-bit process.
            IntPtr iObjetMetadonnees = (IntPtr)Convert.ToInt64(Infos["metadonnees"].ToString());
            // The metadata is not edited here: id, status and classifications go out as recovered.
            ExtrinsicObjectType metadonnees = (ExtrinsicObjectType)Marshal.GetObjectForIUnknown(iObjetMetadonnees);

            ExtrinsicObjectType[] lstObjet = new ExtrinsicObjectType[1];
            lstObjet[0] = metadonnees;

            string idLot;

            // This empty request is only a default. The flag check above limits Archivage to 0 or
            // 1, so one branch below always replaces it with the createXDSbMAJ result.
            SubmitObjectsRequest xdsbPubli = new SubmitObjectsRequest();
            //Creation des métadonnées a publier et transaction de publication
            if (Archivage == 1)
            {
                // Both branches pass the same arguments except the action string, and idLot
                // receives a batch id from createXDSbMAJ.
                xdsbPubli = CreerXDSbMAJ.createXDSbMAJ(Patient, Infos, lstObjet, version, "archiver", out idLot);
            }
            else if (Archivage == 0)
            {
                xdsbPubli = CreerXDSbMAJ.createXDSbMAJ(Patient, Infos, lstObjet, version, "dearchiver", out idLot);
            }
            
            TraceDMP.TraceCom("Metadonnées XDSb générées");

            DocumentRegistrySoapService drp = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            // The policy adds an AssertionTracerFlux given the TD 3.3d response and request file
            // names.
            Policy politique = new Policy();
            politique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 3.3d.xml", "REQUETE_LPS - TD 3.3d.xml"));
            drp.WebServices.SetPolicy(politique);

            TraceDMP.TraceCom("Appel de la fonction WebService");
            // This is the same registry call used for masking, visibility and depublication, and
            // the VIHF token is sent with it.
            RegistryResponseType reponse = drp.MasquerDocument(xdsbPubli, vihf);

            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            Entite result = TraitementReponse(reponse);

            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin de l'archivage/dearchivage du document");

            TraceDMP.TraceFct("DMP_MAJArchivageDoc", false);
            TraceDMP.TraceFctArg(false, result);

            return result;
        }

        /// <summary>
        /// Splits status on ':' and keeps the last part, so
        /// "urn:oasis:names:tc:ebxml-regrep:ResponseStatusType:Failure" gives "Failure". For that
        /// value nb_erreurs is set and each error adds code, location, severity and code_context
        /// props suffixed 1, 2 and so on; a null status throws NullReferenceException.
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
