// Client of the DMP's shared patient record service (GestionDossierPatientPartage): the HL7 v3
// patient registry messages that the requests build and read, and the proxy GDP_Service that
// sends them with the VIHF header.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Microsoft.Web.Services3;

namespace LibDMP.GestionDossierPatientPartageService
{
    /// <summary>
    /// Sends SOAP 1.2 requests to the GestionDossierPatientPartage_Binding_Soap12 binding. Each
    /// operation hands its request object to Invoke, which writes it as the whole body, attaches
    /// whatever the vihf field holds as headers, and reads the reply back into the declared return
    /// type. AjoutVIHF therefore has to be called before an operation for the header to go out with
    /// it.
    /// </summary>
    [WebServiceBinding(Name = "GestionDossierPatientPartage_Binding_Soap12", Namespace = "urn:hl7-org:v3")]
    public class GDP_Service : WebServicesClientProtocol
    {
        /// <summary>
        /// The SoapHeader attributes below find this field by its name, so renaming it breaks every
        /// operation. Because the direction is InOut, headers from the response are also written
        /// back into this field, so after a call it may no longer hold what was passed to
        /// AjoutVIHF.
        /// </summary>
        public SoapUnknownHeader[] vihf;

        /// <summary>
        /// Stores the caller's array reference without copying it, so later changes to that array
        /// affect the next request; passing null sends no header.
        /// </summary>
        public void AjoutVIHF(SoapUnknownHeader[] vihf)
        {
            this.vihf = vihf;
        }

