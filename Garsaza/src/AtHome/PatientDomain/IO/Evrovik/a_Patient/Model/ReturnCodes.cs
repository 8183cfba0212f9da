using System.ComponentModel;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Model
{
    /// <summary>
    /// Return codes the client gives itself; the number is the ReturnCode sent with the text of
    /// the description.
    /// </summary>
    public enum ReturnCodes
    {
        [Description("Succès")]
        Success = 200,

        [Description("Impossible de récupérer l'url d'AtHome")]
        UrlCannotBeObtained = 2003,

        [Description("L'authentification a échoué")]
        AuthenticationFailed = 2004
    }
}
