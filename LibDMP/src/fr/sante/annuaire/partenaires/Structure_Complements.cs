namespace LibDMP.fr.sante.annuaire.partenaires {
    using System.Xml.Serialization;

    /// <summary>
    /// "Identifiant Personne morale" (no member is read by the library)
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class IdentifiantPM {
    }

    /// <summary>
    /// Coordonnées d'une structure (no member is read by the library)
    ///</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://annuaire.sante.fr/webservices/V203/commun")]
    public class Structure_Coordonnees {
    }
}
