using Garsaza.AtHome.Infrastructure.Business;
using LibAtHome.Trace_Exception;
using System.Diagnostics;
using LibEntite.Tools;
using LibAtHome.DLL;

namespace LibAtHome.AtHome
{
    /// <summary>
    /// Static entry point: reads the connection settings, authenticates and returns succeeded,
    /// cookie and messages. Nothing is cached, so each call authenticates again.
    /// </summary>
    public static class ObtenirCookie
    {
        /// <summary>
        /// Permet d'obtenir le cookie et de savoir si l'authentification est réussie ou non.
        /// </summary>
        /// /// <code language="css">
        ///CODE RETOUR
        /// 0		Aucune erreur.
        /// -2  Le dossier est introuvable
        /// -4  La DLL n'est pas chargée
        /// -20 Mauvais code instance
        /// -21 Mauvais API KEY
        /// -22 Mauvais API SECRET
        /// </code>
        /// <remarks>
        /// AtHome_ObtenirCookie (appelant) -> ObtenirCookie (Lancer()) (= appel la class ObtenirCookie et la fct Lancer())
        ///                                 -> TraitementRéponse (Lance fonction privée)
        /// <para>
        ///  EXEMPLE :  Code référence.
        ///            AtHomeObtenirCookieRef.Lancer()
        /// </para>
        /// </remarks>
        /// 
        public static Entite Lancer()
        {
            //Trace de début de la méthode DLL
            TraceAtHome.TraceFct("AtHome_ObtenirCookie", true);
            TraceAtHome.TraceCom("Début de l'obtention de du cookie.");

            //Variables necessaires
            string apiKey = DLL.Lib.Infos.GetProp<string>("api_key");
            string apiSecret = DLL.Lib.Infos.GetProp<string>("api_secret");
            string instanceCode = DLL.Lib.Infos.GetProp<string>("instance_code");
            Entite retourEntite = new Entite();

            //Appel du webService
            Garsaza.AtHome.AtHomeClient.AuthentificationServiceClient serviceAuthentification =
                new Garsaza.AtHome.AtHomeClient.AuthentificationServiceClient(apiKey, apiSecret, instanceCode);

            // The outcome is reported in the succeeded field rather than by an exception, so
            // callers must check it before using the cookie.
            ActionResult<string> repAuth = serviceAuthentification.Authenticate();

            // The empty entity built above is replaced here; only the keys set by
            // TraitementReponse reach the caller.
            retourEntite = TraitementReponse(repAuth);

            ////Trace de fin de la méthode appelante
            TraceAtHome.TraceCom("Fin de l'obtention du cookie.");
            // The result is written to the trace without the cookie, which is a credential.
            TraceAtHome.TraceFctArg(false, retourEntite["succeeded"], retourEntite.GetProp<string>("messages", null));
            TraceAtHome.TraceFct("AtHome_ObtenirCookie", false);

            return retourEntite;
        }


        /// <summary>
        /// 	/// Traite la réponse reçue par le webService.
        /// </summary>
        /// <param name="repAuth">Le résultat renvoyé par le webservice (bool et cookie)</param>
        /// <returns>Entité traitée </returns>
        private static Entite TraitementReponse(ActionResult<string> repAuth)
        {
            TraceAtHome.TraceCom("Début du traitement de la réponse.");

            Entite retourEntite = new Entite();

            // Unlike the other services, this one reports a success flag instead of code_retour.
            retourEntite["succeeded"] = repAuth.Succeeded;
            retourEntite["cookie"] = repAuth.Entity;
            // The messages key is present only when the service sent a message array; an empty
            // array yields an empty string.
            if (repAuth.Messages != null)
            {
                // pour la plupart du temps y'a aucun message dans retour database
                retourEntite["messages"] = string.Empty;
                for (int i = 0; i < repAuth.Messages.Length; i++)
                {
                    // Each message Content is appended followed by a newline, so two messages give
                    // "a\nb\n".
                    retourEntite["messages"] = retourEntite["messages"] + repAuth.Messages[i].Content + "\n";
                }
            }

            TraceAtHome.TraceCom("Fin du traitement de la réponse.");

            return retourEntite;
        }
    }
}
