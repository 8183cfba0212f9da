// Client of the DMP's patient-specific service: the proxy PatientSpecificEndPointImplService with
// the VIHF header, its operations patientList, createPatientAccess, patientOTPUpdate and
// updatePatientAccess, and their messages.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Web.Services3;

namespace LibDMP.PatientsSpecificService
{
    /// <summary>
    /// SOAP client for the urn:si-dmp-patients binding. All four operations send the same vihf
    /// header and use document/literal wrapped messages.
    /// </summary>
    [WebServiceBinding(Name = "PatientSpecificEndPointImplServiceSoapBinding", Namespace = "urn:si-dmp-patients")]
    public class PatientSpecificEndPointImplService : WebServicesClientProtocol
    {
        /// <summary>
        /// Every SoapHeader("vihf") attribute below names this field. Its InOut direction lets a
        /// response overwrite it, so the value after a call may differ from what AjoutVIHF stored.
        /// </summary>
        public SoapUnknownHeader[] vihf;

        /// <summary>
        /// Call this before any of the four operations; no other code in this class assigns the
        /// header.
        /// </summary>
        public void AjoutVIHF(SoapUnknownHeader[] vihf)
        {
            this.vihf = vihf;
        }

        public PatientSpecificEndPointImplService()
        {
            // The endpoint expects SOAP 1.2; without this the default SOAP 1.1 envelope would be
            // used.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:si-dmp-patients:PatientSpecificEndPoint:patientList", RequestNamespace = "urn:si-dmp-patients", ResponseNamespace = "urn:si-dmp-patients", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public PatientListDataResponse patientList([XmlElement(Form = XmlSchemaForm.Unqualified)] string startDate, [XmlElement(Form = XmlSchemaForm.Unqualified)] dateTypeEnum dateType, [XmlIgnore] bool dateTypeSpecified)
        {
            // startDate goes out as a string exactly as given, with no format check. dateType is
            // left out when dateTypeSpecified is false. The array order must match the parameter
            // order of the method.
            object[] results = this.Invoke("patientList", new object[] { startDate, dateType, dateTypeSpecified });
            // The cast succeeds because the response element is declared as
            // PatientListDataResponse, one of the subtypes registered by XmlInclude below.
            return (PatientListDataResponse)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:si-dmp-patients:PatientSpecificEndPoint:createPatientAccess", RequestNamespace = "urn:si-dmp-patients", ResponseNamespace = "urn:si-dmp-patients", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public PatientAccessResponse createPatientAccess([XmlElement(Form = XmlSchemaForm.Unqualified)] otpChannelTypeEnum otpChannelType, [XmlIgnore] bool otpChannelTypeSpecified, [XmlElement(Form = XmlSchemaForm.Unqualified)] string otpChannelValue)
        {
            // otpChannelValue is sent as a plain string whatever channel is chosen, and its
            // content is not checked here. otpChannelType is omitted when its flag is false.
            object[] results = this.Invoke("createPatientAccess", new object[] { otpChannelType, otpChannelTypeSpecified, otpChannelValue });
            // createPatientAccess and updatePatientAccess both return PatientAccessResponse, which
            // adds login and password to context and status.
            return (PatientAccessResponse)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:si-dmp-patients:PatientSpecificEndPoint:patientOTPUpdate", RequestNamespace = "urn:si-dmp-patients", ResponseNamespace = "urn:si-dmp-patients", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public WebServiceResponse patientOTPUpdate([XmlElement(Form = XmlSchemaForm.Unqualified)] otpChannelTypeEnum otpChannelType, [XmlIgnore] bool otpChannelTypeSpecified, [XmlElement(Form = XmlSchemaForm.Unqualified)] string otpChannelValue, [XmlElement(Form = XmlSchemaForm.Unqualified)] actionTypeEnum action, [XmlIgnore] bool actionSpecified)
        {
            // Two independent flags decide whether otpChannelType and action are written, so
            // either can be left out while otpChannelValue is still sent.
            object[] results = this.Invoke("patientOTPUpdate", new object[] { otpChannelType, otpChannelTypeSpecified, otpChannelValue, action, actionSpecified });
            // Only context and status come back from this operation.
            return (WebServiceResponse)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:si-dmp-patients:PatientSpecificEndPoint:updatePatientAccess", RequestNamespace = "urn:si-dmp-patients", ResponseNamespace = "urn:si-dmp-patients", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public PatientAccessResponse updatePatientAccess()
        {
            // There are no parameters, so the request body is an empty updatePatientAccess wrapper
            // element.
            object[] results = this.Invoke("updatePatientAccess", new object[0]);
            return (PatientAccessResponse)results[0];
        }
    }

    /// <summary>
    /// Both XmlInclude lines are needed for the serializer to read the two derived response types
    /// in place of this base class.
    /// </summary>
    [XmlInclude(typeof(PatientListDataResponse))]
    [XmlInclude(typeof(PatientAccessResponse))]
    [XmlType(Namespace = "urn:si-dmp-patients")]
    public class WebServiceResponse
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string context;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string status;
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public class PatientListDataResponse : WebServiceResponse
    {
        /// <summary>
        /// The element name keeps the lower-case l of patientlistData and must match the wire name
        /// exactly.
        /// </summary>
        [XmlElement("patientlistData", Form = XmlSchemaForm.Unqualified)] public PatientListData[] patientlistData;
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public class PatientListData
    {
        /// <summary>
        /// A patient can carry several identifiers, each pairing a nationalId with its
        /// nationalIdType.
        /// </summary>
        [XmlElement("patientIdentifier", Form = XmlSchemaForm.Unqualified)] public PatientIdentifierListData[] patientIdentifier;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string lastName;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string patronymicalName;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string firstName;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string dateOfBirth;
        /// <summary>
        /// Read as an xsd boolean: only true, false, 1 or 0 deserialize, and the field stays false
        /// when the element is absent.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public bool MT;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string message;
        /// <summary>
        /// lastAccessDate, lastUpdateDate and lastAddDate stay strings, and their format is not
        /// checked.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string lastAccessDate;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string lastUpdateDate;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string lastAddDate;
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public class PatientIdentifierListData
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string nationalId;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string nationalIdType;
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public class PatientAccessResponse : WebServiceResponse
    {
        /// <summary>
        /// login and password are filled only in the responses of createPatientAccess and
        /// updatePatientAccess.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string login;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string password;
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public enum dateTypeEnum
    {
        /// <summary>
        /// Member names are sent as they are, so the spelling LASTAUTORIZATION is the value on the
        /// wire.
        /// </summary>
        LASTAUTORIZATION,
        LASTDOC,
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public enum otpChannelTypeEnum
    {
        /// <summary>
        /// Channel for otpChannelType in both createPatientAccess and patientOTPUpdate, serialized
        /// by name.
        /// </summary>
        SMS,
        EMAIL,
    }

    [XmlType(Namespace = "urn:si-dmp-patients")]
    public enum actionTypeEnum
    {
        /// <summary>
        /// Actions for patientOTPUpdate. Unlike actionType in the habilitations client, this enum
        /// also has MODIFICATION.
        /// </summary>
        AJOUT,
        SUPPRESSION,
        MODIFICATION,
    }
}
