/*
 * Renders care sheets with MyCerfa.remplirCerfa onto a plain white template and checks the result
 * by pixels. Sombres counts dark pixels in a rectangle to tell whether something was drawn there.
 * Zone returns raw pixel bytes, so a page can be compared exactly with another page or with text
 * the test draws itself. Actes builds the act entity, and its numbering offset lets a second page
 * be matched against a one-page sheet of the same acts. Each test instance works in its own temp
 * folder, which Dispose deletes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LibEntite.Tools;
using LibPDF.Cerfa;
using LibPDF.Trace_Exception;
using Xunit;

namespace LibPDF.Tests
{
    /// <summary>
    /// The care sheet, drawn on a blank 1654x2339 24-bit template made in a temp folder.
    /// </summary>
    public class MyCerfaTests : IDisposable
    {
        readonly string dossier = Path.Combine(Path.GetTempPath(), "libpdf-" + Guid.NewGuid().ToString("N"));
        readonly string template;

        public MyCerfaTests()
        {
            Directory.CreateDirectory(dossier);
            template = Path.Combine(dossier, "cerfa.png");
            // Every test draws on this blank template, so any dark pixel on a result comes from
            // remplirCerfa.
            ImageUnie(template, 1654, 2339, Color.White);
        }

        /// <summary>A 24-bit image of one colour at 200 dpi, saved as PNG.</summary>
        static void ImageUnie(string chemin, int largeur, int hauteur, Color couleur)
        {
            using (var bm = new Bitmap(largeur, hauteur, PixelFormat.Format24bppRgb))
            {
                bm.SetResolution(200, 200);
                using (Graphics g = Graphics.FromImage(bm)) g.Clear(couleur);
                bm.Save(chemin, ImageFormat.Png);
            }
        }

        public void Dispose()
        {
            Directory.Delete(dossier, true);
        }

        /// <summary>
        /// The text of each act derives from n = i + decalage. For example, i = 1 and decalage = 6
        /// give n = 7, so code C7, montant 49,50, dep D7 and ifd F7.
        /// </summary>
        static Entite Actes(int nbActes, int parPage, int decalage)
        {
            var e = new Entite();
            e["nb_actes"] = nbActes;
            e["nb_actes_par_page"] = parPage;
            for (int i = 1; i <= nbActes; i++)
            {
                int n = i + decalage;
                e["acte" + i + "_date"] = n.ToString("00") + "/03/2026";
                e["acte" + i + "_code"] = "C" + n;
                e["acte" + i + "_lib"] = "Acte numero " + n;
                e["acte" + i + "_montant"] = (n * 7) + ",50";
                e["acte" + i + "_dep"] = "D" + n % 10;
                e["acte" + i + "_ifd"] = "F" + n % 10;
            }
            return e;
        }

        /// <summary>Pixels of a zone, 4 bytes each, to compare two pages.</summary>
        static byte[] Zone(Bitmap bm, Rectangle r)
        {
            // Locking as 32bpp ARGB converts whatever the source format is, so the 24-bit template
            // and rendered pages yield comparable bytes, 4 per pixel in B, G, R, A order.
            BitmapData d = bm.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // At 4 bytes per pixel the stride is exactly 4 × width, so this buffer holds the
            // rectangle's pixels and nothing more.
            var octets = new byte[d.Stride * r.Height];
            System.Runtime.InteropServices.Marshal.Copy(d.Scan0, octets, 0, octets.Length);
            bm.UnlockBits(d);
            return octets;
        }

        static int Sombres(Bitmap bm, Rectangle r)
        {
            int n = 0;
            byte[] o = Zone(bm, r);
            for (int i = 0; i < o.Length; i += 4)
                if (o[i] + o[i + 1] + o[i + 2] < 384) n++;
            return n;
        }

        // The act rows of both layouts, from the first row (y 1445) to below the last (y 1913).
        static readonly Rectangle BandeActes = new Rectangle(0, 1440, 1654, 520);

        [Fact]
        public void LaFeuilleRemplieEstDessineeAuxPlacesDesChampsEtDeLaSignature()
        {
            string signature = Path.Combine(dossier, "signature.png");
            ImageUnie(signature, 120, 40, Color.Navy);
            var cerfa = new Entite();
            cerfa["fac_num"] = "F2026-0042";
            cerfa["benef_nom"] = "DUPONT Marie";
            cerfa["rempl_nom"] = "MARTIN Paul";
            cerfa["signature_ps"] = signature;
            cerfa["ids"] = "X";

            // One page holding two acts, with six acts per page.
            using (Bitmap page = MyCerfa.remplirCerfa(cerfa, Actes(2, 6, 0), template, 1))
            {
                Assert.Equal(new Size(1654, 2339), page.Size);
                Assert.True(Sombres(page, new Rectangle(1219, 60, 150, 25)) > 50);   // fac_num
                Assert.True(Sombres(page, new Rectangle(485, 203, 150, 25)) > 50);   // benef_nom
                // Setting rempl_nom puts a mark in this small box.
                Assert.True(Sombres(page, new Rectangle(465, 636, 12, 12)) > 20);    // replaced practitioner crossed out
                // The count is 40 × 10 = 400, so every pixel in the zone is dark: the navy
                // signature (R 0, G 0, B 128, sum 128) covers it fully.
                Assert.Equal(400, Sombres(page, new Rectangle(365, 2135, 40, 10))); // signature
                Assert.True(Sombres(page, new Rectangle(1439, 2150, 30, 25)) > 10);  // ids
                Assert.True(Sombres(page, new Rectangle(150, 1445, 100, 20)) > 50);  // acte1_date
                using (Bitmap courier = (Bitmap)System.Drawing.Image.FromFile(template))
                {
                    // The narrow columns are written in a monospaced (Courier) face.
                    using (Graphics g = Graphics.FromImage(courier))
                        g.DrawString("D1", new Font(FontFamily.GenericMonospace, 8), Brushes.Black, 1167, 1452);
                    var zoneDep = new Rectangle(1160, 1445, 45, 35);
                    Assert.True(Sombres(page, zoneDep) > 10);
                    // An exact match requires the dep column to be drawn in the generic monospaced
                    // face at size 8 at that point; any shift or other font changes the bytes.
                    Assert.Equal(Zone(courier, zoneDep), Zone(page, zoneDep));
                }
                Assert.True(Sombres(page, new Rectangle(150, 1530, 100, 20)) > 50);  // acte2_date
                // Rows are 85 pixels apart (1445, 1530), so this 300-pixel band from 1615 spans
                // rows 3 to 6.
                Assert.Equal(0, Sombres(page, new Rectangle(150, 1615, 1400, 300))); // rows 3 to 6 stay blank
                // The bottom 89 rows, down to the page edge at 2339, get nothing.
                Assert.Equal(0, Sombres(page, new Rectangle(0, 2250, 1654, 89)));
            }
        }

        [Fact]
        public void LaDeuxiemePageDeTreizeActesPorteLesActes7A12EtSonNumero()
        {
            // Thirteen acts at 6 per page make three pages, so page 2 must hold acts 7 to 12.
            Entite treize = Actes(13, 6, 0);
            using (Bitmap page2 = MyCerfa.remplirCerfa(new Entite(), treize, template, 2))
            using (Bitmap page1 = MyCerfa.remplirCerfa(new Entite(), treize, template, 1))
            using (Bitmap attendue = MyCerfa.remplirCerfa(new Entite(), Actes(6, 6, 6), template, 1))
            using (Bitmap libelle = (Bitmap)System.Drawing.Image.FromFile(template))
            {
                // Page 2 must match, byte for byte in the act band, a one-page sheet of 6 acts
                // numbered 7 to 12 (offset 6).
                Assert.Equal(Zone(attendue, BandeActes), Zone(page2, BandeActes));
                // It must also differ from page 1, so the match above is not just two empty bands.
                Assert.NotEqual(Zone(page1, BandeActes), Zone(page2, BandeActes));

                using (Graphics g = Graphics.FromImage(libelle))
                    g.DrawString("Page 2/3", new Font("Arial", 12), Brushes.Black, 1285, 1990);
                // The label, drawn here in Arial 12 at the same point, must come out
                // pixel-identical; 13 acts at 6 per page round up to 3 pages.
                var zoneLibelle = new Rectangle(1280, 1985, 300, 40);
                Assert.Equal(Zone(libelle, zoneLibelle), Zone(page2, zoneLibelle));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LaFeuilleDAlignementEcritChaqueNomDeChampASaPlace(bool sixActes)
        {
            // The alignment sheet must match a sheet filled with each act field's own name.
            int parPage = sixActes ? 6 : 12;
            var actes = new Entite();
            actes["nb_actes"] = parPage;
            actes["nb_actes_par_page"] = parPage;
            // This list includes ik_nb, ik_montant and dd, which Actes never sets, so it covers
            // the act fields the alignment sheet writes.
            foreach (string champ in new[] { "date", "code", "lib", "montant", "dep", "ifd", "ik_nb", "ik_montant", "dd" })
                for (int i = 1; i <= parPage; i++)
                    actes["acte" + i + "_" + champ] = "acte" + i + "_" + champ;

            // The alignment overload takes only the template and the layout, and writes each
            // field's name at that field's position.
            using (Bitmap alignement = MyCerfa.remplirCerfa(template, sixActes))
            using (Bitmap remplie = MyCerfa.remplirCerfa(new Entite(), actes, template, 1))
            {
                Assert.Equal(Zone(remplie, BandeActes), Zone(alignement, BandeActes));
                Assert.True(Sombres(alignement, new Rectangle(1219, 60, 80, 25)) > 50);   // fac_num
                Assert.True(Sombres(alignement, new Rectangle(360, 2130, 100, 25)) > 50); // signature_ps
            }
        }

        [Fact]
        public void UneSignatureAbsenteLeveSignatureIntrouvable()
        {
            var cerfa = new Entite();
            cerfa["signature_ps"] = Path.Combine(dossier, "absente.png");
            // A signature path with no file behind it raises ExceptionsPDF carrying the code
            // SIGNATURE_INTROUVABLE.
            var e = Assert.Throws<ExceptionsPDF>(() => MyCerfa.remplirCerfa(cerfa, Actes(1, 6, 0), template, 1));
            Assert.Equal(CodeErreurPDF.SIGNATURE_INTROUVABLE, e.CodeErreur);
        }
    }
}
