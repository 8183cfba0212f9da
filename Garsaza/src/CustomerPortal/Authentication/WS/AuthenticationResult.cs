/*
 * Pairs a Succeeded flag with an APIData entity from the storage model.
 */
using Garsaza.CustomerPortal.Storage.EF.Model;

namespace Garsaza.CustomerPortal.Authentication.WS
{
    public class AuthenticationResult
    {
        public bool Succeeded { get; set; }
        public APIData APIData { get; set; }

    }
}
