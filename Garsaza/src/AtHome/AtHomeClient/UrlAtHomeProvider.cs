using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using Garsaza.CustomerPortal.WebServices.Contracts;

namespace Garsaza.AtHome.AtHomeClient
{
    /// <summary>
    /// Resolves a customer's AtHome address through the portal customer SOAP service.
    /// </summary>
    internal class UrlAtHomeProvider
    {
        private const string UrlCustomerWebService = "https://customers.portal.example/WebServices/CustomerWebService.svc";
        private readonly string _uniqueCode;

        public UrlAtHomeProvider(string uniqueCode)
        {
            _uniqueCode = uniqueCode;
        }

        /// <summary>
        /// Returns null when the customer is unknown.
        /// </summary>
        public string GetUrlAtHome()
        {
            // The host program's appSettings key UrlCustomerWebService, when set, replaces the
            // constant address.
            var urlCustomerWebService = ConfigurationManager.AppSettings["UrlCustomerWebService"] ?? UrlCustomerWebService;
            var endPointAdress = new EndpointAddress(urlCustomerWebService);
            var channelFactory = new ChannelFactory<ICustomerWebService>(new BasicHttpBinding(urlCustomerWebService.StartsWith("https") ? BasicHttpSecurityMode.Transport : 
                BasicHttpSecurityMode.None) {OpenTimeout = TimeSpan.FromSeconds(10)}, endPointAdress);

            var client = channelFactory.CreateChannel();
            var result = client.GetCustomerByUniqueCode(_uniqueCode);
            channelFactory.Close();

            if (result == null)
                return null;

            // Single throws unless exactly one module is named "AtHome"; a null module list also
            // throws.
            return result.ModulesInformation.Single(x => x.Name == "AtHome").Url;
        }
    }
}
