namespace LibDMP.fr.sante.annuaire.partenaires {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Description du type de la nomenclature
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class Structure_Nomenclature {
        
        private string codeField;
        
        private string codeSystemField;
        
        private string codeSystemNameField;
        
        private string codeSystemVersionField;
        
        private string displayNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string codeSystem {
            get {
                return this.codeSystemField;
            }
            set {
                this.codeSystemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string codeSystemName {
            get {
                return this.codeSystemNameField;
            }
            set {
                this.codeSystemNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string codeSystemVersion {
            get {
                return this.codeSystemVersionField;
            }
            set {
                this.codeSystemVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
            }
        }
    }
    
    /// <summary>
    /// Message de niveau difference a retourner en cas d'exceptions
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun/exception")]
    public class Fault {
        
        private string messageField;
        
        /// <remarks/>
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    /// <summary>
    /// "Information concernant le nombre de consultations. limitMax est optionnel"
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class Structure_InfoConsultation {
        
        private string nombreConsultationsField;
        
        private string limitMaxField;
        
        private string messageField;
        
        /// <remarks/>
        public string nombreConsultations {
            get {
                return this.nombreConsultationsField;
            }
            set {
                this.nombreConsultationsField = value;
            }
        }
        
        /// <remarks/>
        public string limitMax {
            get {
                return this.limitMaxField;
            }
            set {
                this.limitMaxField = value;
            }
        }
        
        /// <remarks/>
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class Structure_MessagePMNonTrouvees {
        
        private IdentifiantPM identifiantPMField;
        
        private string messageField;
        
        /// <summary>
        /// "Identifiant de la Ligne de la personne morale non trouvée"
        ///</summary>
        public IdentifiantPM IdentifiantPM {
            get {
                return this.identifiantPMField;
            }
            set {
                this.identifiantPMField = value;
            }
        }
        
        /// <remarks/>
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }
    
    /// <summary>
    /// "Description d'une structure sans son id"
    ///</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class Structure_Structure_EG {
        
        private IdentifiantPM identifiantPMField;
        
        private string raisonSocialeField;
        
        private string enseigneCommercialeField;
        
        private Structure_Nomenclature nCategorieEtablissementField;
        
        private Structure_Nomenclature nSecteurActiviteSanteField;
        
        private Structure_Coordonnees coordonneesField;
        
        /// <summary>
        /// "Identifiant Personne morale"
        ///</summary>
        public IdentifiantPM identifiantPM {
            get {
                return this.identifiantPMField;
            }
            set {
                this.identifiantPMField = value;
            }
        }
        
        /// <remarks/>
        public string RaisonSociale {
            get {
                return this.raisonSocialeField;
            }
            set {
                this.raisonSocialeField = value;
            }
        }
        
        /// <remarks/>
        public string EnseigneCommerciale {
            get {
                return this.enseigneCommercialeField;
            }
            set {
                this.enseigneCommercialeField = value;
            }
        }
        
        /// <remarks/>
        public Structure_Nomenclature NCategorieEtablissement {
            get {
                return this.nCategorieEtablissementField;
            }
            set {
                this.nCategorieEtablissementField = value;
            }
        }
        
        /// <remarks/>
        public Structure_Nomenclature NSecteurActiviteSante {
            get {
                return this.nSecteurActiviteSanteField;
            }
            set {
                this.nSecteurActiviteSanteField = value;
            }
        }
        
        /// <remarks/>
        public Structure_Coordonnees Coordonnees {
            get {
                return this.coordonneesField;
            }
            set {
                this.coordonneesField = value;
            }
        }
    }
}
