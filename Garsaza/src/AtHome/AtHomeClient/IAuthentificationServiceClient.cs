using Garsaza.AtHome.Infrastructure.Business;

namespace Garsaza.AtHome.AtHomeClient
{
    /// <summary>
    /// Signs in and gives the AtHome auth cookie.
    /// </summary>
    public interface IAuthentificationServiceClient
    {
        ActionResult<string> Authenticate();
    }
}
