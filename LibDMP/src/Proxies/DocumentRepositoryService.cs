// Client of the DMP's XDS.b document repository: the proxy DocumentRepository_Service with the
// VIHF header, its operations ProvideAndRegisterDocumentSet-b and RetrieveDocumentSet, and their
// messages. The submitted metadata is the registry's SubmitObjectsRequest.
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Microsoft.Web.Services3;
using LibDMP.DocumentRegistryService;

namespace LibDMP.DocumentRepositoryService
{
    /// <summary>
    /// SOAP client built on WSE3's WebServicesClientProtocol, bound to the XDS-b binding and
    /// namespace.
    /// </summary>
    [WebServiceBinding(Name = "DocumentRepository_Binding_Soap12", Namespace = "urn:ihe:iti:xds-b:2007")]
    public class DocumentRepository_Service : WebServicesClientProtocol
    {
        /// <summary>
        /// The SoapHeader attributes below refer to this field by its name, vihf. Both operations
        /// send the headers it holds, and InOut also lets response headers be written back into it.
        /// </summary>
        public SoapUnknownHeader[] vihf;

        /// <summary>
        /// Set it before calling an operation; until it is set, the field is null and no such
        /// header is sent.
        /// </summary>
        public void AjoutVIHF(SoapUnknownHeader[] vihf)
        {
            this.vihf = vihf;
        }

        public DocumentRepository_Service()
        {
            // SOAP 1.2, matching the binding name.
            this.SoapVersion = SoapProtocolVersion.Soap12;
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:ihe:iti:2007:ProvideAndRegisterDocumentSet-b", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RegistryResponse", Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
        public RegistryResponseType DocumentRepository_ProvideAndRegisterDocumentSetb([XmlElement(Namespace = "urn:ihe:iti:xds-b:2007")] ProvideAndRegisterDocumentSetRequestType ProvideAndRegisterDocumentSetRequest)
        {
            // The name given to Invoke must be this method's name, since that method carries the
            // SOAP attributes; results[0] holds the deserialized RegistryResponse.
            object[] results = this.Invoke("DocumentRepository_ProvideAndRegisterDocumentSetb", new object[] { ProvideAndRegisterDocumentSetRequest });
            return (RegistryResponseType)results[0];
        }

        [SoapHeader("vihf", Direction = SoapHeaderDirection.InOut)]
        [SoapDocumentMethod("urn:ihe:iti:2007:RetrieveDocumentSet", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("RetrieveDocumentSetResponse", Namespace = "urn:ihe:iti:xds-b:2007")]
        public RetrieveDocumentSetResponseType DocumentRepository_RetrieveDocumentSet([XmlArray(Namespace = "urn:ihe:iti:xds-b:2007")] [XmlArrayItem("DocumentRequest", IsNullable = false)] RetrieveDocumentSetRequestTypeDocumentRequest[] RetrieveDocumentSetRequest)
        {
            object[] results = this.Invoke("DocumentRepository_RetrieveDocumentSet", new object[] { RetrieveDocumentSetRequest });
            return (RetrieveDocumentSetResponseType)results[0];
        }
    }

    [XmlType(Namespace = "urn:ihe:iti:xds-b:2007")]
    public class ProvideAndRegisterDocumentSetRequestType
    {
        /// <summary>
        /// Metadata for the submitted documents, written in the lcm namespace.
        /// </summary>
        [XmlElement(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0")] public SubmitObjectsRequest SubmitObjectsRequest;
        /// <summary>
        /// One Document element per file, matched to its metadata by id.
        /// </summary>
        [XmlElement("Document")] public ProvideAndRegisterDocumentSetRequestTypeDocument[] Document;
    }

    [XmlType(AnonymousType = true, Namespace = "urn:ihe:iti:xds-b:2007")]
    public class ProvideAndRegisterDocumentSetRequestTypeDocument
    {
        [XmlAttribute(DataType = "anyURI")] public string id;
        /// <summary>
        /// The bytes are written as base64 text inside the Document element.
        /// </summary>
        [XmlText(DataType = "base64Binary")] public byte[] Value;
    }

    [XmlType(AnonymousType = true, Namespace = "urn:ihe:iti:xds-b:2007")]
    public class RetrieveDocumentSetRequestTypeDocumentRequest
    {
        /// <summary>
        /// Each request names the repository and the document by their unique ids.
        /// </summary>
        public string RepositoryUniqueId;
        public string DocumentUniqueId;
    }

    [XmlType(Namespace = "urn:ihe:iti:xds-b:2007")]
    public class RetrieveDocumentSetResponseType
    {
        /// <summary>
        /// Status and errors of the retrieval, followed by one DocumentResponse per returned
        /// document.
        /// </summary>
        [XmlElement(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")] public RegistryResponseType RegistryResponse;
        [XmlElement("DocumentResponse")] public RetrieveDocumentSetResponseTypeDocumentResponse[] DocumentResponse;
    }

    [XmlType(AnonymousType = true, Namespace = "urn:ihe:iti:xds-b:2007")]
    public class RetrieveDocumentSetResponseTypeDocumentResponse
    {
        /// <summary>
        /// The document bytes, carried as base64.
        /// </summary>
        [XmlElement(DataType = "base64Binary")] public byte[] Document;
    }

    /// <summary>The registry's answer as the repository gives it, its errors in the registry's types.</summary>
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public class RegistryResponseType
    {
        /// <summary>
        /// status holds the outcome URI; RegistryErrorList lists any errors.
        /// </summary>
        public RegistryErrorList RegistryErrorList;
        [XmlAttribute(DataType = "anyURI")] public string status;
    }
}
