using System;
using System.IO;
using System.Text;
using System.Xml;
using LibDMP.Trace_Exception;

namespace LibDMP.Tools
{
	/// <summary>
	/// Document XML avec accès aux noeuds par chemin "a/b/c" (noms locaux, quel que soit
	/// l'espace de noms) et aux attributs par "a/b@attr".
	/// </summary>
	public class XmlDoc : XmlDocument
	{
		/// <summary>
		/// Espace de noms des noeuds créés à la racine (CDA, HL7 v3)
		/// </summary>
		public const string NS_HL7 = "urn:hl7-org:v3";

		/// <summary>
		/// Le noeud au chemin donné : le premier élément se cherche dans Pere et ses descendants
		/// (tout le document si Pere est null), les suivants parmi les enfants.
		/// </summary>
		/// <returns>Le noeud, null s'il est introuvable</returns>
		public XmlNode GetNoeud(string Chemin, XmlNode Pere)
		{
			string[] Noms = Chemin.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			XmlNode Depart = Pere ?? DocumentElement;
			if (Depart == null || Noms.Length == 0)
				return null;

			if (Depart.LocalName == Noms[0])
				return Descendre(Depart, Noms, 1);
			foreach (XmlNode Candidat in ((XmlElement)Depart).GetElementsByTagName("*"))
			{
				if (Candidat.LocalName != Noms[0])
					continue;
				XmlNode Trouve = Descendre(Candidat, Noms, 1);
				if (Trouve != null)
					return Trouve;
			}
			return null;
		}

		/// <summary>
		/// Comme GetNoeud, mais un noeud introuvable lève MISSING_NODE
		/// </summary>
		public XmlNode GetNoeudEx(string Chemin, XmlNode Pere)
		{
			XmlNode Noeud = GetNoeud(Chemin, Pere);
			if (Noeud == null)
				throw new ExceptionsDMP(CodeErreurDMP.MISSING_NODE, "Balise " + Chemin + " introuvable.");
			return Noeud;
		}

		/// <summary>
		/// La valeur de l'attribut "chemin@attribut" ; MISSING_NODE ou MISSING_ATTRIBUTE s'il
		/// manque
		/// </summary>
		public string GetAttributEx(string CheminAttribut, XmlNode Pere)
		{
			int Pos = CheminAttribut.LastIndexOf('@');
			XmlNode Noeud = Pos > 0 ? GetNoeudEx(CheminAttribut.Substring(0, Pos), Pere) : Pere;
			XmlAttribute Attribut = Noeud == null ? null : Noeud.Attributes[CheminAttribut.Substring(Pos + 1)];
			if (Attribut == null)
				throw new ExceptionsDMP(CodeErreurDMP.MISSING_ATTRIBUTE, "Attribut " + CheminAttribut + " introuvable.");
			return Attribut.Value;
		}

		/// <summary>
		/// Crée un élément sous Pere (à la racine du document si Pere est null), dans l'espace
		/// de noms de son père
		/// </summary>
		public XmlNode CreerNoeud(string Nom, XmlNode Pere)
		{
			XmlNode Noeud = CreateElement(Nom, Pere == null ? NS_HL7 : Pere.NamespaceURI);
			if (Pere == null)
				AppendChild(Noeud);
			else
				Pere.AppendChild(Noeud);
			return Noeud;
		}

		/// <summary>
		/// Donne une valeur à un attribut du noeud (créé s'il n'existe pas)
		/// </summary>
		public void SetAttribut(XmlNode Noeud, string Nom, string Valeur)
		{
			((XmlElement)Noeud).SetAttribute(Nom, Valeur);
		}

		/// <summary>
		/// Le document en UTF-8
		/// </summary>
		public byte[] ToBytes()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				XmlWriterSettings Settings = new XmlWriterSettings();
				Settings.Encoding = new UTF8Encoding(false);
				using (XmlWriter Writer = XmlWriter.Create(ms, Settings))
					WriteTo(Writer);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Le document en texte
		/// </summary>
		public override string ToString()
		{
			return Encoding.UTF8.GetString(ToBytes());
		}

		private static XmlNode Descendre(XmlNode Noeud, string[] Noms, int Index)
		{
			if (Index == Noms.Length)
				return Noeud;
			foreach (XmlNode Enfant in Noeud.ChildNodes)
			{
				if (Enfant.NodeType == XmlNodeType.Element && Enfant.LocalName == Noms[Index])
				{
					XmlNode Trouve = Descendre(Enfant, Noms, Index + 1);
					if (Trouve != null)
						return Trouve;
				}
			}
			return null;
		}
	}
}
