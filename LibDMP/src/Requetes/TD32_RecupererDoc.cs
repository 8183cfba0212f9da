using System;
using System.Xml;
using System.Xml.Xsl;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using LibDMP.Tools;
using LibDMP.Trace_Exception;
using LibDMP.VIHF;
using LibDMP.DLL;
using LibDMP.SoapService;
using LibDMP.DocumentRepositoryService;
using LibDMP.Filtres;

namespace LibDMP.Requetes
{
	/// <summary>
	/// Classe d'encapsulation de la requete DMP TD 3.2 - Consulter&EnregistrerUnDocSous le DMP
	/// </summary>
	public class TD32_RecupererDoc
	{
		//Feuille de style utilisée pour convertir le CDA récupéré depuis le DMP
		private static string CDA_XSL = "cda_asip.xsl";

		//Feuille de style utilisée pour la mise en forme du resutat de la transformation précédente
		private static string CDA_CSS = "cda.css";

		/// <summary>
		/// Genère la requete sur le DMP et la joue
		/// </summary>
		/// <param name="Patient">Contient les informations RAC sur le patient</param>
		/// <param name="InfosDoc">Contient les informations sur le doc (OID)</param>
		/// <param name="Chemin">Chemin de sauvegarde du document</param> 
		/// <returns>Une entité JeuDonnées contenant les paramètre de sorties de la requête</returns>
		public static Entite launch(Entite Patient, Entite InfosDoc, string Chemin)
		{
			//Tracage entree dans la fonction
			TraceDMP.TraceFct("DMP_EnregistrerDocSous", true);
			TraceDMP.TraceFctArg(true, new object[] { Patient, InfosDoc, Chemin });

			//TRAITEMENT
			TraceDMP.TraceCom("Debut de consultation de documents");

			//Creation du jeton associé à la requete
			TraceDMP.TraceCom("Creation de l'object VIHF");
			VIHF.VIHF Jeton = VIHF.VIHF.CreerJeton(Patient);
			TraceDMP.TraceCom("VIHF cree");

			//Création des paramètres
			uint i = 0;
			// Only one document is requested, identified by its oid in the fixed repository.
			RetrieveDocumentSetRequestTypeDocumentRequest[] ListeDocumentRequest =
				new RetrieveDocumentSetRequestTypeDocumentRequest[1];	
			ListeDocumentRequest[i] = new RetrieveDocumentSetRequestTypeDocumentRequest();
			ListeDocumentRequest[i].DocumentUniqueId = InfosDoc.GetProp<string>("oid");
			ListeDocumentRequest[i++].RepositoryUniqueId = "1.2.250.1.213.4.1.1.1.2";

			//Creation du service soap avec la requete pretée
			DocumentRepositorySoapService Service = new DocumentRepositorySoapService(AS.AuthCertificate);
			TraceDMP.TraceCom("Service Repository cree");

			//Ajout de la couche filtre de logs
			Microsoft.Web.Services3.Design.Policy policy = new Microsoft.Web.Services3.Design.Policy();
			policy.Assertions.Add(new AssertionTracerFlux("REPONSE_DMP - TD 3.2.xml","REQUETE_LPS - TD 3.2.xml"));
			Service.WebServices.SetPolicy(policy);

			//Appel de la requete sur le DMP
			TraceDMP.TraceCom("Appel de la fonction WebService");
			RetrieveDocumentSetResponseType ReponseRetDoc = Service.ConsulterDocument(ListeDocumentRequest, Jeton);

			//Modifie la reponse pour générer un JDD de sortie propre et utilisable
			TraceDMP.TraceCom("Debut du traitement de la reponse reçue");
			Entite Sortie = TraitementReponse(ReponseRetDoc, Chemin);
			TraceDMP.TraceCom("Fin du traitement de la reponse reçue");

			//Dernières actions avant de quitter.
			TraceDMP.TraceCom("Fin de consultation de documents");

			//Tracage sortie de la fonction
			TraceDMP.TraceFct("DMP_EnregistrerDocSous", false);
			TraceDMP.TraceFctArg(false, new object[] { Sortie, Chemin });
			return Sortie;
		}

