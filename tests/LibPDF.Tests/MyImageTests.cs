using System;
using System.Drawing;
using System.Drawing.Imaging;
using LibPDF.Image;
using Xunit;

namespace LibPDF.Tests
{
    /// <summary>
    /// Scans turned into one-bit A4 pages by each of the four methods.
    /// </summary>
    public class MyImageTests
    {
        public static readonly TheoryData<string> Methodes = new TheoryData<string> { "FloydSteinberg", "Otsu", "Sauvola", "Seuillage" };

        static Bitmap Convertir(string methode, Bitmap scan)
        {
            switch (methode)
            {
                case "FloydSteinberg": return MyImage.ConvertirEnNB_FloydSteinberg(scan);
                case "Otsu": return MyImage.ConvertirEnNB_Otsu(scan);
                case "Sauvola": return MyImage.ConvertirEnNB_Sauvola(scan);
                default: return MyImage.ConvertirEnNB_Seuillage(scan);
            }
        }

        /// <summary>Share of black pixels in a zone, one pixel in four read each way.</summary>
        static double PartNoire(Bitmap bm, Rectangle r)
        {
            int noirs = 0, total = 0;
            for (int y = r.Top; y < r.Bottom; y += 4)
                for (int x = r.Left; x < r.Right; x += 4)
                {
                    total++;
                    if (bm.GetPixel(x, y).GetBrightness() < 0.5f) noirs++;
                }
            return (double)noirs / total;
        }

        [Theory]
        [MemberData(nameof(Methodes))]
        public void UnScanDevientUnePageA4UnBitNoireOuLeScanEstSombre(string methode)
        {
            // A 300 dpi scan, larger than A4 at 200 dpi: white paper, a black stamp, a red stamp
            // and a line of black text.
            using (var scan = new Bitmap(2000, 3000, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(scan))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Black, 200, 200, 600, 400);
                    g.FillRectangle(new SolidBrush(Color.FromArgb(200, 0, 0)), 1000, 200, 600, 400);
                    g.DrawString("Feuille de soins", new Font("Arial", 40), Brushes.Black, 200, 1000);
                }
                using (Bitmap nb = Convertir(methode, scan))
                {
                    Assert.Equal(PixelFormat.Format1bppIndexed, nb.PixelFormat);
                    // Shrunk by 3000 / 2339, proportions kept.
                    Assert.Equal(new Size(1559, 2339), nb.Size);
                    Assert.Equal(200f, nb.HorizontalResolution);
                    Assert.True(PartNoire(nb, new Rectangle(180, 180, 420, 270)) > 0.9);
                    if (methode != "Sauvola") // a local threshold keeps only a uniform stamp's edges
                        Assert.True(PartNoire(nb, new Rectangle(800, 180, 420, 270)) > 0.6, "red stamp");
                    Assert.True(PartNoire(nb, new Rectangle(150, 770, 330, 70)) > 0.1, "text");
                    Assert.True(PartNoire(nb, new Rectangle(100, 1200, 1400, 1000)) < 0.01);
                }
            }
        }

        [Theory]
        [MemberData(nameof(Methodes))]
        public void UnePageBlancheDonneUnePageBlanche(string methode)
        {
            using (var scan = new Bitmap(1240, 1754, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(scan)) g.Clear(Color.White);
                using (Bitmap nb = Convertir(methode, scan))
                {
                    Assert.Equal(PixelFormat.Format1bppIndexed, nb.PixelFormat);
                    Assert.Equal(new Size(1240, 1754), nb.Size);
                    Assert.Equal(0.0, PartNoire(nb, new Rectangle(0, 0, 1240, 1754)));
                }
            }
        }

        [Fact]
        public void LeSeuillageDUnScanSombreNoircitCeQuiEstPlusSombreQueLePapier()
        {
            // A dark scan, greys 0 to 100: grey paper, a black stamp and a stamp 30 levels darker
            // than the paper, below the threshold of 20 levels under the paper.
            using (var scan = new Bitmap(1240, 1754, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(scan))
                {
                    g.Clear(Color.FromArgb(100, 100, 100));
                    g.FillRectangle(Brushes.Black, 200, 200, 400, 200);
                    g.FillRectangle(new SolidBrush(Color.FromArgb(70, 70, 70)), 700, 200, 400, 200);
                }
                using (Bitmap nb = MyImage.ConvertirEnNB_Seuillage(scan))
                {
                    Assert.Equal(1.0, PartNoire(nb, new Rectangle(200, 200, 400, 200)));
                    Assert.Equal(1.0, PartNoire(nb, new Rectangle(700, 200, 400, 200)));
                    Assert.Equal(0.0, PartNoire(nb, new Rectangle(0, 500, 1240, 1254)));
                }
            }
        }
    }
}
