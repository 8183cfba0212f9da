using System;
using System.IO;
using System.Text;

namespace LibDMP.Tools
{
	/// <summary>
	/// Type MIME d'un fichier joint, reconnu d'après ses premiers octets, et son code format XDS
	/// </summary>
	public static class Mime
	{
		/// <summary>
		/// Options de détection (RETURNUPDATEDIMGMIMES : image/jpeg plutôt que image/pjpeg)
		/// </summary>
		[Flags]
		public enum FMFD
		{
			RETURNUPDATEDIMGMIMES = 0x20
		}

		/// <summary>
		/// Type MIME du fichier d'après ses premiers octets (PDF, JPEG, TIFF, RTF, sinon texte
		/// ou application/octet-stream)
		/// </summary>
		public static string GetMimeTypeBuffer(string Fichier, FMFD Options)
		{
			byte[] Buffer = new byte[256];
			int Lus;
			using (FileStream fs = new FileStream(Fichier, FileMode.Open, FileAccess.Read))
				Lus = fs.Read(Buffer, 0, Buffer.Length);

			string Debut = Encoding.ASCII.GetString(Buffer, 0, Lus);
			if (Debut.StartsWith("%PDF"))
				return "application/pdf";
			if (Lus >= 3 && Buffer[0] == 0xFF && Buffer[1] == 0xD8 && Buffer[2] == 0xFF)
				return (Options & FMFD.RETURNUPDATEDIMGMIMES) != 0 ? "image/jpeg" : "image/pjpeg";
			if (Debut.StartsWith("II*\0") || Debut.StartsWith("MM\0*"))
				return "image/tiff";
			if (Debut.StartsWith("{\\rtf"))
				return "text/rtf";

			for (int i = 0; i < Lus; i++)
			{
				if (Buffer[i] < 0x09 || (Buffer[i] > 0x0D && Buffer[i] < 0x20))
					return "application/octet-stream";
			}
			return "text/plain";
		}

		/// <summary>
		/// Code format (formatCode XDS) d'un type MIME
		/// </summary>
		public static string GetFormatCode(string TypeMime)
		{
			switch (TypeMime)
			{
				case "application/pdf": return "urn:ihe:iti:xds-sd:pdf:2008";
				case "text/plain": return "urn:ihe:iti:xds-sd:text:2008";
				case "image/jpeg": return "urn:ihe:iti-fr:xds-sd:jpeg:2010";
				case "image/tiff": return "urn:ihe:iti-fr:xds-sd:tiff:2010";
				case "text/rtf": return "urn:ihe:iti-fr:xds-sd:rtf:2010";
				default: throw new Trace_Exception.ExceptionsDMP(Trace_Exception.CodeErreurDMP.PARAMETRE_INVALIDE, "Type MIME " + TypeMime + " non pris en charge.");
			}
		}
	}
}
