// Client of the DMP's authorization service (habilitations): the proxy
// HabilitationsEndPointImplService with the VIHF header, its operations setAuthorization and
// listAuthorizationByPatient, and their messages.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Web.Services3;

namespace LibDMP.HabilitationsService
{
    /// <summary>
    /// SOAP client for the urn:si-dmp-habilitations binding. Both operations send the vihf header
    /// and use document/literal wrapped messages.
    /// </summary>
    [WebServiceBinding(Name = "HabilitationsEndPointImplServiceSoapBinding", Namespace = "urn:si-dmp-habilitations")]
    public class HabilitationsEndPointImplService : WebServicesClientProtocol
    {
        /// <summary>
        /// Every SoapHeader("vihf") attribute below names this field. Its InOut direction means a
        /// response can also fill it, so after a call it may no longer hold what AjoutVIHF set.
        /// </summary>
        public SoapUnknownHeader[] vihf;

        /// <summary>
        /// Must run before setAuthorization or listAuthorizationByPatient, since nothing else in
        /// this class sets the header.
        /// </summary>
        public void AjoutVIHF(SoapUnknownHeader[] vihf)
        {
            this.vihf = vihf;
        }

        public HabilitationsEndPointImplService()
        {
            // The service expects SOAP 1.2 envelopes. Without this line the protocol's default
            // SOAP 1.1 envelope would be sent.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:si-dmp-habilitations:HabilitationsEndPoint:setAuthorization", RequestNamespace = "urn:si-dmp-habilitations", ResponseNamespace = "urn:si-dmp-habilitations", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public WebServiceResponse setAuthorization([XmlElement(Form = XmlSchemaForm.Unqualified)] actionType action, [XmlIgnore] bool actionSpecified, [XmlElement(Form = XmlSchemaForm.Unqualified)] roleType role, [XmlIgnore] bool roleSpecified)
        {
            // Each Specified flag travels with its value. When actionSpecified or roleSpecified is
            // false, the serializer leaves that element out of the request.
            object[] results = this.Invoke("setAuthorization", new object[] { action, actionSpecified, role, roleSpecified });
            // The wrapped response holds a single return element, read here as results[0]. It
            // carries only context and status.
            return (WebServiceResponse)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:si-dmp-habilitations:HabilitationsEndPoint:listAuthorizationByPatient", RequestNamespace = "urn:si-dmp-habilitations", ResponseNamespace = "urn:si-dmp-habilitations", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public AuthorizationByPatientResponse listAuthorizationByPatient([XmlElement(Form = XmlSchemaForm.Unqualified)] modeType mode, [XmlIgnore] bool modeSpecified)
        {
            // With modeSpecified false, no mode element is sent.
            object[] results = this.Invoke("listAuthorizationByPatient", new object[] { mode, modeSpecified });
            // The result is the subtype that adds the authorization list to context and status.
            return (AuthorizationByPatientResponse)results[0];
        }
    }

    /// <summary>
    /// XmlInclude lets the serializer accept an AuthorizationByPatientResponse wherever this base
    /// type appears.
    /// </summary>
    [XmlInclude(typeof(AuthorizationByPatientResponse))]
    [XmlType(Namespace = "urn:si-dmp-habilitations")]
    public class WebServiceResponse
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string context;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string status;
    }

    [XmlType(Namespace = "urn:si-dmp-habilitations")]
    public class AuthorizationByPatientResponse : WebServiceResponse
    {
        /// <summary>
        /// The listOfAuthorizationByPatient elements repeat directly inside the response, with no
        /// wrapper element around them.
        /// </summary>
        [XmlElement("listOfAuthorizationByPatient", Form = XmlSchemaForm.Unqualified)] public AuthorizationByPatient[] listOfAuthorizationByPatient;
    }

    [XmlType(Namespace = "urn:si-dmp-habilitations")]
    public class AuthorizationByPatient
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string nationalId;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string nationalIdType;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string lastName;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string firstName;
        /// <summary>
        /// codeSpeciality and libSpeciality are read into two separate arrays, and this class does
        /// not pair them up.
        /// </summary>
        [XmlElement("codeSpeciality", Form = XmlSchemaForm.Unqualified)] public string[] codeSpeciality;
        [XmlElement("libSpeciality", Form = XmlSchemaForm.Unqualified)] public string[] libSpeciality;
        /// <summary>
        /// Each specificRight element must spell a roleType member name, or deserialization of the
        /// whole response fails.
        /// </summary>
        [XmlElement("specificRight", Form = XmlSchemaForm.Unqualified)] public roleType[] specificRight;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string mode;
        /// <summary>
        /// These dates arrive as plain strings and are not parsed here.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string startOfAuthorization;
        [XmlElement(Form = XmlSchemaForm.Unqualified)] public string lastActionDate;
    }

    /// <summary>
    /// Member names are the values written on the wire.
    /// </summary>
    [XmlType(Namespace = "urn:si-dmp-habilitations")]
    public enum actionType
    {
        AJOUT,
        SUPPRESSION,
    }

    [XmlType(Namespace = "urn:si-dmp-habilitations")]
    public enum roleType
    {
        MEDECIN_TRAITANT,
        MT,
    }

    [XmlType(Namespace = "urn:si-dmp-habilitations")]
    public enum modeType
    {
        /// <summary>
        /// Filter values for listAuthorizationByPatient, serialized by name exactly as written.
        /// </summary>
        ACTIVE,
        INTERDITE,
        TOUTE,
    }
}
