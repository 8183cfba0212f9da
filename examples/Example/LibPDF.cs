/*
 * Fills page 1 of a care sheet on a blank template written to a temporary folder, then turns a
 * drawn grey page into a black-and-white one with MyImage.ConvertirEnNB_Otsu. Both results are
 * saved as PNG and their paths are printed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LibEntite.Tools;
using LibPDF.Cerfa;
using LibPDF.Image;

namespace Example
{
    static partial class Program
    {
        static partial void LibPDF()
        {
            Titre("LibPDF");
            string dossier = Path.Combine(Path.GetTempPath(), "example-libpdf");
            Directory.CreateDirectory(dossier);

            // The host gives a template: here a blank A4 page at 200 dpi.
            string template = Path.Combine(dossier, "cerfa_vierge.png");
            // 1654 x 2339 pixels at 200 dpi is A4: 210 mm / 25.4 x 200 ≈ 1654 and 297 mm / 25.4 x
            // 200 ≈ 2339.
            using (var vierge = new Bitmap(1654, 2339, PixelFormat.Format24bppRgb))
            {
                vierge.SetResolution(200, 200);
                using (Graphics g = Graphics.FromImage(vierge)) g.Clear(Color.White);
                vierge.Save(template, ImageFormat.Png);
            }

            var cerfa = new Entite();
            cerfa["fac_num"] = "F2026-0042";
            cerfa["benef_nom"] = "DUPONT Marie";
            cerfa["ps_nom"] = "Dr MARTIN Paul";
            var actes = new Entite();
            actes["nb_actes"] = 1;
            // With 1 act at 6 per page, Outils.CalculNbPages gives (1 + 6 - 1) / 6 = 1, so page 1
            // is the only page.
            actes["nb_actes_par_page"] = 6;
            actes["acte1_date"] = "14/12/2026";
            actes["acte1_code"] = "C";
            actes["acte1_montant"] = "26,50";
            string feuille = Path.Combine(dossier, "cerfa_page1.png");
            using (Bitmap page = MyCerfa.remplirCerfa(cerfa, actes, template, 1))
                page.Save(feuille, ImageFormat.Png);
            Console.WriteLine("care sheet: " + feuille);

            // A grey 300 dpi scan with a line of text, turned into a 1-bit A4 page.
            string nb = Path.Combine(dossier, "scan_nb.png");
            // 2480 x 3508 is A4 at 300 dpi by the same sum, but no resolution is set on this
            // bitmap.
            using (var scan = new Bitmap(2480, 3508, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(scan))
                {
                    g.Clear(Color.FromArgb(230, 225, 215));
                    g.DrawString("Ordonnance", new Font("Arial", 48), Brushes.DarkBlue, 300, 300);
                }
                // The returned bitmap is disposed by its own using block; its width, height and
                // pixel format are printed to show what the conversion produced.
                using (Bitmap page = MyImage.ConvertirEnNB_Otsu(scan))
                {
                    page.Save(nb, ImageFormat.Png);
                    Console.WriteLine("binarised scan: " + nb + " (" + page.Width + "x" + page.Height + ", " + page.PixelFormat + ")");
                }
            }
        }
    }
}
