using System;
using System.Globalization;
using System.Security.Cryptography;

namespace LibDMP.Tools
{
	/// <summary>
	/// Calcul et contrôle de l'INS-C (identifiant national de santé calculé)
	/// </summary>
	public static class INSC
	{
		/// <summary>
		/// Calcule l'INS-C : prénom en capitales sans accents sur 10 caractères, date de naissance
		/// AAMMJJ (reçue en AAAAMMJJ, comme date_naissance) et NIR sur 13 caractères, hachés en
		/// SHA-256 ; les 16 premiers chiffres hexa du hash donnent un nombre sur 20 chiffres, suivi
		/// de la clé 97 - N mod 97 sur 2 chiffres.
		/// </summary>
		public static string CalculerINSC(string prenom, string dateNaissance, string nir)
		{
			string Prenom = Utils.SupprimeAccents(prenom.Trim()).ToUpperInvariant().PadRight(10).Substring(0, 10);
			string Date = DateTime.ParseExact(dateNaissance.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyMMdd");
			string Nir = nir.Trim().PadRight(13).Substring(0, 13);

			string Hash = Utils.Hashage(Prenom + Date + Nir, SHA256.Create());
			UInt64 N = Utils.HexToUInt64(Hash.Substring(0, 16));

			return N.ToString("D20") + Cle(N).ToString("D2");
		}

		/// <summary>
		/// Vérifie la clé d'un INS-C (22 chiffres : 20 pour le nombre, 2 pour la clé)
		/// </summary>
		public static bool isCleValide(string insc)
		{
			UInt64 N;
			if (insc == null || insc.Length != 22 || !Utils.isDigit(insc) || !UInt64.TryParse(insc.Substring(0, 20), out N))
				return false;
			return Cle(N).ToString("D2") == insc.Substring(20, 2);
		}

		private static UInt64 Cle(UInt64 N)
		{
			return 97 - (N % 97);
		}
	}
}
