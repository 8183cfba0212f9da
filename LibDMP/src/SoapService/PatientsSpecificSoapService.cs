/*
 * Wraps the PatientSpecificEndPointImplService proxy for patient-list and patient-access
 * operations. Every method builds a header from the VIHF and its operation's action URN, attaches
 * it to m_Service, and then calls that operation. Several boolean arguments are filled with a
 * fixed true.
 */
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;

using LibDMP.VIHF;
using LibDMP.PatientsSpecificService;

namespace LibDMP.SoapService
{
    public class PatientsSpecificSoapService
        : ISoapService<PatientSpecificEndPointImplService>
    {
        public PatientsSpecificSoapService(X509Certificate2 AuthCer)
            : base(AuthCer, "patientsSpecific")
        {

        }
       
        public PatientListDataResponse ListeDMPAutorises(dateTypeEnum dateType, string startDate, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-patients:PatientSpecificEndPoint:patientList", vihf);
            m_Service.AjoutVIHF(headerAdd);

            // The parameters arrive as dateType then startDate, but the proxy takes startDate
            // first. startDate is passed through as a string with no format check here.
            return m_Service.patientList(startDate, dateType, true);
        }

        public PatientAccessResponse CreationComptePatient(otpChannelTypeEnum type, string canal, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-patients:PatientSpecificEndPoint:createPatientAcces", vihf);
            m_Service.AjoutVIHF(headerAdd);

            // The fixed true sits between the channel type and canal, following the proxy's
            // parameter order.
            return m_Service.createPatientAccess(type, true, canal);
        }

        public WebServiceResponse AjoutCanalOTP(otpChannelTypeEnum type, string canal, actionTypeEnum actionType, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-patients:PatientSpecificEndPoint:PatientOTPUpdate", vihf);
            m_Service.AjoutVIHF(headerAdd);

            // Two fixed true values are interleaved: one after the channel type and one after
            // actionType.
            return m_Service.patientOTPUpdate(type, true, canal, actionType, true);
        }

        public PatientAccessResponse MajAccesPatient(VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:si-dmp-patients:PatientSpecificEndPoint:updatePatientAccess", vihf);
            m_Service.AjoutVIHF(headerAdd);

            // The operation takes no arguments, so the VIHF carried in the header is the only
            // input.
            return m_Service.updatePatientAccess();
        }
    }
}
