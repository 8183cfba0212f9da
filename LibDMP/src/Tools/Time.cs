using System;

namespace LibDMP.Tools
{
	/// <summary>
	/// Horodatages des jetons et des métadonnées (heure UTC)
	/// </summary>
	public static class Time
	{
		/// <summary>
		/// Heure actuelle au format xs:dateTime, ex : 2024-01-31T12:00:00Z
		/// </summary>
		public static string getActualTime()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
		}

		/// <summary>
		/// Heure actuelle concaténée AAAAMMJJHHMMSS, ex : 20240131120000
		/// </summary>
		public static string getConcatenatedActualTime()
		{
			return DateTime.UtcNow.ToString("yyyyMMddHHmmss");
		}
	}
}
