namespace LibDMP.fr.sante.annuaire.partenaires {
    using System.Xml.Serialization;

    /// <summary>
    /// "Identifiant Personne morale" : type d'identifiant et valeur
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class IdentifiantPM {

        /// <remarks/>
        public string typeIdentifiantPM { get; set; }

        /// <remarks/>
        public string identifiantPM { get; set; }
    }

    /// <summary>
    /// Coordonnées d'une structure
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class Structure_Coordonnees {

        /// <remarks/>
        public string adresse { get; set; }

        /// <remarks/>
        public string telephone { get; set; }

        /// <remarks/>
        public string adresseMail { get; set; }
    }
}
