/*
 * WCF service contract with one login operation that takes a SAML string and returns
 * Result<String>.
 */
using System;
using System.ServiceModel;
using Garsaza.CustomerPortal.Authentication.WS;

namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    [ServiceContract]
    interface IAuthenticationService
    {
        [OperationContract]
        Result<String> Login(String SAML);
    }
}
