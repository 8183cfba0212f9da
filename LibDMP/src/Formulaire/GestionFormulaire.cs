using System;
using System.IO;
using iTextSharp.text.pdf;
using LibDMP.Tools;

namespace LibDMP.DLL
{
	/// <summary>
	/// Formulaire d'accès du patient à son DMP : le modèle PDF des ressources, complété du nom
	/// du patient, de son identifiant et de son mot de passe.
	/// </summary>
	public static class Formulaire
	{
		/// <summary>
		/// Écrit le formulaire d'accès dans le dossier courant
		/// </summary>
		/// <param name="modelePdf">Nom du modèle dans le dossier de ressources</param>
		/// <param name="Patient">Le patient (prenom, nom_usuel)</param>
		/// <param name="Resultat">La réponse de la transaction (login, password)</param>
		/// <returns>Le chemin du formulaire écrit</returns>
		public static string GestionFormulaire(string modelePdf, Entite Patient, Entite Resultat)
		{
			string Modele = Lib.CreerCheminRessource(modelePdf);
			string Chemin = Path.Combine(Directory.GetCurrentDirectory(),
				Path.GetFileNameWithoutExtension(modelePdf) + "-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".pdf");

			PdfReader Lecteur = new PdfReader(Modele);
			using (FileStream Sortie = new FileStream(Chemin, FileMode.Create, FileAccess.Write))
			{
				PdfStamper Tampon = new PdfStamper(Lecteur, Sortie);
				PdfContentByte Page = Tampon.GetOverContent(1);
				BaseFont Police = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

				Page.BeginText();
				Page.SetFontAndSize(Police, 12);
				Page.ShowTextAligned(PdfContentByte.ALIGN_LEFT, Patient.GetProp<string>("prenom", "") + " " + Patient.GetProp<string>("nom_usuel", ""), 180, 700, 0);
				Page.ShowTextAligned(PdfContentByte.ALIGN_LEFT, Resultat.GetProp<string>("login"), 180, 670, 0);
				Page.ShowTextAligned(PdfContentByte.ALIGN_LEFT, Resultat.GetProp<string>("password"), 180, 640, 0);
				Page.EndText();

				Tampon.Close();
			}
			Lecteur.Close();
			return Chemin;
		}
	}
}
