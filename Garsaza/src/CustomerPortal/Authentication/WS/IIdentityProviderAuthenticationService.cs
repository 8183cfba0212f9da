using System.ServiceModel;
using System.ServiceModel.Web;

namespace Garsaza.CustomerPortal.Authentication.WS {

    /// <summary>
    /// Identity provider authenticating service contract.
    /// </summary>
    [ServiceContract]
    public interface IIdentityProviderAuthenticationService
    {

        /// <summary>
        /// Returns a SAML authentication result for the given credentials.
        /// </summary>
        [OperationContract]
        [WebInvoke]
        SAMLAuthenticationResult Authenticate(AuthenticationCredentials authenticationCredentials);

    }
}
