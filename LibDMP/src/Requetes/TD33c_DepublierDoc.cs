/*
 * Sends a document's metadata, unchanged, to the document registry as an update tagged
 * "depublier". launch builds a VIHF token for the patient and recovers the metadata object from
 * the pointer in Infos. It then wraps the object with CreerXDSbMAJ into a SubmitObjectsRequest and
 * sends it through DocumentRegistrySoapService under a tracing policy. TraitementReponse converts
 * the RegistryResponseType into an Entite.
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
    public class TD33c_DepublierDoc
    {
        /// <summary>
        /// Infos must carry "version" and "metadonnees". Unlike the mask and visibility paths, id,
        /// status and classifications are left as recovered from the pointer.
        /// </summary>
        public static Entite launch(Entite Patient, Entite Infos)
        {
            TraceDMP.TraceFct("DMP_DepublierDoc", true);
            TraceDMP.TraceFctArg(true, Patient, Infos);

            TraceDMP.TraceCom("Debut de la depublication du document");

            //Creation du jeton VIHF
            TraceDMP.TraceCom("Creation de l'object VIHF");
            LibDMP.VIHF.VIHF vihf = LibDMP.VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            //Reconstruction de l'objet MDOC
            int version = Convert.ToInt32(Infos["version"]);
            // The metadata pointer is stored as decimal text and read as a 64-bit value, the size
            // of a pointer in a 64-bit process.
            IntPtr iObjetMetadonnees = (IntPtr)Convert.ToInt64(Infos["metadonnees"].ToString());
            // If the pointer does not resolve to an ExtrinsicObjectType, this cast throws
            // InvalidCastException.
            ExtrinsicObjectType metadonnees = (ExtrinsicObjectType)Marshal.GetObjectForIUnknown(iObjetMetadonnees);

            ExtrinsicObjectType[] lstObjet = new ExtrinsicObjectType[1];
            lstObjet[0] = metadonnees;

            string idLot;

            // createXDSbMAJ receives the one-document array, the version read from Infos and the
            // action string "depublier", and writes a batch id to idLot.
            SubmitObjectsRequest xdsbPubli = CreerXDSbMAJ.createXDSbMAJ(Patient, Infos, lstObjet, version, "depublier", out idLot);
            TraceDMP.TraceCom("Metadonnées XDSb générées");

            DocumentRegistrySoapService drp = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            Policy politique = new Policy();
            politique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 3.3c.xml", "REQUETE_LPS - TD 3.3c.xml"));
            drp.WebServices.SetPolicy(politique);

            TraceDMP.TraceCom("Appel de la fonction WebService");
            // The same registry method is called for every TD 3.3 action, and the VIHF token
            // travels with the request.
            RegistryResponseType reponse = drp.MasquerDocument(xdsbPubli, vihf);

            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            Entite result = TraitementReponse(reponse);

            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

            TraceDMP.TraceCom("Fin de la depubliquation du document");

            TraceDMP.TraceFct("DMP_DepublierDoc", false);
            TraceDMP.TraceFctArg(false, result);

            return result;
        }

        /// <summary>
        /// Returns an Entite whose "status" is the text after the last colon of the response
        /// status, so "...:ResponseStatusType:Success" gives "Success". On "Failure" it adds
        /// nb_erreurs and code, location, severity and code_context props numbered from 1.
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
