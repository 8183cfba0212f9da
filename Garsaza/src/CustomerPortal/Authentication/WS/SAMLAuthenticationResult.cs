namespace Garsaza.CustomerPortal.Authentication.WS
{
    /// <summary>
    /// Result of IIdentityProviderAuthenticationService.Authenticate.
    /// </summary>
    public class SAMLAuthenticationResult
    {
    }
}
