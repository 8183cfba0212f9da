using System;
using System.Xml;

namespace LibDMP.VIHF
{
	/// <summary>
	/// Un rôle (profession ou spécialité) de l'utilisateur dans le jeton VIHF
	/// </summary>
	public class Role
	{
		public Role(String code, String oid, String libelle)
		{
			m_Code = code;
			m_OID = oid;
			m_Libelle = libelle;
		}

		private readonly String m_Code;
		private readonly String m_OID;
		private readonly String m_Libelle;

		/// <summary>
		/// L'élément Role (type HL7 v3 CE) créé dans le document du jeton
		/// </summary>
		public XmlElement getXmlElement(XmlDocument Doc)
		{
			return CodeCE.Creer(Doc, "Role", m_Code, m_OID, m_Libelle);
		}
	}

	/// <summary>
	/// Le mode d'accès au dossier (normal, centre 15, bris de glace) dans le jeton VIHF
	/// </summary>
	public class PurposeOfUse
	{
		/// <summary>
		/// OID de la nomenclature des modes d'accès
		/// </summary>
		public const String OID = "1.2.250.1.213.1.1.4.248";

		public PurposeOfUse(String code)
		{
			Code = code;
		}

		public String Code { get; private set; }

		/// <summary>
		/// L'élément PurposeOfUse (type HL7 v3 CE) créé dans le document du jeton
		/// </summary>
		public XmlElement getXmlElement(XmlDocument Doc)
		{
			return CodeCE.Creer(Doc, "PurposeOfUse", Code, OID, Code);
		}
	}

	internal static class CodeCE
	{
		internal static XmlElement Creer(XmlDocument Doc, String Nom, String Code, String CodeSystem, String Libelle)
		{
			XmlElement Element = Doc.CreateElement(Nom, "urn:hl7-org:v3");
			Element.SetAttribute("code", Code);
			Element.SetAttribute("codeSystem", CodeSystem);
			if (Libelle != null)
				Element.SetAttribute("displayName", Libelle);
			XmlAttribute Type = Doc.CreateAttribute("xsi", "type", "http://www.w3.org/2001/XMLSchema-instance");
			Type.Value = "CE";
			Element.Attributes.Append(Type);
			return Element;
		}
	}
}
