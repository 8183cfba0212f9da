/*
 * Wraps the GDP_Service SOAP proxy. Each public method first builds a header from the caller's
 * VIHF and an HL7 v3 interaction URN and attaches it to m_Service. It then passes the HL7 message
 * to the proxy unchanged and returns the proxy's reply. Only three proxy operations are reached,
 * so several methods differ in name only.
 */
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;

using LibDMP.VIHF;
using LibDMP.GestionDossierPatientPartageService;

namespace LibDMP.SoapService
{
    public class GDPSoapService
        : ISoapService<GDP_Service>
    {
        /// <summary>
        /// The certificate and the "patients" key go to the base class; m_Service, used below, is
        /// inherited from it.
        /// </summary>
        public GDPSoapService(X509Certificate2 AuthCer)
            : base(AuthCer, "patients")
        {

        }

        public PRPA_IN201311UV02_ResponseType addPatient(PRPA_IN201311UV02 hl7Message, VIHF.VIHF vihf)
        {
            // The URN names the HL7 interaction being sent and matches the message type of the
            // proxy call below (201311 here).
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:hl7-org:v3:PRPA_IN201311UV02", vihf);
            // The header is attached before the call. A new header is built for every request from
            // that call's VIHF.
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.PatientAdd_PRPA_IN201311UV02(hl7Message);
        }
        /// <summary>
        /// Identical to Recuperation: same URN and same demographics query. Any difference comes
        /// only from the PRPA_IN201307UV02 message the caller builds.
        /// </summary>
        public PRPA_IN201308UV02 TestExistence(PRPA_IN201307UV02 hl7Message, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:hl7-org:v3:PRPA_IN201307UV02", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.PatientGetDemographics_PRPA_IN201307UV02(hl7Message);
        }
        /// <summary>
        /// Reactivation, Modification and Fermeture send the same 201314 revise message to the same
        /// operation, so what the server does depends only on the contents of hl7Message.
        /// </summary>
        public PRPA_IN201314UV02_ResponseType Reactivation(PRPA_IN201314UV02 hl7Message, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:hl7-org:v3:PRPA_IN201314UV02", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.PatientRevise_PRPA_IN201314UV02(hl7Message);
        }
        public PRPA_IN201308UV02 Recuperation(PRPA_IN201307UV02 hl7Message, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:hl7-org:v3:PRPA_IN201307UV02", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.PatientGetDemographics_PRPA_IN201307UV02(hl7Message);
        }
        public PRPA_IN201314UV02_ResponseType Modification(PRPA_IN201314UV02 hl7Message, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:hl7-org:v3:PRPA_IN201314UV02", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.PatientRevise_PRPA_IN201314UV02(hl7Message);
        }
        public PRPA_IN201314UV02_ResponseType Fermeture(PRPA_IN201314UV02 hl7Message, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:hl7-org:v3:PRPA_IN201314UV02", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.PatientRevise_PRPA_IN201314UV02(hl7Message);
        }
    }
}
