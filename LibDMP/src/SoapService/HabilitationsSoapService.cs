/*
 * Calls the HabilitationsEndPointImplService proxy. Each method attaches a header built from the
 * caller's VIHF and the endpoint action URN, then invokes the operation with some arguments fixed
 * in the code. Callers supply only the action type or the list mode.
 */
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Security.Cryptography.Xml;

using LibDMP.VIHF;
using LibDMP.HabilitationsService;

namespace LibDMP.SoapService
{
    public class HabilitationsSoapService
        : ISoapService<HabilitationsEndPointImplService>
    {
        /// <summary>
        /// The "habilitations" key goes to the base class along with the certificate.
        /// </summary>
        public HabilitationsSoapService(X509Certificate2 AuthCer)
            : base(AuthCer, "habilitations")
        {

        }

        public WebServiceResponse setAuthorizationMT(actionType type, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-habilitations:HabilitationsEndPoint:setAuthorization", vihf);
            m_Service.AjoutVIHF(headerAdd);

            // Both setAuthorization wrappers use the same action URN and the fixed role
            // MEDECIN_TRAITANT. They differ only in the fourth argument, which is true here and
            // false in setAuthorization.
            return m_Service.setAuthorization(type, true, roleType.MEDECIN_TRAITANT, true);
        }

        public WebServiceResponse setAuthorization(actionType type, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-habilitations:HabilitationsEndPoint:setAuthorization", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.setAuthorization(type, true, roleType.MEDECIN_TRAITANT, false);
        }


        public AuthorizationByPatientResponse getListAutorization(modeType mode, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-habilitations:HabilitationsEndPoint:listAuthorizationByPatient", vihf);
            m_Service.AjoutVIHF(headerAdd);

            // The second argument is always true; only mode varies between calls.
            return m_Service.listAuthorizationByPatient(mode, true);
        }
    }
}
