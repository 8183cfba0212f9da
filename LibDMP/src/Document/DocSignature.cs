/*
 * Builds and checks the XML signature document of a submission set. The constructor fills the
 * XDS-b metadata keys in m_Infos with fixed codes and one current time. CalculerSignature clears
 * m_Doc and puts into it a Signature element signing three objects: a Manifest holding a SHA-256
 * digest per document, signature properties naming the set's OID, and XAdES signed properties with
 * the signing time and a certificate digest. It also keeps the certificate in m_Certificat.
 * VerifieSignature reads both m_Doc and m_Certificat, so it must come after CalculerSignature on
 * the same instance.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using LibDMP.IHEXades;
using LibDMP.Tools;
using LibDMP.Trace_Exception;

namespace LibDMP.Document
{
	/// <summary>
	/// Signature XAdES d'un lot de soumission (IHE DSG) : un Manifest référence chaque document
	/// par son OID et son empreinte SHA-256, les propriétés portent l'OID du lot et l'heure de
	/// signature.
	/// </summary>
	public class DocSignature : IDocument
	{
		/// <summary>
		/// Namespace of the XAdES elements, which are written with the prefix xades.
		/// </summary>
		private const string NS_XADES = "http://uri.etsi.org/01903/v1.3.2#";
		/// <summary>
		/// Digest algorithm used for every manifest entry and for the three signature references.
		/// </summary>
		private const string URL_SHA256 = "http://www.w3.org/2001/04/xmlenc#sha256";
		/// <summary>
		/// Signature algorithm placed in SignedInfo; it goes with the RSA key taken from the
		/// certificate.
		/// </summary>
		private const string URL_RSA_SHA256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

		/// <summary>
		/// Set by CalculerSignature and read by VerifieSignature; while it is null, verification
		/// fails.
		/// </summary>
		private X509Certificate2 m_Certificat;

		/// <summary>
		/// Crée le document de signature et ses métadonnées XDS-b
		/// </summary>
		public DocSignature()
			: base((Entite)null)
		{
			// The time is read once so that creation, service start and service stop carry the
			// same value.
			string Heure = Time.getConcatenatedActualTime();
			m_Infos["creation_time"] = Heure;
			m_Infos["service_start_time"] = Heure;
			m_Infos["service_stop_time"] = Heure;
			// Language code from the current culture, such as fr-FR.
			m_Infos["language_code"] = System.Globalization.CultureInfo.CurrentCulture.Name;
			m_Infos["title"] = "Signature";
			m_Infos["commentaire"] = "Signature du lot de soumission";
			m_Infos["type_code"] = "E1762";
			m_Infos["confidentiality_code"] = "N";
			m_Infos["format_code"] = "http://www.w3.org/2000/09/xmldsig#";
			m_Infos["event_code"] = "1.2.840.10065.1.12.1.14";
			m_Infos["event_code_oid"] = "1.2.840.10065.1.12";
			m_Infos["event_code_displayname"] = "Source";
			// The only value that is not fixed: it is read from the secteur_activite property of
			// AS.Situation when the object is built.
			m_Infos["healthcare_facility_type_code"] = AS.Situation.GetProp<string>("secteur_activite");
			m_Infos["practice_setting_code"] = "AMBULATOIRE";
		}

		public override string GenererOIDExtension()
		{
			return Tools.OID.ExtensionDocument();
		}

		/// <summary>
		/// Signe les documents du lot avec le certificat de signature
		/// </summary>
		/// <param name="Documents">Les documents signés</param>
		/// <param name="OIDLot">L'identifiant du lot de soumission</param>
		/// <param name="Certificat">Certificat de signature (avec sa clé privée)</param>
		public void CalculerSignature(IDocCDA[] Documents, string OIDLot, X509Certificate2 Certificat)
		{
			try
			{
				m_Certificat = Certificat;
				// Clears earlier content so that a second call replaces the previous signature
				// instead of adding a second root.
				m_Doc.RemoveAll();

				ExtendedSignedXml Signe = new ExtendedSignedXml(m_Doc);
				// GetRSAPrivateKey returns null when the certificate has no RSA private key;
				// ComputeSignature then throws, and the catch below turns that into
				// ERR_XADES_SIGNATURE.
				Signe.SigningKey = Certificat.GetRSAPrivateKey();
				// Each SignatureProperty and QualifyingProperties point back to this Id as
				// #IHESignature, so renaming it means changing those targets too.
				Signe.Signature.Id = "IHESignature";
				Signe.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
				Signe.SignedInfo.SignatureMethod = URL_RSA_SHA256;

				KeyInfo Cle = new KeyInfo();
				// Embeds the signer's certificate in KeyInfo, so a reader of the signature gets it
				// along with the signature.
				Cle.AddClause(new KeyInfoX509Data(Certificat));
				Signe.KeyInfo = Cle;

				// Le manifeste : une référence par document
				XmlElement Manifest = m_Doc.CreateElement("Manifest", SignedXml.XmlDsigNamespaceUrl);
				Manifest.SetAttribute("Id", "IHEManifest");
				// One SHA256 instance is reused for all documents and disposed after the loop;
				// ComputeHash can be called on it repeatedly.
				using (SHA256 Sha = SHA256.Create())
				{
					foreach (IDocCDA Document in Documents)
					{
						XmlElement Ref = m_Doc.CreateElement("Reference", SignedXml.XmlDsigNamespaceUrl);
						// Entries name each document as urn:oid: followed by its OID. An empty
						// Documents array gives a Manifest with no Reference.
						Ref.SetAttribute("URI", "urn:oid:" + Document.OID);
						XmlElement Methode = m_Doc.CreateElement("DigestMethod", SignedXml.XmlDsigNamespaceUrl);
						Methode.SetAttribute("Algorithm", URL_SHA256);
						Ref.AppendChild(Methode);
						XmlElement Valeur = m_Doc.CreateElement("DigestValue", SignedXml.XmlDsigNamespaceUrl);
						// Digest of the document's whole ToBytes() output, base64-encoded; any
						// later change to those bytes no longer matches this value.
						Valeur.InnerText = Convert.ToBase64String(Sha.ComputeHash(Document.ToBytes()));
						Ref.AppendChild(Valeur);
						Manifest.AppendChild(Ref);
					}
				}
				// Wrapped in a DataObject so the Manifest sits inside the Signature's Object
				// element, where the reference #IHEManifest can find it.
				Signe.AddObject(new DataObject(null, null, null, Manifest));

				// Propriétés : but de la signature et lot signé
				XmlElement Proprietes = m_Doc.CreateElement("SignatureProperties", SignedXml.XmlDsigNamespaceUrl);
				Proprietes.SetAttribute("Id", "IHESignatureProperties");
				// Uses the same OID as the event_code set in the constructor.
				Proprietes.AppendChild(Propriete("purposeOfSignature", "1.2.840.10065.1.12.1.14"));
				// Ties the signature to the submission set through the set's OID.
				Proprietes.AppendChild(Propriete("submissionSet", OIDLot));
				Signe.AddObject(new DataObject(null, null, null, Proprietes));

				// Propriétés XAdES signées : heure et certificat du signataire
				XmlElement Qualifying = m_Doc.CreateElement("xades", "QualifyingProperties", NS_XADES);
				// Target names the Signature's own Id.
				Qualifying.SetAttribute("Target", "#IHESignature");
				XmlElement Signed = m_Doc.CreateElement("xades", "SignedProperties", NS_XADES);
				Signed.SetAttribute("Id", "IHESignedProperties");
				XmlElement SignedSig = m_Doc.CreateElement("xades", "SignedSignatureProperties", NS_XADES);
				XmlElement Heure = m_Doc.CreateElement("xades", "SigningTime", NS_XADES);
				Heure.InnerText = Time.getActualTime();
				SignedSig.AppendChild(Heure);
				XmlElement CertEmpreinte = m_Doc.CreateElement("xades", "SigningCertificate", NS_XADES);
				// SigningCertificate holds just the base64 SHA-256 digest of the certificate's DER
				// bytes (RawData).
				CertEmpreinte.InnerText = Convert.ToBase64String(SHA256.Create().ComputeHash(Certificat.RawData));
				SignedSig.AppendChild(CertEmpreinte);
				Signed.AppendChild(SignedSig);
				Qualifying.AppendChild(Signed);
				Signe.AddObject(new DataObject(null, null, null, Qualifying));

				// These references resolve the Ids set above when ComputeSignature runs, so all
				// three DataObjects have to be added before it.
				Signe.AddReference(Reference("#IHEManifest", "http://www.w3.org/2000/09/xmldsig#Manifest"));
				Signe.AddReference(Reference("#IHESignatureProperties", null));
				Signe.AddReference(Reference("#IHESignedProperties", "http://uri.etsi.org/01903#SignedProperties"));

				// Digests each reference, canonicalizes SignedInfo with exclusive C14N and signs
				// it with SigningKey.
				Signe.ComputeSignature();
				// GetXml returns an element that belongs to another XmlDocument; ImportNode with
				// deep set to true copies it and its subtree into m_Doc so it can be appended as
				// the root.
				m_Doc.AppendChild(m_Doc.ImportNode(Signe.GetXml(), true));
			}
			catch (ExceptionsDMP) { throw; }
			catch (Exception e)
			{
				// Exceptions already of type ExceptionsDMP are rethrown unchanged. Any other, such
				// as a null Documents array or a missing key, becomes ERR_XADES_SIGNATURE, with
				// its standard label followed by the first exception's message.
				throw new ExceptionsDMP(CodeErreurDMP.ERR_XADES_SIGNATURE, ExceptionsDMP.GetLibelle(CodeErreurDMP.ERR_XADES_SIGNATURE) + " " + e.Message);
			}
		}

		/// <summary>
		/// Vérifie la signature calculée ; ERR_XADES_SIGNATURE si elle est invalide
		/// </summary>
		public void VerifieSignature()
		{
			// The Signature appended by CalculerSignature is the root, so DocumentElement is the
			// element loaded for checking.
			XmlElement Element = m_Doc.DocumentElement;
			// If no signature has been computed, Element or m_Certificat is null, Valide stays
			// false and the same error is thrown.
			bool Valide = false;
			if (Element != null && m_Certificat != null)
			{
				ExtendedSignedXml Verif = new ExtendedSignedXml(m_Doc);
				Verif.LoadXml(Element);
				// With true, only the signature value is checked against the certificate's public
				// key; no certificate chain is built.
				Valide = Verif.CheckSignature(m_Certificat, true);
			}
			if (!Valide)
				throw new ExceptionsDMP(CodeErreurDMP.ERR_XADES_SIGNATURE);
		}

		private XmlElement Propriete(string Id, string Valeur)
		{
			// A SignatureProperty whose Id is the property name, whose text is its value, and
			// whose target is the Signature.
			XmlElement Propriete = m_Doc.CreateElement("SignatureProperty", SignedXml.XmlDsigNamespaceUrl);
			Propriete.SetAttribute("Id", Id);
			Propriete.SetAttribute("Target", "#IHESignature");
			Propriete.InnerText = Valeur;
			return Propriete;
		}

		private static Reference Reference(string Uri, string Type)
		{
			// Reference to an Id inside the signature, digested with SHA-256 after exclusive
			// canonicalization. Type is set only when one is given, so the properties reference
			// has none.
			Reference Ref = new Reference(Uri);
			if (Type != null)
				Ref.Type = Type;
			Ref.DigestMethod = URL_SHA256;
			Ref.AddTransform(new XmlDsigExcC14NTransform());
			return Ref;
		}
	}
}
