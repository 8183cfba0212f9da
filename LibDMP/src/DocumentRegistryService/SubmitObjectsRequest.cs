using System;

namespace LibDMP.DocumentRegistryService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0")]
    public partial class SubmitObjectsRequest : RegistryRequestType {
        
        private IdentifiableType[] registryObjectListField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0")]
        [System.Xml.Serialization.XmlArrayItemAttribute("Federation", typeof(LibDMP.DocumentRegistryService.FederationType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Registry", typeof(LibDMP.DocumentRegistryService.RegistryType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Person", typeof(LibDMP.DocumentRegistryService.PersonType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("User", typeof(LibDMP.DocumentRegistryService.UserType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("SpecificationLink", typeof(LibDMP.DocumentRegistryService.SpecificationLinkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ServiceBinding", typeof(LibDMP.DocumentRegistryService.ServiceBindingType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Service", typeof(LibDMP.DocumentRegistryService.ServiceType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("RegistryPackage", typeof(LibDMP.DocumentRegistryService.RegistryPackageType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Organization", typeof(LibDMP.DocumentRegistryService.OrganizationType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ExternalLink", typeof(LibDMP.DocumentRegistryService.ExternalLinkType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ClassificationScheme", typeof(LibDMP.DocumentRegistryService.ClassificationSchemeType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ClassificationNode", typeof(LibDMP.DocumentRegistryService.ClassificationNodeType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("AuditableEvent", typeof(LibDMP.DocumentRegistryService.AuditableEventType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Association", typeof(LibDMP.DocumentRegistryService.AssociationType1), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ExternalIdentifier", typeof(LibDMP.DocumentRegistryService.ExternalIdentifierType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Classification", typeof(LibDMP.DocumentRegistryService.ClassificationType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ObjectRef", typeof(LibDMP.DocumentRegistryService.ObjectRefType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Identifiable", typeof(LibDMP.DocumentRegistryService.IdentifiableType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtrinsicObject", typeof(LibDMP.DocumentRegistryService.ExtrinsicObjectType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("RegistryObject", typeof(LibDMP.DocumentRegistryService.RegistryObjectType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Notification", typeof(LibDMP.DocumentRegistryService.NotificationType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("AdhocQuery", typeof(LibDMP.DocumentRegistryService.AdhocQueryType), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Subscription", typeof(LibDMP.DocumentRegistryService.SubscriptionType), IsNullable=false)]
        public IdentifiableType[] RegistryObjectList {
            get {
                return this.registryObjectListField;
            }
            set {
                this.registryObjectListField = value;
            }
        }
    }

}
