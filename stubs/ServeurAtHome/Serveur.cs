// Stand-in for the vendor's servers that Garsaza calls: the customer portal (SOAP
// CustomerWebService.svc GetCustomerByUniqueCode, REST api/ApiLogin/GetAuthData) and the AtHome
// platform (REST api/Authentification/Login, SOAP soap/v0/patient, soap/v0/medicament and
// soap/v0/linkedId). It listens on 127.0.0.1 only, knows the customers, API accounts, linked ids,
// units and administration plans of a JSON file given at start, and keeps patients, their files
// and the recorded doses in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using HttpRequestMessageProperty = System.ServiceModel.Channels.HttpRequestMessageProperty;
using System.ServiceModel.Description;
using System.Text;
using Garsaza.AtHome.AtHomeClient;
using Garsaza.AtHome.Infrastructure;
using Garsaza.AtHome.Infrastructure.Business;
using Garsaza.AtHome.MedicalDomain.IO.Model;
using Garsaza.CustomerPortal.Storage.EF.Model;
using Newtonsoft.Json;

namespace ServeurAtHome
{
    /// <summary>
    /// Données de départ : clients du portail (code unique, applications, comptes API dont le
    /// secret est en clair), identifiants liés d'un logiciel, unités et plans d'administration.
    /// </summary>
    public class Donnees
    {
        public List<CustomerData> Clients { get; set; } = new List<CustomerData>();
        public List<LienId> Patients { get; set; } = new List<LienId>();
        public List<Unite> Unites { get; set; } = new List<Unite>();
        public List<PlanAdministration> Plans { get; set; } = new List<PlanAdministration>();

        public static Donnees Lire(string chemin)
        {
            return JsonConvert.DeserializeObject<Donnees>(File.ReadAllText(chemin));
        }
    }

    /// <summary>
    /// Identifiant d'un logiciel (IdExterne, pour le logiciel IdLogiciel = sa clé API) et son
    /// identifiant AtHome.
    /// </summary>
    public class LienId
    {
        public string IdLogiciel { get; set; }
        public string IdExterne { get; set; }
        public decimal Id { get; set; }
    }

    /// <summary>
    /// Unité de service : ses patients, par identifiant AtHome.
    /// </summary>
    public class Unite : LienId
    {
        public decimal[] Patients { get; set; } = new decimal[0];
    }

    public class Serveur
    {
        public const string CookieAuth = "GarsazaCookieAuth";

        private readonly int _port;
        private readonly List<ServiceHost> _hotes = new List<ServiceHost>();
        private HttpListener _rest;

        internal readonly Donnees Donnees;
        internal readonly object Verrou = new object();
        // Jetons SAML donnés par le portail, et sessions AtHome ouvertes avec l'un d'eux : code du client.
        private readonly Dictionary<string, string> _jetons = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        public Serveur(int port, Donnees donnees)
        {
            _port = port;
            Donnees = donnees;
        }

        public string UrlBase => "http://127.0.0.1:" + _port;
        public string UrlAtHome => UrlBase + "/athome";
        public string UrlCustomerWebService => UrlBase + "/WebServices/CustomerWebService.svc";
        public string UrlAuthenticationWebService => UrlBase + "/api/ApiLogin/GetAuthData?apiKey={0}&apiSecret={1}&uniqueCode={2}";

        public void Demarrer()
        {
            Heberger(new ServicePortail(this), typeof(Garsaza.CustomerPortal.WebServices.Contracts.ICustomerWebService), UrlCustomerWebService);
            Heberger(new ServicePatient(this), typeof(Garsaza.AtHome.Importers.PatientDomain.Evrovik.IPatientService), UrlAtHome + "/soap/v0/patient");
            Heberger(new ServiceMedicament(this), typeof(Garsaza.AtHome.MedicalDomain.IO.WebService.IMedicamentWebService), UrlAtHome + "/soap/v0/medicament");
            Heberger(new ServiceLinkedId(this), typeof(Garsaza.AtHome.Common.IO.WebService.ILinkedIdWebService), UrlAtHome + "/soap/v0/linkedId");

            _rest = new HttpListener();
            _rest.Prefixes.Add(UrlBase + "/api/");
            _rest.Prefixes.Add(UrlAtHome + "/api/");
            _rest.Start();
            _rest.BeginGetContext(Requete, null);
        }

