// Stands in for the national DMP web services: the caller as the VIHF token names it, a SAML 2.0
// assertion in the wsse:Security header (as LibDMP's VIHF.VIHF builds it).
using System.Linq;
using System.Xml;

namespace DMPServer
{
    public class Jeton
    {
        public const string NS_SAML = "urn:oasis:names:tc:SAML:2.0:assertion";

        /// <summary>The professional's identifier: the assertion's NameID.</summary>
        public string IdPS;
        public string Prenom;
        public string Nom;
        public string CodeSpecialite;
        public string LibelleSpecialite;
        /// <summary>The access mode (purpose of use): normal, bris_de_glace, centre_15.</summary>
        public string ModeAcces = "normal";
        /// <summary>The record the token is for (resource-id), null without patient.</summary>
        public string Patient;

        public bool Valide
        {
            get { return IdPS != null; }
        }

        public static Jeton Lire(XmlElement Entete)
        {
            Jeton J = new Jeton();
            XmlElement Assertion = Entete == null ? null : Entete.GetElementsByTagName("Assertion", NS_SAML).OfType<XmlElement>().FirstOrDefault();
            if (Assertion == null)
                return J;
            XmlNode NameId = Assertion.GetElementsByTagName("NameID", NS_SAML).Item(0);
            if (NameId != null && NameId.InnerText.Trim() != "")
                J.IdPS = NameId.InnerText.Trim();

            foreach (XmlElement Attribut in Assertion.GetElementsByTagName("Attribute", NS_SAML))
            {
                XmlElement[] Valeurs = Attribut.GetElementsByTagName("AttributeValue", NS_SAML).OfType<XmlElement>().ToArray();
                if (Valeurs.Length == 0)
                    continue;
                string Texte = Valeurs[0].InnerText.Trim();
                switch (Attribut.GetAttribute("Name"))
                {
                    case "urn:oasis:names:tc:xspa:1.0:subject:subject-id":
                        // Written as "first-name last-name".
                        int Espace = Texte.IndexOf(' ');
                        J.Prenom = Espace < 0 ? "" : Texte.Substring(0, Espace);
                        J.Nom = Texte.Substring(Espace + 1);
                        break;
                    case "urn:oasis:names:tc:xacml:2.0:resource:resource-id":
                        J.Patient = Identifiants.DepuisCX(Texte);
                        break;
                    case "urn:oasis:names:tc:xspa:1.0:subject:purposeofuse":
                        XmlElement PurposeOfUse = Programme.Enfant(Valeurs[0], null);
                        if (PurposeOfUse != null && PurposeOfUse.GetAttribute("code") != "")
                            J.ModeAcces = PurposeOfUse.GetAttribute("code");
                        break;
                    case "urn:oasis:names:tc:xacml:2.0:subject:role":
                        // The profession comes first, then the specialty when there is one: the
                        // last role is the one listed as the professional's specialty.
                        XmlElement Role = Programme.Enfant(Valeurs[Valeurs.Length - 1], null);
                        if (Role != null)
                        {
                            J.CodeSpecialite = Role.GetAttribute("code");
                            J.LibelleSpecialite = Role.GetAttribute("displayName");
                        }
                        break;
                }
            }
            return J;
        }
    }

    /// <summary>
    /// A patient's national identifier (INS) as the key of the record: "root/extension".
    /// </summary>
    public static class Identifiants
    {
        public const string INS_A = "1.2.250.1.213.1.4.1";
        public const string INS_C = "1.2.250.1.213.1.4.2";

        public static string Cle(string Racine, string Extension)
        {
            if (string.IsNullOrEmpty(Extension))
                return null;
            return (Racine ?? "") + "/" + Extension;
        }

        /// <summary>
        /// From the CX form "value^^^&amp;root&amp;ISO^INS-A..." (quotes around it allowed).
        /// </summary>
        public static string DepuisCX(string CX)
        {
            if (CX == null)
                return null;
            CX = CX.Trim().Trim('\'');
            string[] Autorite = CX.Split('&');
            return Cle(Autorite.Length > 1 ? Autorite[1] : "", CX.Split('^')[0]);
        }
    }
}
