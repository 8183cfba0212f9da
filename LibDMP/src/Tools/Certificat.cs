/*
 * Checks a server's TLS certificate against a small set of authority certificates read from the
 * Windows certificate stores, and checks it for revocation through downloaded CRLs.
 * CertificatAutorite fills a shared static list once, looking up each authority by serial number
 * through GetCertificat. ValiderCertifServeur has the signature of a
 * RemoteCertificateValidationCallback. It reads that list, matches the request host to the
 * certificate's CN via GetEmetteur, and checks the server certificate's signature with each
 * authority's RSA key. It then scans CRLs, and failures are raised as ExceptionsDMP instead of
 * returning false.
 */
using LibDMP.Trace_Exception;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace LibDMP.Tools
{
	internal static class Certificat
	{
		#region methodes publiques

		/// <summary>
		/// Cache shared by every reader of CertificatAutorite; null or empty means it is rebuilt on
		/// the next read.
		/// </summary>
		static List<X509Certificate2> s_certifAutorite = null;

		/// <summary>
		/// Splits the subject on commas and plus signs and keeps the text after the first '=' of
		/// the last CN entry. For example, "CN=host, O=x" gives "host", and a subject with no CN
		/// gives an empty string.
		/// </summary>
		public static string GetEmetteur(X509Certificate2 certif)
		{
			string name = certif.SubjectName.Name;
			string emetteur = "";
			string[] sujets = certif.Subject.Split(new char[] { ',', '+' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string sujet in sujets)
			{
				string[] attributs = sujet.Trim().Split('=');
				if (attributs[0].Equals("CN")) emetteur = attributs[1];
			}

			return emetteur;
		}

		/// <summary>
		/// Searches the current user's store with validOnly false, so expired certificates still
		/// match. The first match is returned, and an empty result throws
		/// INIT_PKI_CERTIF_NON_AUTORISE.
		/// </summary>
		public static X509Certificate2 GetCertificat(string numSerie, StoreName magasin)
		{
			X509Store store = null;

			try
			{
				store = new X509Store(magasin);

				store.Open(OpenFlags.ReadOnly);

				// find certificate
				X509Certificate2Collection col = store.Certificates.Find(X509FindType.FindBySerialNumber, numSerie, false);

				if (col.Count == 0) throw new ExceptionsDMP(CodeErreurDMP.INIT_PKI_CERTIF_NON_AUTORISE);

				return col[0];
			}
			finally
			{
				store.Close();
			}
		}

		public static List<X509Certificate2> CertificatAutorite
		{
			get
			{
				// Because an empty list also triggers a rebuild, a machine with none of the
				// certificates repeats all three lookups on every read.
				if (s_certifAutorite == null || s_certifAutorite.Count == 0)
				{
					s_certifAutorite = new List<X509Certificate2>();

					string numSerieHex = "";
					// Strips every non-hex character, so a spaced hex string becomes one
					// contiguous uppercase serial for FindBySerialNumber.
					System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^a-fA-F0-9]");
					string numSerie = "";

					// add CPX
					try
					{
						// Each lookup has its own try, so a missing certificate is skipped and the
						// list can end with zero to three entries.
						numSerieHex = "\u200E30 30 30 31 31 30 34 32 34 33 31 37 38 30 30 30 00";
						numSerie = regex.Replace(numSerieHex, string.Empty).ToUpper();
						s_certifAutorite.Add(GetCertificat(numSerie, StoreName.CertificateAuthority));
					}
					catch { }

					// add prod
					try
					{
						numSerieHex = "11 20 ce 19 f9 34 6f 94 56 ff 27 00 23 d8 52 90 37 b5";
						numSerie = regex.Replace(numSerieHex, string.Empty).ToUpper();
						s_certifAutorite.Add(GetCertificat(numSerie, StoreName.Root));
					}
					catch { }

					// add test
					try
					{
						numSerieHex = "11 20 e4 0e 43 a4 9a d0 b9 5b 67 75 6f 3c 18 35 f7 e9";
						numSerie = regex.Replace(numSerieHex, string.Empty).ToUpper();
						s_certifAutorite.Add(GetCertificat(numSerie, StoreName.CertificateAuthority));

					}
					catch { }
				}

				return s_certifAutorite;
			}
		}

		public static bool ValiderCertifServeur(object o, System.Security.Cryptography.X509Certificates.X509Certificate cert, X509Chain chain, SslPolicyErrors errors)
		{
			TraceDMP.TraceCom("Verification des certificats emis par le serveur");

			// Verification des certificats d'AC du chaine de certif
			foreach (X509ChainElement element in chain.ChainElements)
			{
				// Every chain element must be within its validity period at this moment, otherwise
				// validation stops with an exception.
				Org.BouncyCastle.X509.X509Certificate cert_element = DotNetUtilities.FromX509Certificate(element.Certificate);
				if (!cert_element.IsValidNow) throw new ExceptionsDMP(CodeErreurDMP.INIT_PKI_CERTIF_NON_VALIDE_A_LHEURE);
			}

			//
			// Verification de CRL du cert serveur
			//
			List<X509Certificate2> lstCertAutorite = CertificatAutorite;
			List<string> lstUrlCrl = new List<string>();
			lstUrlCrl.Add("http://annuaire.gip-cps.fr/crl/AC-CLASSE-4.crl");
			lstUrlCrl.Add("http://annuaire.gip-cps.fr/crl/test/AC-CLASSE-4-TEST.crl");
			lstUrlCrl.Add("http://igc-sante.esante.gouv.fr/CRL/ACI-EL-ORG.crl");
			lstUrlCrl.Add("http://igc-sante.esante.gouv.fr/CRL/ACR-EL.crl");
			lstUrlCrl.Add("http://igc-sante.esante.gouv.fr/CRL/ACI-EL-PP.crl");

			for (int z = 0; z < lstCertAutorite.Count; z++)
			{
				RSACryptoServiceProvider rsa_ac = (RSACryptoServiceProvider)lstCertAutorite[z].PublicKey.Key;
				RsaKeyParameters rsaKeyParam = DotNetUtilities.GetRsaPublicKey(rsa_ac);
				Org.BouncyCastle.X509.X509Certificate c = DotNetUtilities.FromX509Certificate(cert);

				HttpWebRequest r = (HttpWebRequest)o;
				string url_req = r.RequestUri.Host;
				string autorite_emetteur = GetEmetteur((X509Certificate2)cert);
				// The sender is cast to HttpWebRequest, and an authority is only tried when the
				// request host equals the server certificate's CN.
				if (!url_req.Equals(autorite_emetteur)) continue;

				// Le certificat serveur doit etre signe par l'autorite
				try
				{
					// Verify throws when the authority's key did not sign the certificate, and the
					// loop then moves to the next authority.
					c.Verify(rsaKeyParam);
				}
				catch (Exception)
				{
					continue;
				}

				X509Chain certChain = new X509Chain();

				// Check the certificate 
				try
				{
					byte[] encCert = c.GetEncoded();
					X509Certificate2 cert2 = new X509Certificate2();
					cert2.Import(encCert);

					// The chain build result is only written to the console and never changes the
					// outcome.
					bool isValid = certChain.Build(cert2);
					Console.WriteLine($"Chain building status: { isValid }");
					if (!isValid)
					{
						foreach (X509ChainStatus chainStatus in certChain.ChainStatus)
							Console.WriteLine($"Chain error: { chainStatus.Status } { chainStatus.StatusInformation }");
					}
				}
				catch (Exception) { }



				for (int i = 0; i < lstUrlCrl.Count; i++)
				{
					// Download and parse errors here are not caught, so they leave the method.
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(lstUrlCrl[i]));
					Asn1Sequence seq;
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
					using (Asn1InputStream aIn = new Asn1InputStream(response.GetResponseStream()))
						seq = (Asn1Sequence)aIn.ReadObject();

					// following method expects an ASN.1 sequence
					CertificateList cer = CertificateList.GetInstance(seq);
					X509Crl crl = new X509Crl(cer);


					try
					{
						crl.Verify(rsaKeyParam);
					}
					catch (Exception)
					{
						// A CRL not signed by the current authority is skipped.
						continue;
					}

					// The first CRL signed by this authority decides the result: a revoked
					// certificate throws, otherwise the certificate is accepted.
					if (crl.IsRevoked(c)) throw new ExceptionsDMP(CodeErreurDMP.INIT_PKI_CERTIF_CRL_REVOKED);
					return true;


				}
			}

			// Reached when no authority matched the host, the signature and a CRL. It reuses the
			// code for a certificate that is not currently valid.
			throw new ExceptionsDMP(CodeErreurDMP.INIT_PKI_CERTIF_NON_VALIDE_A_LHEURE);
		}

		#endregion
	}
}