        private void Heberger(object service, Type contrat, string adresse)
        {
            // Every endpoint binds the same host name (127.0.0.1) so that they share the port.
            var binding = new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact, MaxReceivedMessageSize = 20 * 1024 * 1024 };
            var hote = new ServiceHost(service, new Uri(adresse));
            var debogage = hote.Description.Behaviors.Find<ServiceDebugBehavior>();
            debogage.HttpHelpPageEnabled = false;
            debogage.IncludeExceptionDetailInFaults = true;
            hote.AddServiceEndpoint(contrat, binding, "");
            hote.Open();
            _hotes.Add(hote);
        }

        private void Requete(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _rest.EndGetContext(ar);
                _rest.BeginGetContext(Requete, null);
            }
            catch (Exception)
            {
                return; // arrêté
            }
            try
            {
                var chemin = ctx.Request.Url.AbsolutePath;
                if (ctx.Request.HttpMethod == "GET" && chemin == "/api/ApiLogin/GetAuthData")
                    Repondre(ctx, 200, JsonConvert.SerializeObject(GetAuthData(ctx.Request.QueryString["apiKey"], ctx.Request.QueryString["apiSecret"], ctx.Request.QueryString["uniqueCode"])));
                else if (ctx.Request.HttpMethod == "POST" && chemin == "/athome/api/Authentification/Login")
                    Login(ctx);
                else
                    Repondre(ctx, 404, "");
            }
            catch (Exception e)
            {
                Repondre(ctx, 500, e.Message);
            }
        }

        private static void Repondre(HttpListenerContext ctx, int statut, string corps)
        {
            var octets = Encoding.UTF8.GetBytes(corps);
            ctx.Response.StatusCode = statut;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = octets.Length;
            ctx.Response.OutputStream.Write(octets, 0, octets.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// Portail : la clé et l'empreinte SHA-256 du secret doivent être celles d'un compte API du
        /// client ; en retour, l'adresse AtHome et un jeton SAML à usage unique.
        /// </summary>
        private ActionResult<CustomerAuthResult> GetAuthData(string apiKey, string apiSecret, string uniqueCode)
        {
            lock (Verrou)
            {
                var client = Client(uniqueCode);
                var compte = client?.Apis?.FirstOrDefault(a => a.UserName == apiKey && Empreinte(a.Password) == apiSecret);
                if (compte == null)
                    return new ActionResult<CustomerAuthResult>(false, null, new Message(MessageType.Error, "Identifiants API invalides"));

                var jeton = "saml-" + Guid.NewGuid().ToString("N");
                _jetons[jeton] = client.UniqueCode;
                return new ActionResult<CustomerAuthResult>(true, new CustomerAuthResult { Url = UrlAtHome, Saml = jeton }, new Message[0]);
            }
        }

        /// <summary>
        /// AtHome : échange un jeton SAML du portail contre le cookie de session.
        /// </summary>
        private void Login(HttpListenerContext ctx)
        {
            string saml;
            using (var lecteur = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                saml = JsonConvert.DeserializeObject<string>(lecteur.ReadToEnd());

            string code, session = Guid.NewGuid().ToString("N");
            lock (Verrou)
            {
                if (saml == null || !_jetons.TryGetValue(saml, out code))
                {
                    Repondre(ctx, 401, "");
                    return;
                }
                _jetons.Remove(saml);
                _sessions[session] = code;
            }
            ctx.Response.Headers.Add("Set-Cookie", CookieAuth + "=" + session + "; path=/");
            Repondre(ctx, 200, "true");
        }

        internal CustomerData Client(string uniqueCode)
        {
            return Donnees.Clients.FirstOrDefault(c => c.UniqueCode == uniqueCode);
        }

        /// <summary>
        /// Code du client de la session dont le cookie accompagne l'appel SOAP en cours ; sans
        /// session connue l'appel est refusé.
        /// </summary>
        internal string VerifierSession()
        {
            object prop;
            string cookies = null;
            if (OperationContext.Current.IncomingMessageProperties.TryGetValue(HttpRequestMessageProperty.Name, out prop))
                cookies = ((HttpRequestMessageProperty)prop).Headers[HttpRequestHeader.Cookie];

            lock (Verrou)
            {
                foreach (var cookie in (cookies ?? "").Split(';').Select(c => c.Trim()))
                {
                    string code;
                    if (cookie.StartsWith(CookieAuth + "=") && _sessions.TryGetValue(cookie.Substring(CookieAuth.Length + 1), out code))
                        return code;
                }
            }
            throw new FaultException("Session AtHome absente ou inconnue");
        }

        internal static string Empreinte(string secret)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(secret ?? "")).Select(b => b.ToString("x2")));
        }
    }
}