        public GDP_Service()
        {
            // Without this line Invoke would build a SOAP 1.1 envelope, which does not match the
            // Soap12 binding named on the class.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        /// <summary>
        /// With Bare parameter style there is no wrapper element: the request object itself becomes
        /// the body, under the element name of its parameter in the HL7 v3 namespace, and the reply
        /// body is read as PRPA_IN201308UV02.
        /// </summary>
        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:hl7-org:v3:PRPA_IN201307UV02", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("PRPA_IN201308UV02", Namespace = "urn:hl7-org:v3")]
        public PRPA_IN201308UV02 PatientGetDemographics_PRPA_IN201307UV02([XmlElement(Namespace = "urn:hl7-org:v3")] PRPA_IN201307UV02 PRPA_IN201307UV02)
        {
            // Invoke looks up this method's attributes by the string name, so the string must
            // match the method name exactly; results[0] holds the deserialized return value.
            object[] results = this.Invoke("PatientGetDemographics_PRPA_IN201307UV02", new object[] { PRPA_IN201307UV02 });
            return (PRPA_IN201308UV02)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:hl7-org:v3:PRPA_IN201311UV02", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("PRPA_IN201311UV02_Response", Namespace = "urn:hl7-org:v3")]
        public PRPA_IN201311UV02_ResponseType PatientAdd_PRPA_IN201311UV02([XmlElement(Namespace = "urn:hl7-org:v3")] PRPA_IN201311UV02 PRPA_IN201311UV02)
        {
            // The reply is a PRPA_IN201311UV02_ResponseType, whose Item holds whichever of its two
            // message types the server sent; callers must test its runtime type.
            object[] results = this.Invoke("PatientAdd_PRPA_IN201311UV02", new object[] { PRPA_IN201311UV02 });
            return (PRPA_IN201311UV02_ResponseType)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:hl7-org:v3:PRPA_IN201314UV02", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("PRPA_IN201314UV02_Response", Namespace = "urn:hl7-org:v3")]
        public PRPA_IN201314UV02_ResponseType PatientRevise_PRPA_IN201314UV02([XmlElement(Namespace = "urn:hl7-org:v3")] PRPA_IN201314UV02 PRPA_IN201314UV02)
        {
            // Same pattern as PatientAdd: the answer comes back as one of two message types inside
            // Item, and the caller has to check which one arrived.
            object[] results = this.Invoke("PatientRevise_PRPA_IN201314UV02", new object[] { PRPA_IN201314UV02 });
            return (PRPA_IN201314UV02_ResponseType)results[0];
        }
    }

    /// <summary>
    /// The XmlInclude list names the derived types the serializer accepts through xsi:type where a
    /// field is declared as ANY, such as MCCI_MT000300UV01AttentionLine.value or
    /// PRPA_MT201303UV02AdministrativeObservation.value. Putting any other derived type into such a
    /// field may require adding it here.
    /// </summary>
    [XmlInclude(typeof(BL))]
    [XmlInclude(typeof(ED))]
    [XmlInclude(typeof(ST))]
    [XmlInclude(typeof(CD))]
    [XmlInclude(typeof(CE))]
    [XmlInclude(typeof(CV))]
    [XmlInclude(typeof(CS))]
    [XmlInclude(typeof(II))]
    [XmlInclude(typeof(TS))]
    [XmlInclude(typeof(PRPA_MT201302UV02PatientstatusCode))]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class ANY
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class BL : ANY
    {
        /// <summary>
        /// Written as the value attribute only when valueSpecified is true.
        /// </summary>
        [XmlAttribute] public bool value;
        /// <summary>
        /// Companion flag following the XmlSerializer Specified pattern. It defaults to false, so a
        /// BL with value = true but valueSpecified left false is written with no value attribute at
        /// all. On read, the flag is set when the attribute is present.
        /// </summary>
        [XmlIgnore] public bool valueSpecified;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class BIN : ANY
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ED : BIN
    {
        /// <summary>
        /// Each text node of the element becomes one array entry; join the entries to get the full
        /// text. The field is null when the element has no text.
        /// </summary>
        [XmlText] public string[] Text;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ST : ED
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class SC : ST
    {
        [XmlAttribute] public string code;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ADXP : ST
    {
    }

    /// <summary>
    /// The dotted TypeName values match the schema type names. The subclasses add no members; they
    /// exist only so AD.Items can pick an element name from the runtime type.
    /// </summary>
    [XmlType(TypeName = "adxp.streetAddressLine", Namespace = "urn:hl7-org:v3")]
    public class adxpstreetAddressLine : ADXP
    {
    }

    [XmlType(TypeName = "adxp.additionalLocator", Namespace = "urn:hl7-org:v3")]
    public class adxpadditionalLocator : ADXP
    {
    }

    [XmlType(TypeName = "adxp.postalCode", Namespace = "urn:hl7-org:v3")]
    public class adxppostalCode : ADXP
    {
    }

    [XmlType(TypeName = "adxp.city", Namespace = "urn:hl7-org:v3")]
    public class adxpcity : ADXP
    {
    }

    [XmlType(TypeName = "adxp.country", Namespace = "urn:hl7-org:v3")]
    public class adxpcountry : ADXP
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ENXP : ST
    {
        /// <summary>
        /// An attribute of array type is written as a single space-separated list, for example
        /// qualifier="BR SP".
        /// </summary>
        [XmlAttribute] public EntityNamePartQualifier[] qualifier;
    }

    [XmlType(TypeName = "en.given", Namespace = "urn:hl7-org:v3")]
    public class engiven : ENXP
    {
    }

    [XmlType(TypeName = "en.family", Namespace = "urn:hl7-org:v3")]
    public class enfamily : ENXP
    {
    }

    [XmlType(TypeName = "en.prefix", Namespace = "urn:hl7-org:v3")]
    public class enprefix : ENXP
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class CD : ANY
    {
        /// <summary>
        /// All three attributes are plain strings and are left out of the XML when null; nothing
        /// here checks that code and codeSystem are set together.
        /// </summary>
        [XmlAttribute] public string code;
        [XmlAttribute] public string codeSystem;
        [XmlAttribute] public string displayName;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class CE : CD
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class CV : CE
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class CS : CV
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class II : ANY
    {
        /// <summary>
        /// root and extension are written only when non-null; an II with both null serializes as an
        /// empty element.
        /// </summary>
        [XmlAttribute] public string root;
        [XmlAttribute] public string extension;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class URL : ANY
    {
        /// <summary>
        /// Inherited by TEL; a null value omits the attribute.
        /// </summary>
        [XmlAttribute] public string value;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class TEL : URL
    {
        /// <summary>
        /// Like other enum arrays held in attributes, several uses are written space-separated in
        /// one attribute, for example use="H MC".
        /// </summary>
        [XmlAttribute] public TelecommunicationAddressUse[] use;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class QTY : ANY
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class TS : QTY
    {
        /// <summary>
        /// Kept as a string, so the timestamp is passed through as given, with no parsing or format
        /// check in either direction.
        /// </summary>
        [XmlAttribute] public string value;
    }

    /// <summary>
    /// SXCM_TS and IVL_TS add no members, so an IVL_TS here carries only the single value attribute
    /// inherited from TS.
    /// </summary>
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class SXCM_TS : TS
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class IVL_TS : SXCM_TS
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class AD : ANY
    {
        /// <summary>
        /// The element name of each part comes from its runtime type, and the array order is the
        /// document order. An item whose type is not one of the five listed, including a plain
        /// ADXP, cannot be written.
        /// </summary>
        [XmlElement("additionalLocator", typeof(adxpadditionalLocator))]
        [XmlElement("city", typeof(adxpcity))]
        [XmlElement("country", typeof(adxpcountry))]
        [XmlElement("postalCode", typeof(adxppostalCode))]
        [XmlElement("streetAddressLine", typeof(adxpstreetAddressLine))]
        public ADXP[] Items;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class EN : ANY
    {
        /// <summary>
        /// Name parts and the free Text are kept in separate arrays, so the original interleaving
        /// of text and parts is not preserved on a round trip.
        /// </summary>
        [XmlElement("family", typeof(enfamily))]
        [XmlElement("given", typeof(engiven))]
        [XmlElement("prefix", typeof(enprefix))]
        public ENXP[] Items;
        [XmlText] public string[] Text;
    }

    /// <summary>
    /// PN and ON add nothing to EN; they only give the schema type names that the person and
    /// organization name fields use.
    /// </summary>
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PN : EN
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ON : EN
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityNamePartQualifier
    {
        AC,
        AD,
        BR,
        CL,
        IN,
        LS,
        NB,
        PR,
        SP,
        TITLE,
        VV,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum TelecommunicationAddressUse
    {
        H,
        HP,
        HV,
        WP,
        DIR,
        PUB,
        BAD,
        TMP,
        AS,
        EC,
        MC,
        PG,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum AcknowledgementType
    {
        AA,
        AE,
        AR,
        CA,
        CE,
        CR,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum CommunicationFunctionType
    {
        RCV,
        SND,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityClassDevice
    {
        DEV,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityDeterminerSpecific
    {
        INSTANCE,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActClassControlAct
    {
        CACT,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum x_ActMoodIntentEvent
    {
        EVN,
    }

    /// <summary>
    /// The transmission wrapper the requests share; each adds its controlActProcess after it.
    /// </summary>
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class MCCI_MT000100UV01Message
    {
        /// <summary>
        /// The XmlSerializer writes fields in declaration order, with base-class fields before
        /// derived ones, so reordering these fields reorders the elements in the message.
        /// </summary>
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        /// <summary>
        /// Each array entry becomes one repeated receiver element with no wrapper element; a null
        /// array writes no receiver.
        /// </summary>
        [XmlElement("receiver")] public MCCI_MT000100UV01Receiver[] receiver;
        public MCCI_MT000100UV01Sender sender;
        /// <summary>
        /// Written as an attribute of the root element, and omitted when null.
        /// </summary>
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201307UV02 : MCCI_MT000100UV01Message
    {
        public PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess controlActProcess;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201308UV02
    {
        [XmlElement("attentionLine")] public MCCI_MT000300UV01AttentionLine[] attentionLine;
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201308UV02MFMI_MT700711UV01ControlActProcess controlActProcess;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02 : MCCI_MT000100UV01Message
    {
        public PRPA_IN201311UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201312UV02
    {
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201312UV02MFMI_MT700701UV01ControlActProcess controlActProcess;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201313UV02
    {
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201313UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02 : MCCI_MT000100UV01Message
    {
        public PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201315UV02
    {
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201316UV02
    {
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02_ResponseType
    {
        /// <summary>
        /// On read, the element name chooses the type. For example, a body element named
        /// PRPA_IN201313UV02 yields Item of type PRPA_IN201313UV02. On write, the runtime type
        /// chooses the name, and an Item of any other type cannot be serialized.
        /// </summary>
        [XmlElement("PRPA_IN201312UV02", typeof(PRPA_IN201312UV02))]
        [XmlElement("PRPA_IN201313UV02", typeof(PRPA_IN201313UV02))]
        public object Item;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02_ResponseType
    {
        [XmlElement("PRPA_IN201315UV02", typeof(PRPA_IN201315UV02))]
        [XmlElement("PRPA_IN201316UV02", typeof(PRPA_IN201316UV02))]
        public object Item;
    }

    [XmlType(TypeName = "MCCI_MT000100UV01.Receiver", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000100UV01Receiver
    {
        /// <summary>
        /// Receiver and Sender share the same shape; only the element name and the typeCode value
        /// tell them apart.
        /// </summary>
        public MCCI_MT000100UV01Device device;
        [XmlAttribute] public CommunicationFunctionType typeCode;
    }

    [XmlType(TypeName = "MCCI_MT000100UV01.Sender", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000100UV01Sender
    {
        public MCCI_MT000100UV01Device device;
        [XmlAttribute] public CommunicationFunctionType typeCode;
    }

    [XmlType(TypeName = "MCCI_MT000100UV01.Device", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000100UV01Device
    {
        /// <summary>
        /// Written as repeated id elements; a null array writes none.
        /// </summary>
        [XmlElement("id")] public II[] id;
        public SC softwareName;
        [XmlAttribute] public EntityClassDevice classCode;
        [XmlAttribute] public EntityDeterminerSpecific determinerCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.AttentionLine", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01AttentionLine
    {
        public SC keyWordText;
        /// <summary>
        /// Declared as ANY, so the concrete type comes from the xsi:type in the XML and is resolved
        /// through the XmlInclude list on ANY.
        /// </summary>
        public ANY value;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.Acknowledgement", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01Acknowledgement
    {
        [XmlElement("acknowledgementDetail")] public MCCI_MT000300UV01AcknowledgementDetail[] acknowledgementDetail;
        /// <summary>
        /// Always written; an unset typeCode reads as AA.
        /// </summary>
        [XmlAttribute] public AcknowledgementType typeCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.AcknowledgementDetail", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01AcknowledgementDetail
    {
        public CE code;
        public ED text;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess
    {
        [XmlElement("reasonCode")] public CE[] reasonCode;
        /// <summary>
        /// Holds the search criteria of a demographics request: queryId, statusCode and the patient
        /// identifiers in parameterList.
        /// </summary>
        public PRPA_MT201307UV02QueryByParameter queryByParameter;
        [XmlAttribute] public ActClassControlAct classCode;
        [XmlAttribute] public x_ActMoodIntentEvent moodCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201307UV02QueryByParameter
    {
        public II queryId;
        public CS statusCode;
        public PRPA_MT201307UV02ParameterList parameterList;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201307UV02ParameterList
    {
        /// <summary>
        /// Repeated patientIdentifier elements; each one holds its own repeated value ids.
        /// </summary>
        [XmlElement("patientIdentifier")] public PRPA_MT201307UV02PatientIdentifier[] patientIdentifier;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201307UV02PatientIdentifier
    {
        [XmlElement("value")] public II[] value;
        public ST semanticsText;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02MFMI_MT700721UV01ControlActProcess
    {
        [XmlElement("reasonCode")] public CE[] reasonCode;
        /// <summary>
        /// The patient in an add request sits at
        /// controlActProcess.subject.registrationRequest.subject1.patient; every level must be
        /// non-null for the patient to be written.
        /// </summary>
        public PRPA_IN201311UV02MFMI_MT700721UV01Subject1 subject;
        [XmlAttribute] public ActClassControlAct classCode;
        [XmlAttribute] public x_ActMoodIntentEvent moodCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02MFMI_MT700721UV01Subject1
    {
        public PRPA_IN201311UV02MFMI_MT700721UV01RegistrationRequest registrationRequest;
        [XmlAttribute] public ActRelationshipHasSubject typeCode;
        /// <summary>
        /// A plain bool with no Specified flag, so it is always written, as false unless set.
        /// </summary>
        [XmlAttribute] public bool contextConductionInd;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02MFMI_MT700721UV01RegistrationRequest
    {
        public CS statusCode;
        public PRPA_IN201311UV02MFMI_MT700721UV01Subject2 subject1;
        /// <summary>
        /// The author comes after subject1, as the field order fixes the element order.
        /// </summary>
        public MFMI_MT700721UV01Author2 author;
        [XmlAttribute] public ActClassRegistration classCode;
        [XmlAttribute] public ActMoodRequest moodCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02MFMI_MT700721UV01Subject2
    {
        /// <summary>
        /// The add request uses the PRPA_MT201301UV02 patient shape, while a revise request uses
        /// PRPA_MT201302UV02 at the same position.
        /// </summary>
        public PRPA_MT201301UV02Patient patient;
        [XmlAttribute] public ParticipationTargetSubject typeCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess
    {
        [XmlElement("reasonCode")] public CE[] reasonCode;
        public PRPA_IN201314UV02MFMI_MT700721UV01Subject1 subject;
        /// <summary>
        /// reasonOf exists only on the revise control act; each entry wraps a detectedIssueEvent
        /// with a code and a text.
        /// </summary>
        [XmlElement("reasonOf")] public MFMI_MT700721UV01Reason[] reasonOf;
        [XmlAttribute] public ActClassControlAct classCode;
        [XmlAttribute] public x_ActMoodIntentEvent moodCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02MFMI_MT700721UV01Subject1
    {
        public PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest registrationRequest;
        [XmlAttribute] public ActRelationshipHasSubject typeCode;
        [XmlAttribute] public bool contextConductionInd;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02MFMI_MT700721UV01RegistrationRequest
    {
        public CS statusCode;
        public PRPA_IN201314UV02MFMI_MT700721UV01Subject2 subject1;
        public MFMI_MT700721UV01Author2 author;
        [XmlAttribute] public ActClassRegistration classCode;
        [XmlAttribute] public ActMoodRequest moodCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02MFMI_MT700721UV01Subject2
    {
        /// <summary>
        /// The revise shape types its ids as PRPA_MT201302UV02Patientid and its status as
        /// PRPA_MT201302UV02PatientstatusCode.
        /// </summary>
        public PRPA_MT201302UV02Patient patient;
        [XmlAttribute] public ParticipationTargetSubject typeCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class MFMI_MT700721UV01Reason
    {
        public MCAI_MT900001UV01DetectedIssueEvent detectedIssueEvent;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class MCAI_MT900001UV01DetectedIssueEvent
    {
        public CD code;
        public ED text;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class MFMI_MT700721UV01Author2
    {
        public COCT_MT090003UV01AssignedEntity assignedEntity;
        [XmlAttribute] public ParticipationAuthorOriginator typeCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT090003UV01AssignedEntity
    {
        [XmlElement("id")] public II[] id;
        public CE code;
        /// <summary>
        /// Field named Item but written as a single assignedPerson element.
        /// </summary>
        [XmlElement("assignedPerson")] public COCT_MT090003UV01Person Item;
        public COCT_MT150003UV03Organization representedOrganization;
        [XmlAttribute] public RoleClassAssignedEntity classCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT090003UV01Person
    {
        [XmlElement("name")] public EN[] name;
        [XmlAttribute] public EntityClassPerson classCode;
        [XmlAttribute] public EntityDeterminerSpecific determinerCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT150003UV03Organization
    {
        [XmlElement("id")] public II[] id;
        [XmlElement("name")] public ON[] name;
        [XmlElement("contactParty")] public COCT_MT150003UV03ContactParty[] contactParty;
        [XmlAttribute] public EntityClassOrganization classCode;
        [XmlAttribute] public EntityDeterminerSpecific determinerCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT150003UV03ContactParty
    {
        public COCT_MT150003UV03Person contactPerson;
        [XmlAttribute] public RoleClassContact classCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT150003UV03Person
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT030007UVPerson
    {
        [XmlElement("name")] public EN[] name;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class COCT_MT030207UV07Person
    {
        [XmlElement("name")] public PN[] name;
        public TS birthTime;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02Patient
    {
        [XmlElement("id")] public II[] id;
        public CS statusCode;
        /// <summary>
        /// Field named Item but written as patientPerson; a null Item omits the whole person
        /// element.
        /// </summary>
        [XmlElement("patientPerson")] public PRPA_MT201301UV02Person Item;
        public COCT_MT150003UV03Organization providerOrganization;
        [XmlElement("subjectOf")] public PRPA_MT201301UV02Subject4[] subjectOf;
        [XmlAttribute] public RoleClassPatient classCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02Person
    {
        [XmlElement("name")] public PN[] name;
        [XmlElement("telecom")] public TEL[] telecom;
        public CE administrativeGenderCode;
        public TS birthTime;
        [XmlElement("addr")] public AD[] addr;
        /// <summary>
        /// contactParty exists only in this add-request person. The revise person,
        /// PRPA_MT201302UV02Person, has no such field, so contact parties cannot be sent in a
        /// revision.
        /// </summary>
        [XmlElement("contactParty")] public PRPA_MT201301UV02ContactParty[] contactParty;
        [XmlElement("personalRelationship")] public PRPA_MT201301UV02PersonalRelationship[] personalRelationship;
        public PRPA_MT201301UV02BirthPlace birthPlace;
        [XmlAttribute] public EntityClass classCode;
        [XmlAttribute] public EntityDeterminer determinerCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02ContactParty
    {
        public CE code;
        [XmlElement("contactPerson")] public COCT_MT030207UV07Person Item;
        [XmlAttribute] public RoleClassContact classCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02PersonalRelationship
    {
        public CE code;
        [XmlElement("addr")] public AD[] addr;
        [XmlElement("telecom")] public TEL[] telecom;
        [XmlElement("relationshipHolder1")] public COCT_MT030007UVPerson Item;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02BirthPlace
    {
        public AD addr;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02Subject4
    {
        public PRPA_MT201301UV02AdministrativeObservation administrativeObservation;
        [XmlAttribute] public ParticipationTargetSubject typeCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201301UV02AdministrativeObservation
    {
        public CD code;
        /// <summary>
        /// Repeated effectiveTime elements, typed SXCM_TS.
        /// </summary>
        [XmlElement("effectiveTime")] public SXCM_TS[] effectiveTime;
        /// <summary>
        /// A BL, so its value is written only when value.valueSpecified is set to true.
        /// </summary>
        public BL value;
        [XmlAttribute] public ActClassObservation classCode;
        [XmlAttribute] public ActMood moodCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02Patient
    {
        /// <summary>
        /// Because the declared element type is the subclass itself, instances of it are written
        /// without xsi:type.
        /// </summary>
        [XmlElement("id")] public PRPA_MT201302UV02Patientid[] id;
        public PRPA_MT201302UV02PatientstatusCode statusCode;
        /// <summary>
        /// Field named Item but written as patientPerson.
        /// </summary>
        [XmlElement("patientPerson")] public PRPA_MT201302UV02Person Item;
        public COCT_MT150003UV03Organization providerOrganization;
        [XmlElement("subjectOf")] public PRPA_MT201302UV02Subject4[] subjectOf;
        [XmlAttribute] public RoleClassPatient classCode;
    }

    [XmlType(TypeName = "PRPA_MT201302UV02.Patient.id", Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02Patientid : II
    {
    }

    [XmlType(TypeName = "PRPA_MT201302UV02.Patient.statusCode", Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02PatientstatusCode : CS
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02Person
    {
        [XmlElement("name")] public PN[] name;
        [XmlElement("telecom")] public TEL[] telecom;
        public CE administrativeGenderCode;
        public TS birthTime;
        [XmlElement("addr")] public AD[] addr;
        [XmlElement("personalRelationship")] public PRPA_MT201302UV02PersonalRelationship[] personalRelationship;
        public PRPA_MT201302UV02BirthPlace birthPlace;
        [XmlAttribute] public EntityClass classCode;
        [XmlAttribute] public EntityDeterminer determinerCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02PersonalRelationship
    {
        public CE code;
        [XmlElement("addr")] public AD[] addr;
        [XmlElement("telecom")] public TEL[] telecom;
        /// <summary>
        /// A statusCode on a relationship is carried only by this revise shape; the add-request
        /// relationship has no such field.
        /// </summary>
        public CS statusCode;
        [XmlElement("relationshipHolder1")] public COCT_MT030007UVPerson Item;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02BirthPlace : PRPA_MT201301UV02BirthPlace
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02Subject4
    {
        public PRPA_MT201302UV02AdministrativeObservation administrativeObservation;
        [XmlAttribute] public ParticipationTargetSubject typeCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201302UV02AdministrativeObservation : PRPA_MT201301UV02AdministrativeObservation
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201308UV02MFMI_MT700711UV01ControlActProcess
    {
        /// <summary>
        /// In a demographics reply, each patient is at
        /// controlActProcess.subject[i].registrationEvent.subject1.patient.Item. When no subject
        /// elements are present this array stays null rather than empty, so callers must check for
        /// null.
        /// </summary>
        [XmlElement("subject")] public PRPA_IN201308UV02MFMI_MT700711UV01Subject1[] subject;
        [XmlElement("reasonOf")] public MFMI_MT700711UV01Reason[] reasonOf;
        /// <summary>
        /// queryAck.queryResponseCode carries the query status code separately from the matched
        /// subjects.
        /// </summary>
        public MFMI_MT700711UV01QueryAck queryAck;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201308UV02MFMI_MT700711UV01Subject1
    {
        public PRPA_IN201308UV02MFMI_MT700711UV01RegistrationEvent registrationEvent;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201308UV02MFMI_MT700711UV01RegistrationEvent
    {
        public IVL_TS effectiveTime;
        public PRPA_IN201308UV02MFMI_MT700711UV01Subject2 subject1;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201308UV02MFMI_MT700711UV01Subject2
    {
        public PRPA_MT201303UV02Patient patient;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class MFMI_MT700711UV01Reason : MFMI_MT700721UV01Reason
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class MFMI_MT700711UV01QueryAck
    {
        public CS queryResponseCode;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201303UV02Patient
    {
        [XmlElement("id")] public II[] id;
        public CS statusCode;
        [XmlElement("patientPerson")] public PRPA_MT201303UV02Person Item;
        /// <summary>
        /// subjectOf entries in the reply hold observations whose value is typed ANY, unlike the BL
        /// value used in requests.
        /// </summary>
        [XmlElement("subjectOf")] public PRPA_MT201303UV02Subject4[] subjectOf;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201303UV02Person
    {
        [XmlElement("name")] public PN[] name;
        [XmlElement("telecom")] public TEL[] telecom;
        public CE administrativeGenderCode;
        public TS birthTime;
        [XmlElement("addr")] public AD[] addr;
        [XmlElement("personalRelationship")] public PRPA_MT201303UV02PersonalRelationship[] personalRelationship;
        public PRPA_MT201303UV02BirthPlace birthPlace;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201303UV02PersonalRelationship : PRPA_MT201301UV02PersonalRelationship
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201303UV02BirthPlace : PRPA_MT201301UV02BirthPlace
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201303UV02Subject4
    {
        public PRPA_MT201303UV02AdministrativeObservation administrativeObservation;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201303UV02AdministrativeObservation
    {
        public CD code;
        /// <summary>
        /// Resolved through xsi:type like any ANY field, so it may hold a BL, CD, ST, TS or another
        /// type listed on ANY.
        /// </summary>
        public ANY value;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201312UV02MFMI_MT700701UV01ControlActProcess
    {
        /// <summary>
        /// In a PatientAdd reply of this kind, the patient sits at
        /// controlActProcess.subject[i].registrationEvent.subject1.patient; the array is null when
        /// no subject is present.
        /// </summary>
        [XmlElement("subject")] public PRPA_IN201312UV02MFMI_MT700701UV01Subject1[] subject;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201312UV02MFMI_MT700701UV01Subject1
    {
        public PRPA_IN201312UV02MFMI_MT700701UV01RegistrationEvent registrationEvent;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201312UV02MFMI_MT700701UV01RegistrationEvent
    {
        public PRPA_IN201312UV02MFMI_MT700701UV01Subject2 subject1;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201312UV02MFMI_MT700701UV01Subject2
    {
        public PRPA_MT201304UV02Patient patient;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201304UV02Patient
    {
        /// <summary>
        /// This reply shape carries only ids and the person's names; any other patient data in the
        /// XML is ignored on read.
        /// </summary>
        [XmlElement("id")] public II[] id;
        [XmlElement("patientPerson")] public PRPA_MT201304UV02Person Item;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_MT201304UV02Person
    {
        [XmlElement("name")] public PN[] name;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201313UV02MFMI_MT700721UV01ControlActProcess
    {
        /// <summary>
        /// Unlike the 201312 reply, this path has a single subject, reached as
        /// subject.registrationRequest.subject1.patient.
        /// </summary>
        public PRPA_IN201313UV02MFMI_MT700721UV01Subject1 subject;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201313UV02MFMI_MT700721UV01Subject1
    {
        public PRPA_IN201313UV02MFMI_MT700721UV01RegistrationRequest registrationRequest;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201313UV02MFMI_MT700721UV01RegistrationRequest
    {
        public PRPA_IN201313UV02MFMI_MT700721UV01Subject2 subject1;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201313UV02MFMI_MT700721UV01Subject2
    {
        /// <summary>
        /// Uses the full add-request patient shape, so the same field paths apply as when building
        /// a PatientAdd request.
        /// </summary>
        public PRPA_MT201301UV02Patient patient;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActRelationshipHasSubject
    {
        SUBJ,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActClassRegistration
    {
        REG,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActMoodRequest
    {
        RQO,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ParticipationTargetSubject
    {
        SBJ,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum RoleClassPatient
    {
        PAT,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityClass
    {
        PSN,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityDeterminer
    {
        INSTANCE,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum RoleClassContact
    {
        CON,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityClassOrganization
    {
        ORG,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum EntityClassPerson
    {
        /// <summary>
        /// Same single value as EntityClass, used for the assigned person's classCode.
        /// </summary>
        PSN,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActClassObservation
    {
        OBS,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ActMood
    {
        EVN,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum ParticipationAuthorOriginator
    {
        AUT,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public enum RoleClassAssignedEntity
    {
        /// <summary>
        /// Written as classCode on COCT_MT090003UV01AssignedEntity.
        /// </summary>
        ASSIGNED,
    }
}
