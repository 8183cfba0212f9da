using System;
using LibDMP.Tools;
using System.Web.Services;
using System.Runtime.InteropServices;

namespace LibDMP.Document
{
	/// <summary>
	/// Classe abstraite pour les différents documents
	/// </summary>
	[ComVisible(true)]
	public abstract class IDocument
	{
		protected XmlDoc m_Doc;
		protected string m_OIDRoot;
		protected string m_OIDExt;
		protected Entite m_Infos;

		/// <summary>
		/// Générer l'OID suivant le statut (PREF, QUALIF ou TEST) et le type de document (DUE ...)
		/// </summary>
		/// <returns>OID complet du document</returns>
		public abstract string GenererOIDExtension();

		/// <summary>
		/// Créer un nouveau document XML de format selon type:: default DUE
		/// </summary>
		/// <param name="Infos">Informations de l'entité, OPTIONNEL, peut être null</param>
		public IDocument(Entite Infos)
		{
			m_Doc = new XmlDoc();
			// This virtual call runs before the derived constructor body, so an override may only
			// use state that exists at that point, not fields the subclass sets in its own
			// constructor.
			m_OIDExt = GenererOIDExtension();
			m_OIDRoot = Tools.OID.Root();
            // A null argument is replaced by an empty Entite, so Infos never returns null for
            // documents built here.
            m_Infos = Infos == null ? new Entite() : Infos;
		}

		/// <summary>
		/// Affecter un document XML existant au Doc de la classe
		/// </summary>
		/// <param name="DocXml">Document XML utilisé pour être affecté à l'intérieur de la classe</param>
		public IDocument(XmlDoc DocXml)
		{
			m_Doc = DocXml;
			m_OIDExt = GenererOIDExtension();
			m_OIDRoot = Tools.OID.Root();
            m_Infos = Infos == null ? new Entite() : Infos;
		}


		/// <summary>
		/// Computed on each read from the extension fixed at construction. The root is stored
		/// separately in OID_Root.
		/// </summary>
		public string OID
		{
			get { return Tools.OID.Complet(m_OIDExt); }
		}

		public string OID_Root
		{
			get { return m_OIDRoot; }
		}

		public string OID_Extension
		{
			get { return m_OIDExt; }
		}

		public Entite Infos
		{
			get { return m_Infos; }
		}

		/// <summary>
		/// Retourner l'intégralité du document sous la forme d'un tableau d'octets
		/// </summary>
		/// <returns>Tableau d'octets, le contenu du document XML</returns>
		public byte[] ToBytes()
		{
			// Both outputs come from the wrapped XmlDoc, so bytes and text always reflect its
			// current content.
			return m_Doc.ToBytes();
		}

		/// <summary>
		/// Surcharger le ToString de la classe Object
		/// </summary>
		/// <returns>Le contenu du document XML sous la forme d'une chaîne</returns>
		public override string ToString()
		{
			return m_Doc.ToString();
		}


	}
}
