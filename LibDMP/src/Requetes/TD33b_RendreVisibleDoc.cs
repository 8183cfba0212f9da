/*
 * Removes every INVISIBLE_PATIENT classification from a document's registry metadata and sends the
 * update to the document registry. launch builds a VIHF token and recovers the metadata object
 * from the pointer in Infos. It resets the object's id and status, filters the classifications,
 * and has CreerXDSbMAJ build a SubmitObjectsRequest tagged "visibilite". The request goes through
 * DocumentRegistrySoapService under a tracing policy, and TraitementReponse turns the
 * RegistryResponseType into an Entite.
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
    public class TD33b_RendreVisibleDoc
    {
        /// <summary>
        /// Unlike TD33a, no flag is checked and no title or description defaults are filled in.
        /// Infos must carry "version" and "metadonnees".
        /// </summary>
        public static Entite launch(Entite Patient, Entite Infos)
        {
            TraceDMP.TraceFct("DMP_RendreVisibleDoc", true);
            TraceDMP.TraceFctArg(true, Patient, Infos);

            TraceDMP.TraceCom("Debut de RendreVisibleDoc du document");

            //Creation du jeton VIHF
            TraceDMP.TraceCom("Creation de l'object VIHF");
            LibDMP.VIHF.VIHF vihf = LibDMP.VIHF.VIHF.CreerJeton(Patient);
            TraceDMP.TraceCom("VIHF cree");

            //Reconstruction de l'objet MDOC
            int version = Convert.ToInt32(Infos["version"]);
            // Infos["metadonnees"] holds a COM object pointer written as a decimal number; it is
            // read as a 64-bit value and the object is changed in place.
            IntPtr iObjetMetadonnees = (IntPtr)Convert.ToInt64(Infos["metadonnees"].ToString());
            ExtrinsicObjectType metadonnees = (ExtrinsicObjectType)Marshal.GetObjectForIUnknown(iObjetMetadonnees);
            // id is reset to "Document" and status is cleared before the object is placed in the
            // request; the metadata must have a non-null Classification array.
            metadonnees.id = "Document";
                metadonnees.status = null;

                ClassificationType[] temp = new ClassificationType[metadonnees.Classification.Length + 1];
                // i counts the kept entries, packing every classification other than
                // INVISIBLE_PATIENT at the front of temp in its original order.
                int i = 0;
                foreach (ClassificationType c in metadonnees.Classification)
                {
                    if (c.nodeRepresentation != "INVISIBLE_PATIENT")
                    {
                        temp[i] = c;
                        i++;
                    }
                }
                
                metadonnees.Classification = temp;

            ExtrinsicObjectType[] lstObjet = new ExtrinsicObjectType[1];
            lstObjet[0] = metadonnees;

            string idLot;

            // createXDSbMAJ receives the one-document array, the version read from Infos and the
            // action string "visibilite", and writes a batch id to idLot.
            SubmitObjectsRequest xdsbPubli = CreerXDSbMAJ.createXDSbMAJ(Patient, Infos, lstObjet, version, "visibilite", out idLot);
            TraceDMP.TraceCom("Metadonnées XDSb générées");

            DocumentRegistrySoapService drp = new DocumentRegistrySoapService(AS.AuthCertificate);
            TraceDMP.TraceCom("Service Registry cree");

            // The policy adds an AssertionTracerFlux given this exchange's TD 3.3b response and
            // request file names.
            Policy politique = new Policy();
            politique.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 3.3b.xml", "REQUETE_LPS - TD 3.3b.xml"));
            drp.WebServices.SetPolicy(politique);

            TraceDMP.TraceCom("Appel de la fonction WebService");
            RegistryResponseType reponse = drp.MasquerDocument(xdsbPubli, vihf);

            TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
            Entite result = TraitementReponse(reponse);

            TraceDMP.TraceCom("Fin du traitement de la reponse reçue");


            TraceDMP.TraceCom("Fin de RendreVisibleDoc du document");

            TraceDMP.TraceFct("DMP_RendreVisibleDoc", false);
            TraceDMP.TraceFctArg(false, result);

            return result;
        }

        /// <summary>
        /// Same parsing as in TD33a: the last colon-separated part of status becomes "status", and
        /// only "Failure" copies the registry errors as numbered props starting at 1, with
        /// nb_erreurs 0 when no error list is present.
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