		/// <summary>
		/// Converti les données reçue par l'appel WebService en JeuDonnées en envoyant les log 
		/// d'erreur si besoin
		/// </summary>
		/// <param name="Reponse">Données de sortie du Appel WebService</param>
		/// <param name="Chemin">Sauvegarde du document</param>
		/// <returns>Informations formatées pour le LPS</returns>
		private static Entite TraitementReponse(RetrieveDocumentSetResponseType Reponse, string Chemin)
		{
			Entite Sortie = new Entite();

			//Recupere le status dans le XML de sortie
			string[] StrTmp = Reponse.RegistryResponse.status.Split(':');
			// The last part of the colon-separated status is kept without a length check, unlike
			// the send request.
			Sortie.SetProp("status", StrTmp[StrTmp.Length - 1]);

			//Si le status est faux on recupere les erreurs et on met les infos d'erreurs dans les proprietes.
			if (StrTmp[StrTmp.Length - 1] == "Failure")
			{
				Sortie.SetProp("nb_erreurs", Reponse.RegistryResponse.RegistryErrorList != null ? Reponse.RegistryResponse.RegistryErrorList.RegistryError.Length : 0);
				for (int i = 0; Reponse.RegistryResponse.RegistryErrorList != null && i < Reponse.RegistryResponse.RegistryErrorList.RegistryError.Length; i++)
				{
					Sortie.SetProp("code" + (i + 1), Reponse.RegistryResponse.RegistryErrorList.RegistryError[i].errorCode);
					Sortie.SetProp("location" + (i + 1), Reponse.RegistryResponse.RegistryErrorList.RegistryError[i].location);
					Sortie.SetProp("severity" + (i + 1), Reponse.RegistryResponse.RegistryErrorList.RegistryError[i].severity);
					Sortie.SetProp("code_context" + (i + 1), Reponse.RegistryResponse.RegistryErrorList.RegistryError[i].codeContext);
				}
			}
			//Sinon on extrait les documents, on applique la transformation XSLT et on sauvegarde le docuemnt sur le disque dur
			else
			{
				//On elimine le cas ou on reçoit une reponse nulle ! (bug du LPS)
				if (Reponse.DocumentResponse != null)
				{
					//Regarde si le XDS.DMP nous a renvoye un CDA structure ou pas (pour savoir si y'a besoin de transfo ou pas)
					string CDA_Recu = Encoding.UTF8.GetString(Reponse.DocumentResponse[0].Document);
					// The raw text is searched for the nonXMLBody start tag, with or without a
					// namespace prefix and attributes.
					if (Regex.IsMatch(CDA_Recu, @"<([\w.-]+:)?nonXMLBody[\s>]"))
					{
						//CDA NON-STRUCTURE RECU
						XmlDoc DocCDARecu = new XmlDoc();

						//Fichiers temporaires contenant les requete
						string FichierCDAStruct = Path.GetTempFileName();
						string FichierCDAXsl = Lib.CreerCheminRessource(CDA_XSL);
						string Fichiertemp = Chemin + "-temp";

						//Sauvegarde temporairement le CDA structuré et ouvre la feuille de style
						File.WriteAllBytes(FichierCDAStruct, Reponse.DocumentResponse[0].Document);
						XmlDocument CDA = new XmlDocument();
						// No resolver, so external entities and DTDs referenced by the received
						// document are not fetched.
						CDA.XmlResolver = null;
						CDA.Load(FichierCDAStruct);
						File.Delete(FichierCDAStruct);
						XmlDocument XSLT = new XmlDocument();
						XSLT.Load(FichierCDAXsl);

						//Application de la XSLT
						XmlNodeReader xmlreaderCDA = new XmlNodeReader(CDA);
						XslCompiledTransform xsltB = new XslCompiledTransform();
						xsltB.Load(XSLT);
						StringBuilder sb = new StringBuilder();
						XmlWriterSettings settingswriterXML = new XmlWriterSettings();
						settingswriterXML.ConformanceLevel = ConformanceLevel.Auto;
						XmlWriter writer = XmlWriter.Create(sb, xsltB.OutputSettings);
						// Both branches write the XSLT result to Chemin-temp.html, which the CSS
						// rewrite below reads and then deletes.
						xsltB.Transform(xmlreaderCDA, null, writer, new XmlUrlResolver());
						// Affichage du résultat de la transformation dans un fichier
						File.WriteAllText(Fichiertemp + ".html", sb.ToString());

						//Recupere la piece jointe en base64
						DocCDARecu.LoadXml(Encoding.UTF8.GetString(Reponse.DocumentResponse[0].Document));
						// The unstructured branch also produces the HTML view before extracting
						// the attached file.
						XmlNode NoeudPJ = DocCDARecu.GetNoeudEx("nonXMLBody/text", null);

						//Decode le fichier recu
						byte[] Buffer = null;
						try
						{
							// Retries decoding after padding with '=' to a multiple of 4; e.g. a
							// length of 10 gets two '=' to reach 12. The padded text is written
							// back into the node.
							Buffer = Convert.FromBase64String(NoeudPJ.InnerText);
						}
						catch
						{
							//Fix pour base64 incorrect.
							int Mod = NoeudPJ.InnerText.Length % 4;
							if (Mod > 0)
								NoeudPJ.InnerText = NoeudPJ.InnerText.PadRight(NoeudPJ.InnerText.Length + (4 - Mod), '=');
                            Buffer = Convert.FromBase64String(NoeudPJ.InnerText);
						}

						//Extrait le type MIME
						string TypeMime = NoeudPJ.Attributes["mediaType"].Value;
						// Only these five MIME types get a known extension; any other is saved
						// with EXTENSION_INCONNUE and reported as such.
						if (TypeMime == "application/pdf")
						{
							File.WriteAllBytes(Chemin + ".pdf", Buffer);
							Sortie.SetProp("extension", "pdf");
						}
						else if (TypeMime == "text/plain")
						{
							File.WriteAllBytes(Chemin + ".txt", Buffer);
							Sortie.SetProp("extension", "txt");
						}
						else if (TypeMime == "image/jpeg")
						{
							File.WriteAllBytes(Chemin + ".jpg", Buffer);
							Sortie.SetProp("extension", "jpg");
						}
						else if (TypeMime == "text/rtf")
						{
							File.WriteAllBytes(Chemin + ".rtf", Buffer);
							Sortie.SetProp("extension", "rtf");
						}
						else if (TypeMime == "image/tiff")
						{
							File.WriteAllBytes(Chemin + ".tif", Buffer);
							Sortie.SetProp("extension", "tif");
						}
						else
						{
							File.WriteAllBytes(Chemin + ".EXTENSION_INCONNUE", Buffer);
							Sortie.SetProp("extension", "EXTENSION_INCONNUE");
						}
					}
					else
					{
						//CDA STRUCTURE RECU
						//Fichiers temporaires contenant les requete
						string FichierCDAStruct = Path.GetTempFileName();
						string FichierCDAXsl = Lib.CreerCheminRessource(CDA_XSL);
						string Fichiertemp = Chemin + "-temp";

						//Sauvegarde temporairement le CDA structuré et ouvre la feuille de style
						File.WriteAllBytes(FichierCDAStruct, Reponse.DocumentResponse[0].Document);
						XmlDocument CDA = new XmlDocument();
						CDA.XmlResolver = null;
						CDA.Load(FichierCDAStruct);
						File.Delete(FichierCDAStruct);
						XmlDocument XSLT = new XmlDocument();
						XSLT.Load(FichierCDAXsl);

						//Application de la XSLT
						XmlNodeReader xmlreaderCDA = new XmlNodeReader(CDA);

						XslCompiledTransform xsltB = new XslCompiledTransform();
						xsltB.Load(XSLT);

						StringBuilder sb = new StringBuilder();
						XmlWriterSettings settingswriterXML = new XmlWriterSettings();
						settingswriterXML.ConformanceLevel = ConformanceLevel.Auto;
						XmlWriter writer = XmlWriter.Create(sb, xsltB.OutputSettings);
						xsltB.Transform(xmlreaderCDA, null, writer, new XmlUrlResolver());

						// Affichage du résultat de la transformation dans un fichier
						File.WriteAllText(Fichiertemp + ".html", sb.ToString());
					}

					//On met le lien du CSS en url absolue pour plus de portabilité ! (le .xsl a ete modifié
					//et le CSS embarqué)
					StreamReader SR = new StreamReader(Chemin + "-temp.html");
					string Ligne = SR.ReadLine();
					StreamWriter SW = new StreamWriter(Chemin + ".html");
					while (Ligne != null)
					{
						if (Ligne.Contains("href=\"cda.css\">"))
						{
							// The relative stylesheet link is replaced by an absolute file URL to
							// the resource copy, so the HTML displays correctly wherever it is
							// saved.
							Ligne = Ligne.Replace("href=\"cda.css\">", "href=\"file:///" + Lib.CreerCheminRessource(CDA_CSS) + "\">");
							SW.WriteLine(Ligne);
							SW.Flush();
							Ligne = SR.ReadLine();
						}
						else
						{
							SW.WriteLine(Ligne);
							SW.Flush();
							Ligne = SR.ReadLine();
						}
					}

					//Les deux fichiers sont fermés, on dégage le deuxième !
					SR.Close();
					SW.Close();
					// The temporary HTML is removed only after both streams are closed; an
					// exception earlier leaves it on disk.
					File.Delete(Chemin + "-temp.html");
				}
			}

			return Sortie;
		}
	}
}
