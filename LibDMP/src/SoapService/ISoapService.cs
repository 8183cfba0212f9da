using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Web.Services3;
using LibDMP.DLL;

namespace LibDMP.SoapService
{
    /// <summary>
    /// Base of the service wrappers: the proxy addressed at https://si_dmp_domain/si-dmp-server/v2/services/NomService
    /// (si_dmp_domain may also give its own scheme, e.g. http://127.0.0.1:8080), authenticated by
    /// the client certificate, through the proxy_* settings when utilise_proxy is set.
    /// </summary>
    public abstract class ISoapService<T>
        where T : WebServicesClientProtocol, new()
    {
        public const string CHEMIN_SERVICES = "/si-dmp-server/v2/services/";

        protected T m_Service;

        public ISoapService(X509Certificate2 AuthCer, string NomService)
        {
            m_Service = new T();
            m_Service.Url = Adresse(NomService);
            if (AuthCer != null)
                m_Service.ClientCertificates.Add(AuthCer);
            if (Lib.Infos.GetProp<bool>("utilise_proxy", false))
                m_Service.Proxy = new WebProxy(Lib.Infos.GetProp<string>("proxy_host"), Convert.ToInt32(Lib.Infos.GetProp<string>("proxy_port")));
        }

        /// <summary>
        /// The address of a DMP service
        /// </summary>
        public static string Adresse(string NomService)
        {
            string Domaine = Lib.Infos.GetProp<string>("si_dmp_domain").TrimEnd('/');
            if (!Domaine.Contains("://"))
                Domaine = "https://" + Domaine;
            return Domaine + CHEMIN_SERVICES + NomService;
        }

        /// <summary>
        /// The proxy, to set its policy
        /// </summary>
        public T WebServices
        {
            get { return m_Service; }
        }
    }
}
