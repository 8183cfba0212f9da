using System;
using System.Threading;
using LibDMP.DLL;
using LibDMP.Trace_Exception;

namespace LibDMP.Tools
{
	/// <summary>
	/// Identifiants (OID) générés sous la racine du logiciel (lps_id : oid_societe.oid_lps)
	/// </summary>
	public static class OID
	{
		private static long s_Compteur = 0;

		/// <summary>
		/// La racine des OID du logiciel
		/// </summary>
		public static string Root()
		{
			return Lib.Infos.GetProp<string>("lps_id");
		}

		/// <summary>
		/// L'OID complet : racine.extension
		/// </summary>
		public static string Complet(string Extension)
		{
			return Root() + "." + Extension;
		}

		/// <summary>
		/// Extension unique (horodatage et compteur) des identifiants des messages HL7
		/// </summary>
		public static string GenererExtHL7()
		{
			return Unique();
		}

		/// <summary>
		/// Extension de l'identifiant d'un lot de soumission
		/// </summary>
		public static string ExtensionLotSoumission()
		{
			return "1." + Unique();
		}

		/// <summary>
		/// Extension de l'identifiant d'un document
		/// </summary>
		public static string ExtensionDocument()
		{
			return "2." + Unique();
		}

		/// <summary>
		/// OID du système de codage d'un acte
		/// </summary>
		public static string Acte(string CodeType)
		{
			switch (CodeType.ToUpper())
			{
				case "CCAM": return "1.2.250.1.213.2.5";
				case "CIM10": return "2.16.840.1.113883.6.3";
				default: throw new ExceptionsDMP(CodeErreurDMP.PARAMETRE_INVALIDE, "Type de code d'acte " + CodeType + " inconnu.");
			}
		}

		private static string Unique()
		{
			return DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "." + Interlocked.Increment(ref s_Compteur);
		}
	}
}
