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
    [WebServiceBinding(Name = "GestionDossierPatientPartage_Binding_Soap12", Namespace = "urn:hl7-org:v3")]
    public class GDP_Service : WebServicesClientProtocol
    {
        public SoapUnknownHeader[] vihf;

        public void AjoutVIHF(SoapUnknownHeader[] vihf)
        {
            this.vihf = vihf;
        }

        public GDP_Service()
        {
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:hl7-org:v3:PRPA_IN201307UV02", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("PRPA_IN201308UV02", Namespace = "urn:hl7-org:v3")]
        public PRPA_IN201308UV02 PatientGetDemographics_PRPA_IN201307UV02([XmlElement(Namespace = "urn:hl7-org:v3")] PRPA_IN201307UV02 PRPA_IN201307UV02)
        {
            object[] results = this.Invoke("PatientGetDemographics_PRPA_IN201307UV02", new object[] { PRPA_IN201307UV02 });
            return (PRPA_IN201308UV02)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:hl7-org:v3:PRPA_IN201311UV02", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("PRPA_IN201311UV02_Response", Namespace = "urn:hl7-org:v3")]
        public PRPA_IN201311UV02_ResponseType PatientAdd_PRPA_IN201311UV02([XmlElement(Namespace = "urn:hl7-org:v3")] PRPA_IN201311UV02 PRPA_IN201311UV02)
        {
            object[] results = this.Invoke("PatientAdd_PRPA_IN201311UV02", new object[] { PRPA_IN201311UV02 });
            return (PRPA_IN201311UV02_ResponseType)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:hl7-org:v3:PRPA_IN201314UV02", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("PRPA_IN201314UV02_Response", Namespace = "urn:hl7-org:v3")]
        public PRPA_IN201314UV02_ResponseType PatientRevise_PRPA_IN201314UV02([XmlElement(Namespace = "urn:hl7-org:v3")] PRPA_IN201314UV02 PRPA_IN201314UV02)
        {
            object[] results = this.Invoke("PatientRevise_PRPA_IN201314UV02", new object[] { PRPA_IN201314UV02 });
            return (PRPA_IN201314UV02_ResponseType)results[0];
        }
    }

    [XmlInclude(typeof(BL))]
    [XmlInclude(typeof(BIN))]
    [XmlInclude(typeof(ED))]
    [XmlInclude(typeof(ST))]
    [XmlInclude(typeof(SC))]
    [XmlInclude(typeof(ADXP))]
    [XmlInclude(typeof(ENXP))]
    [XmlInclude(typeof(CD))]
    [XmlInclude(typeof(CE))]
    [XmlInclude(typeof(CV))]
    [XmlInclude(typeof(CS))]
    [XmlInclude(typeof(II))]
    [XmlInclude(typeof(URL))]
    [XmlInclude(typeof(TEL))]
    [XmlInclude(typeof(QTY))]
    [XmlInclude(typeof(TS))]
    [XmlInclude(typeof(IVL_TS))]
    [XmlInclude(typeof(AD))]
    [XmlInclude(typeof(EN))]
    [XmlInclude(typeof(PN))]
    [XmlInclude(typeof(ON))]
    [XmlInclude(typeof(adxpstreetAddressLine))]
    [XmlInclude(typeof(adxpadditionalLocator))]
    [XmlInclude(typeof(adxppostalCode))]
    [XmlInclude(typeof(adxpcity))]
    [XmlInclude(typeof(adxpcountry))]
    [XmlInclude(typeof(engiven))]
    [XmlInclude(typeof(enfamily))]
    [XmlInclude(typeof(enprefix))]
    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class ANY
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class BL : ANY
    {
        [XmlAttribute] public bool value;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class BIN : ANY
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ED : BIN
    {
        [XmlText] public string[] Text;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ST : ED
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class SC : ST
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class ADXP : ST
    {
    }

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
        [XmlAttribute] public string root;
        [XmlAttribute] public string extension;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class URL : ANY
    {
        [XmlAttribute] public string value;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class TEL : URL
    {
        [XmlAttribute] public TelecommunicationAddressUse[] use;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public abstract class QTY : ANY
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class TS : QTY
    {
        [XmlAttribute] public string value;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class IVL_TS : TS
    {
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class AD : ANY
    {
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
        [XmlElement("family", typeof(enfamily))]
        [XmlElement("given", typeof(engiven))]
        [XmlElement("prefix", typeof(enprefix))]
        public ENXP[] Items;
    }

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
        RSP,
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
        INT,
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201307UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000100UV01Receiver[] receiver;
        public MCCI_MT000100UV01Sender sender;
        public PRPA_IN201307UV02QUQI_MT021001UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201308UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000300UV01Receiver[] receiver;
        public MCCI_MT000300UV01Sender sender;
        [XmlElement("attentionLine")] public MCCI_MT000300UV01AttentionLine[] attentionLine;
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201308UV02MFMI_MT700711UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000100UV01Receiver[] receiver;
        public MCCI_MT000100UV01Sender sender;
        public PRPA_IN201311UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201312UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000300UV01Receiver[] receiver;
        public MCCI_MT000300UV01Sender sender;
        [XmlElement("attentionLine")] public MCCI_MT000300UV01AttentionLine[] attentionLine;
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201312UV02MFMI_MT700701UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201313UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000300UV01Receiver[] receiver;
        public MCCI_MT000300UV01Sender sender;
        [XmlElement("attentionLine")] public MCCI_MT000300UV01AttentionLine[] attentionLine;
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201313UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201314UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000100UV01Receiver[] receiver;
        public MCCI_MT000100UV01Sender sender;
        public PRPA_IN201314UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201315UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000300UV01Receiver[] receiver;
        public MCCI_MT000300UV01Sender sender;
        [XmlElement("attentionLine")] public MCCI_MT000300UV01AttentionLine[] attentionLine;
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201315UV02MFMI_MT700701UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    [XmlRoot(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201316UV02
    {
        public II id;
        public TS creationTime;
        public II interactionId;
        public CS processingCode;
        public CS processingModeCode;
        public CS acceptAckCode;
        [XmlElement("receiver")] public MCCI_MT000300UV01Receiver[] receiver;
        public MCCI_MT000300UV01Sender sender;
        [XmlElement("attentionLine")] public MCCI_MT000300UV01AttentionLine[] attentionLine;
        [XmlElement("acknowledgement")] public MCCI_MT000300UV01Acknowledgement[] acknowledgement;
        public PRPA_IN201316UV02MFMI_MT700721UV01ControlActProcess controlActProcess;
        [XmlAttribute] public string ITSVersion;
    }

    [XmlType(Namespace = "urn:hl7-org:v3")]
    public class PRPA_IN201311UV02_ResponseType
    {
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
        [XmlElement("id")] public II[] id;
        public SC softwareName;
        [XmlAttribute] public EntityClassDevice classCode;
        [XmlAttribute] public EntityDeterminerSpecific determinerCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.Receiver", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01Receiver
    {
        public MCCI_MT000300UV01Device device;
        [XmlAttribute] public CommunicationFunctionType typeCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.Sender", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01Sender
    {
        public MCCI_MT000300UV01Device device;
        [XmlAttribute] public CommunicationFunctionType typeCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.Device", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01Device
    {
        [XmlElement("id")] public II[] id;
        public SC softwareName;
        [XmlAttribute] public EntityClassDevice classCode;
        [XmlAttribute] public EntityDeterminerSpecific determinerCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.AttentionLine", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01AttentionLine
    {
        public SC keyWordText;
        public ANY value;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.Acknowledgement", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01Acknowledgement
    {
        [XmlElement("acknowledgementDetail")] public MCCI_MT000300UV01AcknowledgementDetail[] acknowledgementDetail;
        [XmlAttribute] public AcknowledgementType typeCode;
    }

    [XmlType(TypeName = "MCCI_MT000300UV01.AcknowledgementDetail", Namespace = "urn:hl7-org:v3")]
    public class MCCI_MT000300UV01AcknowledgementDetail
    {
        public CE code;
        public ED text;
    }
}
