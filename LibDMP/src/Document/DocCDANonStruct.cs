using System;
using System.Xml;
using System.IO;
using LibDMP.Tools;
using LibDMP.Trace_Exception;

namespace LibDMP.Document
{
	/// <summary>
	/// Modèle standard de document CDA non structuré
	/// </summary>
	public class DocCDANonStruct : IDocCDA
	{
		/// <summary>
		/// Constructeur de document a partir d'un pdf & co et d'infos
		/// </summary>
		/// <param name="Infos">Informations d'entête pour générer le document</param>
		/// <param name="Fichier">Fichier de piece jointe (pdf, txt, jpeg ... )</param>
		public DocCDANonStruct(Entite Infos, string Fichier)
			: base(Infos, Fichier) { }

		/// <summary>
		/// Constructeur de document a partir d'un xml CDA
		/// </summary>
		/// <param name="Doc">Document XML CDA</param>
		public DocCDANonStruct(XmlDoc Doc)
			: base(Doc) { }

		/// <summary>
		/// Test si le document passé contient des balises propre a name document CDA non stuct
		/// </summary>
		/// <param name="DocXml">Document a tester</param>
		public static bool EstValide(XmlDoc DocXml)
		{
			// Only the presence of a nonXMLBody under component decides validity; the content is
			// not checked.
			if (DocXml.GetNoeud("ClinicalDocument/component/nonXMLBody", null) != null)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Enregistrer la pièce jointe d'un document CDA
		/// </summary>		
		/// <param name="Fichier">Chemin du fichier de sauvegarde de la pièce jointe</param>
		public void EnregistrerPieceJointe(string Fichier)
		{
			//Recuperation du binaire
			XmlNode NoeudPj = m_Doc.GetNoeudEx("nonXMLBody/text", m_NoeudCorps);
			// Throws if the node text is not valid base64; unlike the retrieval path, no padding
			// repair is attempted.
			byte[] Buffer = Convert.FromBase64String(NoeudPj.InnerText);

			//Sauvegarde le fichier
			File.WriteAllBytes(Fichier, Buffer);
		}

		/*
		 * FONCTION PROTEGEES
		 */
		/// <summary>
		/// Crée le corps du document a vide
		/// </summary>
		/// <param name="Args">Chemin du fichier de la piece jointe</param>
		protected override void CreerCorps(XmlNode Pere, params object[] Args)
		{
			// This check uses && so an argument count other than one only fails when the first
			// argument is also not a string; with zero arguments Args[0] throws instead.
			if(Args.Length != 1 && System.Type.GetType("System.String") != Args[0].GetType())
				throw new ExceptionsDMP(CodeErreurDMP.PARAMETRE_INVALIDE);

			string Fichier = (string)Args[0];
			
			if (!File.Exists(Fichier))
				throw new ExceptionsDMP(CodeErreurDMP.FICHIER_INTROUVABLE, "Fichier " + Fichier + " introuvable.");

			XmlNode NoeudCorps = m_Doc.CreerNoeud("nonXMLBody", Pere);

			//Insere la piece jointe dans le document (en base 64)
			string MimeType = Mime.GetMimeTypeBuffer(Fichier, Mime.FMFD.RETURNUPDATEDIMGMIMES);
			// The whole file is read into memory and embedded as base64, growing the document by
			// about a third (3 bytes become 4 characters).
			byte[] Buffer = File.ReadAllBytes(Fichier);
			XmlNode Text = m_Doc.CreerNoeud("text", NoeudCorps);
			m_Doc.SetAttribut(Text, "mediaType", MimeType);
			m_Doc.SetAttribut(Text, "representation", "B64");
			Text.InnerText = Convert.ToBase64String(Buffer);
		}

		/// <summary>
		/// Lit le corps du document depuis le XML
		/// </summary>
		/// <param name="Pere">Noeud du body</param>
		protected override void LireCorps(XmlNode Pere)
		{
			//Ne fais rien (les infos sont déja lue dans le header).
		}

		/// <summary>
		/// Remplis les infos des CDA dans le cas d'un doc nom structuré
		/// </summary>
		protected override void RemplirInfos()
		{
			//Informations CDA de base
			base.RemplirInfos();

			//Récupération du type mime du document
			string Mime = m_Doc.GetAttributEx("nonXMLBody/text@mediaType", m_NoeudCorps);
			m_InfosCDA["mime_type"] = Mime;
			m_Infos["mime_type"] = Mime;

			//Conversion du type MIME en code format
			m_Infos["format_code"] = Tools.Mime.GetFormatCode(Mime);
		}

		/// <summary>
		/// Fonction agissant sur le document XML pour le transformer avant son eventuelle signature
		/// </summary>
		protected override void ModifierEnTete()
		{
			//Ajoute l'IHE dans l'en-tete
			XmlNode NoeudTemplateId1 = m_Doc.GetNoeudEx("ClinicalDocument/templateId", null);
			// The node is first appended at the end, then InsertBefore moves it ahead of the first
			// existing templateId so the IHE template comes first.
			XmlNode NoeudIHE = m_Doc.CreerNoeud("templateId", m_Doc.DocumentElement);
			m_Doc.SetAttribut(NoeudIHE, "root", "1.3.6.1.4.1.19376.1.2.20");
			m_Doc.SetAttribut(NoeudIHE, "assigningAuthorityName", "IHE XDS-SD");
			m_Doc.DocumentElement.InsertBefore(NoeudIHE, NoeudTemplateId1);
		}

		/// <summary>
		/// Fonction indiquant le type du CDA généré ("STRUCTURE" ou "NON_STRUCTURE")
		/// </summary>
		/// <returns>"STRUCTURE" ou "NON_STRUCTURE"</returns>
		protected override string GetTypeCDA()
		{
			return "NON_STRUCTURE";
		}
	}
}
