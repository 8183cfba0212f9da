// ebXML registry types (RIM, RS and query 3.0) of the DMP's XDS.b registry service, beside its
// proxy DocumentRegistry_Service (xds-b.cs) and SubmitObjectsRequest.
using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LibDMP.DocumentRegistryService
{
    /// <summary>
    /// Base of all registry types. The XmlInclude attributes let XmlSerializer read and write these
    /// subtypes where a member is declared as IdentifiableType, such as the items of
    /// RegistryObjectList.
    /// </summary>
    [XmlInclude(typeof(RegistryObjectType))]
    [XmlInclude(typeof(ObjectRefType))]
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class IdentifiableType
    {
        /// <summary>
        /// Each slot is written as its own Slot element with no wrapper; a null array writes none.
        /// </summary>
        [XmlElement("Slot")] public SlotType1[] Slot;
        [XmlAttribute(DataType = "anyURI")] public string id;
    }

    /// <summary>
    /// Lists every subtype that can appear where RegistryObjectType or IdentifiableType is
    /// declared. XmlSerializer cannot write a subtype missing from this list through such a
    /// base-typed member.
    /// </summary>
    [XmlInclude(typeof(AdhocQueryType))]
    [XmlInclude(typeof(AssociationType1))]
    [XmlInclude(typeof(AuditableEventType))]
    [XmlInclude(typeof(ClassificationType))]
    [XmlInclude(typeof(ClassificationNodeType))]
    [XmlInclude(typeof(ClassificationSchemeType))]
    [XmlInclude(typeof(ExternalIdentifierType))]
    [XmlInclude(typeof(ExternalLinkType))]
    [XmlInclude(typeof(ExtrinsicObjectType))]
    [XmlInclude(typeof(FederationType))]
    [XmlInclude(typeof(NotificationType))]
    [XmlInclude(typeof(OrganizationType))]
    [XmlInclude(typeof(PersonType))]
    [XmlInclude(typeof(UserType))]
    [XmlInclude(typeof(RegistryType))]
    [XmlInclude(typeof(RegistryPackageType))]
    [XmlInclude(typeof(ServiceType))]
    [XmlInclude(typeof(ServiceBindingType))]
    [XmlInclude(typeof(SpecificationLinkType))]
    [XmlInclude(typeof(SubscriptionType))]
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class RegistryObjectType : IdentifiableType
    {
        /// <summary>
        /// Name and Description are localized strings, each a list of LocalizedString elements.
        /// </summary>
        public InternationalStringType Name;
        public InternationalStringType Description;
        public VersionInfoType VersionInfo;
        /// <summary>
        /// Classification and ExternalIdentifier elements repeat directly inside the object,
        /// without a wrapper element.
        /// </summary>
        [XmlElement("Classification")] public ClassificationType[] Classification;
        [XmlElement("ExternalIdentifier")] public ExternalIdentifierType[] ExternalIdentifier;
        /// <summary>
        /// objectType and status are attributes typed as URIs.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")] public string objectType;
        [XmlAttribute(DataType = "anyURI")] public string status;
    }

    /// <summary>
    /// Refers to an object by its id alone and adds no members to IdentifiableType.
    /// </summary>
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ObjectRefType : IdentifiableType
    {
    }

    /// <summary>
    /// Named SlotType in XML. Only the XmlType name appears on the wire, so the C# name does not
    /// matter to the service.
    /// </summary>
    [XmlType(TypeName = "SlotType", Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class SlotType1
    {
        /// <summary>
        /// A slot's values sit in ValueList, each one a Value element holding a string.
        /// </summary>
        public ValueListType ValueList;
        [XmlAttribute] public string name;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class VersionInfoType
    {
        [XmlAttribute] public string versionName;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ValueListType
    {
        /// <summary>
        /// One Value element per string; a null array writes none.
        /// </summary>
        [XmlElement("Value")] public string[] Value;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class InternationalStringType
    {
        [XmlElement("LocalizedString")] public LocalizedStringType[] LocalizedString;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class LocalizedStringType
    {
        /// <summary>
        /// Qualified with the XML namespace, so it is written as xml:lang.
        /// </summary>
        [XmlAttribute(Form = XmlSchemaForm.Qualified, Namespace = "http://www.w3.org/XML/1998/namespace")] public string lang;
        [XmlAttribute] public string charset;
        /// <summary>
        /// The text itself goes in the value attribute, not in the element content.
        /// </summary>
        [XmlAttribute] public string value;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ClassificationType : RegistryObjectType
    {
        /// <summary>
        /// The scheme, the classified object and the node are all referenced by id;
        /// nodeRepresentation holds the code.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")] public string classificationScheme;
        [XmlAttribute(DataType = "anyURI")] public string classifiedObject;
        [XmlAttribute(DataType = "anyURI")] public string classificationNode;
        [XmlAttribute] public string nodeRepresentation;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ExternalIdentifierType : RegistryObjectType
    {
        /// <summary>
        /// registryObject is the id of the object that carries this identifier,
        /// identificationScheme names its scheme, and value holds the identifier itself.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")] public string registryObject;
        [XmlAttribute(DataType = "anyURI")] public string identificationScheme;
        [XmlAttribute] public string value;
    }

    /// <summary>
    /// Written as AssociationType; it links sourceObject to targetObject by id, with
    /// associationType giving the kind of link.
    /// </summary>
    [XmlType(TypeName = "AssociationType", Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class AssociationType1 : RegistryObjectType
    {
        [XmlAttribute(DataType = "anyURI")] public string associationType;
        [XmlAttribute(DataType = "anyURI")] public string sourceObject;
        [XmlAttribute(DataType = "anyURI")] public string targetObject;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ExtrinsicObjectType : RegistryObjectType
    {
        /// <summary>
        /// mimeType is the only member added to RegistryObjectType.
        /// </summary>
        [XmlAttribute] public string mimeType;
    }

    /// <summary>
    /// This type and the empty types after it add no members; their XmlType names and the element
    /// names in RegistryObjectList tell the kinds of object apart.
    /// </summary>
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class RegistryPackageType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class AdhocQueryType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class AuditableEventType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ClassificationNodeType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ClassificationSchemeType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ExternalLinkType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class FederationType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class NotificationType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class OrganizationType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class PersonType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class RegistryType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ServiceType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class ServiceBindingType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class SpecificationLinkType : RegistryObjectType
    {
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class SubscriptionType : RegistryObjectType
    {
    }

    /// <summary>
    /// Derives from PersonType, so it is a subtype of a subtype; the include list of
    /// RegistryObjectType still names it directly.
    /// </summary>
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
    public class UserType : PersonType
    {
    }

    /// <summary>
    /// Base of registry requests; XmlInclude registers AdhocQueryRequest and SubmitObjectsRequest
    /// as subtypes.
    /// </summary>
    [XmlInclude(typeof(AdhocQueryRequest))]
    [XmlInclude(typeof(SubmitObjectsRequest))]
    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public class RegistryRequestType
    {
    }

    /// <summary>
    /// AnonymousType means the type has no schema name of its own and appears only as the
    /// RegistryErrorList element.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public class RegistryErrorList
    {
        /// <summary>
        /// One RegistryError element per error; a null array writes none.
        /// </summary>
        [XmlElement("RegistryError")] public RegistryError[] RegistryError;
    }

    [XmlType(AnonymousType = true, Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public class RegistryError
    {
        /// <summary>
        /// Each error carries its context text, code, severity URI and location as attributes.
        /// </summary>
        [XmlAttribute] public string codeContext;
        [XmlAttribute] public string errorCode;
        [XmlAttribute(DataType = "anyURI")] public string severity;
        [XmlAttribute] public string location;
    }

    /// <summary>
    /// The request lives in the query namespace.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
    public class AdhocQueryRequest : RegistryRequestType
    {
        public ResponseOptionType ResponseOption;
        /// <summary>
        /// The AdhocQuery element belongs to the rim namespace, so its Namespace is given
        /// explicitly.
        /// </summary>
        [XmlElement(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")] public AdhocQueryType AdhocQuery;
    }

    [XmlType(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
    public class ResponseOptionType
    {
        /// <summary>
        /// Written as the enum member's name, such as LeafClass.
        /// </summary>
        [XmlAttribute] public ResponseOptionTypeReturnType returnType;
        /// <summary>
        /// A plain bool with no Specified companion, so it is always written, as false when unset.
        /// </summary>
        [XmlAttribute] public bool returnComposedObjects;
    }

    /// <summary>
    /// Adds the list of returned objects to RegistryResponseType.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
    public class AdhocQueryResponse : RegistryResponseType
    {
        /// <summary>
        /// Items are wrapped in a RegistryObjectList element of the rim namespace. When reading,
        /// each child's element name picks the C# type, so ExtrinsicObject gives
        /// ExtrinsicObjectType. When writing, an item's runtime type picks the element name, so a
        /// UserType item is written as User.
        /// </summary>
        [XmlArray(Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
        [XmlArrayItem("Federation", typeof(FederationType), IsNullable = false)]
        [XmlArrayItem("Registry", typeof(RegistryType), IsNullable = false)]
        [XmlArrayItem("Person", typeof(PersonType), IsNullable = false)]
        [XmlArrayItem("User", typeof(UserType), IsNullable = false)]
        [XmlArrayItem("SpecificationLink", typeof(SpecificationLinkType), IsNullable = false)]
        [XmlArrayItem("ServiceBinding", typeof(ServiceBindingType), IsNullable = false)]
        [XmlArrayItem("Service", typeof(ServiceType), IsNullable = false)]
        [XmlArrayItem("RegistryPackage", typeof(RegistryPackageType), IsNullable = false)]
        [XmlArrayItem("Organization", typeof(OrganizationType), IsNullable = false)]
        [XmlArrayItem("ExternalLink", typeof(ExternalLinkType), IsNullable = false)]
        [XmlArrayItem("ClassificationScheme", typeof(ClassificationSchemeType), IsNullable = false)]
        [XmlArrayItem("ClassificationNode", typeof(ClassificationNodeType), IsNullable = false)]
        [XmlArrayItem("AuditableEvent", typeof(AuditableEventType), IsNullable = false)]
        [XmlArrayItem("Association", typeof(AssociationType1), IsNullable = false)]
        [XmlArrayItem("ExternalIdentifier", typeof(ExternalIdentifierType), IsNullable = false)]
        [XmlArrayItem("Classification", typeof(ClassificationType), IsNullable = false)]
        [XmlArrayItem("ObjectRef", typeof(ObjectRefType), IsNullable = false)]
        [XmlArrayItem("Identifiable", typeof(IdentifiableType), IsNullable = false)]
        [XmlArrayItem("ExtrinsicObject", typeof(ExtrinsicObjectType), IsNullable = false)]
        [XmlArrayItem("RegistryObject", typeof(RegistryObjectType), IsNullable = false)]
        [XmlArrayItem("Notification", typeof(NotificationType), IsNullable = false)]
        [XmlArrayItem("AdhocQuery", typeof(AdhocQueryType), IsNullable = false)]
        [XmlArrayItem("Subscription", typeof(SubscriptionType), IsNullable = false)]
        public IdentifiableType[] RegistryObjectList;
    }

    /// <summary>
    /// Only these four names can be read back; any other returnType value makes deserialization
    /// throw.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
    public enum ResponseOptionTypeReturnType
    {
        ObjectRef,
        RegistryObject,
        LeafClass,
        LeafClassWithRepositoryItem,
    }

    /// <summary>
    /// Delegate for the completion of an asynchronous UpdateDocumentSet call.
    /// </summary>
    public delegate void DocumentRegistry_UpdateDocumentSetCompletedEventHandler(object sender, DocumentRegistry_UpdateDocumentSetCompletedEventArgs e);

    public class DocumentRegistry_UpdateDocumentSetCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The internal constructor lets only this assembly create these arguments; they expose the
        /// Error, Cancelled and UserState of AsyncCompletedEventArgs.
        /// </summary>
        internal DocumentRegistry_UpdateDocumentSetCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Delegate for the completion of an asynchronous RegistryStoredQuery call.
    /// </summary>
    public delegate void DocumentRegistry_RegistryStoredQueryCompletedEventHandler(object sender, DocumentRegistry_RegistryStoredQueryCompletedEventArgs e);

    public class DocumentRegistry_RegistryStoredQueryCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Same pattern: created only inside the assembly, exposing Error, Cancelled and UserState.
        /// </summary>
        internal DocumentRegistry_RegistryStoredQueryCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }
}
