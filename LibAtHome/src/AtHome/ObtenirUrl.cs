using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Model;
using LibAtHome.DLL;
using LibAtHome.Trace_Exception;
using LibEntite.Tools;
using System.Diagnostics;

namespace LibAtHome.AtHome
{
    /// <summary>
    /// Static entry point returning the service URL, with code_retour and messages, for the
    /// configured instance.
    /// </summary>
    public static class ObtenirUrl
    {
        /// <summary>
        /// Permet d'obtenir l'url d'AtHome.
        /// </summary>
        /// /// <code language="css">
        ///CODE RETOUR
        /// 0		Aucune erreur.
        /// -4  La DLL n'est pas chargée
        /// -21 Mauvais API KEY
        /// -22 Mauvais API SECRET
        /// -32 Problème de paramètres de connexion user / password incorrects.
        /// </code>
        /// <remarks>
        /// AtHome_ObtenirUrl  (appelant) -> ObtenirUrl (Lancer()) (= appel la class ObtenirUrl et la fct Lancer())
        ///                                 -> TraitementRéponse (Lance fonction privée)
        /// <para>
        ///  EXEMPLE :  Code référence.
        ///            AtHomeObtenirUrlRef.Lancer()
        /// </para>
        /// </remarks>
        /// 
        public static Entite Lancer()
        {
            //Trace de début de la méthode DLL
            TraceAtHome.TraceFct("AtHome_ObtenirUrl", true);
            TraceAtHome.TraceCom("Début de l'obtention de l'url AtHome.");

            //Variables necessaires
            string apiKey = DLL.Lib.Infos.GetProp<string>("api_key");
            string apiSecret = DLL.Lib.Infos.GetProp<string>("api_secret");
            string instanceCode = DLL.Lib.Infos.GetProp<string>("instance_code");
            Entite retourEntite = new Entite();

            //Appel du webService
            Garsaza.AtHome.AtHomeClient.Client clientWcf = new Garsaza.AtHome.AtHomeClient.Client(apiKey, apiSecret, instanceCode);
            // The instance code is passed both to the client constructor and to the call itself.
            Garsaza.AtHome.Importers.PatientDomain.Evrovik.Result<string> repPatient = clientWcf.ObtenirUrlAtHome(instanceCode);

            //Autres erreurs possibles
            if (repPatient.ReturnCode == (int)ReturnCodes.AuthenticationFailed)
            {
                // Return code 2004 is turned into ERR_PARAMETRES_CONNEXION (-32); every other
                // code, failures included, is returned in code_retour without throwing.
                throw new ExceptionsAtHome(CodeErreurAtHome.ERR_PARAMETRES_CONNEXION);
            }
            else
            {
                retourEntite = TraitementReponse(repPatient);
            }

            //Trace de fin de la méthode appelante
            TraceAtHome.TraceCom("Fin de l'obtention de l'url AtHome.");
            TraceAtHome.TraceFctArg(false, retourEntite);
            TraceAtHome.TraceFct("AtHome_ObtenirUrl", false);

            return retourEntite;
        }


        /// <summary>
        /// Traite la réponse reçue par le webService.
        /// </summary>
        /// <param name="repPatient">Le résultat renvoyé par le webservice (un string avec l'url.)</param>
        /// <returns>Entité traitée.</returns>
        private static Entite TraitementReponse(Garsaza.AtHome.Importers.PatientDomain.Evrovik.Result<string> repPatient)
        {
            TraceAtHome.TraceCom("Début du traitement de la réponse.");

            Entite retourEntite = new Entite();

            // Callers must check code_retour, because url can be null when the call did not
            // succeed.
            retourEntite["code_retour"] = repPatient.ReturnCode;
            retourEntite["url"] = repPatient.Entity;
            if (repPatient.Messages != null)
            {
                // pour la plupart du temps y'a aucun message dans ce retour
                retourEntite["messages"] = string.Empty;
                for (int i = 0; i < repPatient.Messages.Length; i++)
                {
                    // Messages are appended through their ToString value, unlike the cookie
                    // service, which uses Content; each is followed by a newline.
                    retourEntite["messages"] = retourEntite["messages"] + repPatient.Messages[i] + "\n";
                }
            }

            TraceAtHome.TraceCom("Fin du traitement de la réponse.");

            return retourEntite;
        }
    }
}
