namespace LibDMP.DocumentRegistryService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services.Description;
    using Microsoft.Web.Services3;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DocumentRegistry_Binding_Soap12", Namespace="urn:ihe:iti:xds-b:2007")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RegistryRequestType))]
    public class DocumentRegistry_Service : WebServicesClientProtocol {
        public System.Web.Services.Protocols.SoapUnknownHeader[] vihf;
        
        private System.Threading.SendOrPostCallback DocumentRegistry_UpdateDocumentSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback DocumentRegistry_RegistryStoredQueryOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public void AjoutVIHF(System.Web.Services.Protocols.SoapUnknownHeader[] vihf) {
            this.vihf = vihf;
        }

        public DocumentRegistry_Service() {
            this.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap12;
            this.Url = Properties.Settings.Default.LibDMP_DocumentRegistryService_DocumentRegistry_Service;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event DocumentRegistry_UpdateDocumentSetCompletedEventHandler DocumentRegistry_UpdateDocumentSetCompleted;
        
        /// <remarks/>
        public event DocumentRegistry_RegistryStoredQueryCompletedEventHandler DocumentRegistry_RegistryStoredQueryCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("vihf", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ihe:iti:2010:UpdateDocumentSet", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("RegistryResponse", Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
        public RegistryResponseType DocumentRegistry_UpdateDocumentSet([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0")] SubmitObjectsRequest SubmitObjectsRequest) {
            object[] results = this.Invoke("DocumentRegistry_UpdateDocumentSet", new object[] {
                        SubmitObjectsRequest});
            return ((RegistryResponseType)(results[0]));
        }

        /// <remarks/>
        public void DocumentRegistry_UpdateDocumentSetAsync(SubmitObjectsRequest SubmitObjectsRequest) {
            this.DocumentRegistry_UpdateDocumentSetAsync(SubmitObjectsRequest, null);
        }
        
        /// <remarks/>
        public void DocumentRegistry_UpdateDocumentSetAsync(SubmitObjectsRequest SubmitObjectsRequest, object userState) {
            if ((this.DocumentRegistry_UpdateDocumentSetOperationCompleted == null)) {
                this.DocumentRegistry_UpdateDocumentSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDocumentRegistry_UpdateDocumentSetOperationCompleted);
            }
            this.InvokeAsync("DocumentRegistry_UpdateDocumentSet", new object[] {
                        SubmitObjectsRequest}, this.DocumentRegistry_UpdateDocumentSetOperationCompleted, userState);
        }
        
        private void OnDocumentRegistry_UpdateDocumentSetOperationCompleted(object arg) {
            if ((this.DocumentRegistry_UpdateDocumentSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DocumentRegistry_UpdateDocumentSetCompleted(this, new DocumentRegistry_UpdateDocumentSetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("vihf", Direction=System.Web.Services.Protocols.SoapHeaderDirection.InOut)]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:ihe:iti:2007:RegistryStoredQuery", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("AdhocQueryResponse", Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")]
        public AdhocQueryResponse DocumentRegistry_RegistryStoredQuery([System.Xml.Serialization.XmlElementAttribute(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:query:3.0")] AdhocQueryRequest AdhocQueryRequest) {
            object[] results = this.Invoke("DocumentRegistry_RegistryStoredQuery", new object[] {
                        AdhocQueryRequest});
            return ((AdhocQueryResponse)(results[0]));
        }
        
        /// <remarks/>
        public void DocumentRegistry_RegistryStoredQueryAsync(AdhocQueryRequest AdhocQueryRequest) {
            this.DocumentRegistry_RegistryStoredQueryAsync(AdhocQueryRequest, null);
        }
        
        /// <remarks/>
        public void DocumentRegistry_RegistryStoredQueryAsync(AdhocQueryRequest AdhocQueryRequest, object userState) {
            if ((this.DocumentRegistry_RegistryStoredQueryOperationCompleted == null)) {
                this.DocumentRegistry_RegistryStoredQueryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDocumentRegistry_RegistryStoredQueryOperationCompleted);
            }
            this.InvokeAsync("DocumentRegistry_RegistryStoredQuery", new object[] {
                        AdhocQueryRequest}, this.DocumentRegistry_RegistryStoredQueryOperationCompleted, userState);
        }
        
        private void OnDocumentRegistry_RegistryStoredQueryOperationCompleted(object arg) {
            if ((this.DocumentRegistry_RegistryStoredQueryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DocumentRegistry_RegistryStoredQueryCompleted(this, new DocumentRegistry_RegistryStoredQueryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rs:3.0")]
    public class RegistryResponseType {
        
        private SlotType1[] responseSlotListField;
        
        private RegistryErrorList registryErrorListField;
        
        private string statusField;
        
        private string requestIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Slot", Namespace="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0", IsNullable=false)]
        public SlotType1[] ResponseSlotList {
            get {
                return this.responseSlotListField;
            }
            set {
                this.responseSlotListField = value;
            }
        }
        
        /// <remarks/>
        public RegistryErrorList RegistryErrorList {
            get {
                return this.registryErrorListField;
            }
            set {
                this.registryErrorListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string requestId {
            get {
                return this.requestIdField;
            }
            set {
                this.requestIdField = value;
            }
        }
    }
}
