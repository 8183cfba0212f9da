namespace Garsaza.CustomerPortal.Authentication.WS
{
    /// <summary>
    /// Argument of IIdentityProviderAuthenticationService.Authenticate.
    /// </summary>
    public class AuthenticationCredentials
    {
    }
}
