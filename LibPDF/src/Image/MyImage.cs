using System;
using System.Text;
using System.Drawing;

namespace LibPDF.Image
{
    /// <summary>
    /// Static helpers that turn a bitmap into a one-bit image at most A4 size. Each public entry
    /// point resizes first, then binarises with its own method.
    /// </summary>
    public class MyImage
    {
        public static System.Drawing.Bitmap ConvertirEnNB_FloydSteinberg(System.Drawing.Bitmap bitmapEntree)
        {
            // RedimensionnerBitmap always allocates a new bitmap, so it is disposed once the
            // one-bit copy exists. The caller keeps ownership of bitmapEntree and of the returned
            // image.
            Bitmap bm = RedimensionnerBitmap(bitmapEntree);

            Bitmap destination = MyImage.ConvertirEnBitsFloydSteinberg(bm);

            bm.Dispose();

            return destination;
        }
        
        public static System.Drawing.Bitmap ConvertirEnNB_Otsu(System.Drawing.Bitmap bitmapEntree)
        {
            Bitmap bm = RedimensionnerBitmap(bitmapEntree);

            Bitmap destination = MyImage.ConvertirEnBitsOtsu(bm);

            bm.Dispose();

            return destination;
        }

        public static System.Drawing.Bitmap ConvertirEnNB_Sauvola(System.Drawing.Bitmap bitmapEntree)
        {
            Bitmap bm = RedimensionnerBitmap(bitmapEntree);

            Bitmap destination = MyImage.ConvertirEnBitsSauvola(bm);

            bm.Dispose();

            return destination;
        }

        public static System.Drawing.Bitmap ConvertirEnNB_Seuillage(System.Drawing.Bitmap bitmapEntree)
        {
            /* Redimensionnement de l'image */
            Bitmap bm = RedimensionnerBitmap(bitmapEntree);

            /* Conversion en noir et blanc */
            Bitmap destination = MyImage.ConvertirEnBitsSeuillage(bm);

            bm.Dispose();

            /* Retourne l'image convertie*/
            return destination;
        }


        #region Méthodes

        /// <summary>
        /// Permet de convertir une image en une image de la taille du papier A4. 
        /// Conserve les proportions de l'image.
        /// </summary>
        /// <param name="bmpEntree">Image à traiter</param>
        /// <returns></returns>
        public static System.Drawing.Bitmap RedimensionnerBitmap(System.Drawing.Bitmap bmpEntree)
        {
            int lnW = bmpEntree.Width;
            int lnH = bmpEntree.Height;

            // 1654 x 2339 matches A4 (210 x 297 mm) at 200 dpi. The image is only ever shrunk to
            // fit inside this box and is never enlarged.
            int wantWidth = 1654;
            int wantHeight = 2339;

            //Look if we have to resized it
            if (lnW > wantWidth || lnH > wantHeight)
            {
                float widthRatio = (float)lnW / (float)wantWidth;
                float heightRatio = (float)lnH / (float)wantHeight;

                // The larger ratio is the side that overflows most, so dividing both sides by it
                // keeps the proportions and fits both. For example, 3000 x 2000 gives ratios 1.81
                // and 0.86, so the result is 3000/1.81 x 2000/1.81 = 1654 x 1102.
                if (widthRatio > heightRatio)
                {
                    lnW = (int)(lnW / widthRatio);
                    lnH = (int)(lnH / widthRatio);
                }
                else
                {
                    lnW = (int)(lnW / heightRatio);
                    lnH = (int)(lnH / heightRatio);
                }
                
            } //else it means that the source is already acceptable

            // Now we redimension the image
            System.Drawing.Bitmap bmpSortie = new Bitmap(lnW, lnH); 
            // A4 at 200 dpi: the one-bit copies take this resolution.
            bmpSortie.SetResolution(200, 200);
            // Nearest-neighbour sampling keeps the result crisp for the later one-bit conversion,
            // and it does not invent intermediate greys between text and paper.
            using (Graphics g = Graphics.FromImage(bmpSortie)) {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.DrawImage(bmpEntree, 0, 0, lnW, lnH);
            }

            return bmpSortie;
        }

        /// <summary>
        /// Permet de convertir une image couleur ou en nuances de gris en une image noir et blanc,
        /// en utilisant le dithering de Floyd Steinberg
        /// </summary>
        /// <param name="original">Image couleur ou en nuances de gris</param>
        /// <returns>Image noir et blanc</returns>
        static Bitmap ConvertirEnBitsFloydSteinberg(Bitmap original)
        {
            // Extraction des données de l'image
            int stride;
            byte[] pixelBuffer = extractBytes(original, out stride);

            // Génération d'un Bitmap au format 1bppIndexed, donc noir sur blanc désindexé
            Bitmap dest = new Bitmap(original.Width, original.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            dest.SetResolution(original.HorizontalResolution, original.VerticalResolution);
            System.Drawing.Imaging.BitmapData destData = dest.LockBits(new Rectangle(0, 0, dest.Width, dest.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            int scan = destData.Stride * destData.Height;
            byte[] destBuffer = new byte[scan];

            // Paramètres locaux pour économie de calcul
            int pointer = 0;
            int resultPointer;
            int height = dest.Height;
            int width = dest.Width;
            byte greyLevel;

            // On essaye de rattraper la perte en contraste et luminosité avant seuillage
            byte min = 255;
            byte max = 0;
            // For a 32bpp buffer the stride is width * 4 with no padding, so the pixels can be
            // walked as one flat run of height * width entries.
            for (int i = 0; i < height * width; i++)
            {
                greyLevel = (byte)(0.299 * pixelBuffer[pointer + 2] +
                                   0.587 * pixelBuffer[pointer + 1] +
                                    0.114 * pixelBuffer[pointer]);

                if (greyLevel < min) min = greyLevel;
                if (greyLevel > max) max = greyLevel;

                pointer += 4; // l'image est en ARGB, donc 4 octets par pixel
            }

            // Recommencer à 0 pour reparcourir l'image en redimensionnant en 0-255
            pointer = 0;
            for (int i = 0; i < height * width; i++)
            {
                greyLevel = (byte)(0.299 * pixelBuffer[pointer + 2] +
                                   0.587 * pixelBuffer[pointer + 1] +
                                    0.114 * pixelBuffer[pointer]);

                // Stretches the observed range [min, max] onto 0..255. For example, with min 40
                // and max 200, a grey of 120 becomes (80 * 255) / 160 = 127.
                pixelBuffer[pointer] = max == min ? greyLevel : (byte)((greyLevel - min) * 255 / (max - min));
                // Zeroing the high byte makes bytes 0 and 1 read back, through BitConverter, as
                // the stretched grey between 0 and 255.
                pixelBuffer[pointer + 1] = 0; // mise à 0 de l'octet de poids fort pour les calculs suivants

                pointer += 4; // l'image est en ARGB, donc 4 octets par pixel
            }



            // * * * FLOYD STENBERG DITHERING * * *
            /*
             * Principe : Lorsqu'on ramène un pixel à SON niveau de gris le plus proche,
             * il y a une erreur. Le but est de reporter cette erreur sur les pixels
             * avoisinants :
             *      X   7   -> le 7 signifie que l'erreur est 7/16e sur le pixel droit
             *  3   5   1   -> 1/16e en bas à droite ; 3/16e en bas à gauche ; 5/16e en bas
             */

            // A différencier du pointer principal qui lit l'image originelle
            resultPointer = 0;


            // Déclaration des variables temporaires
            int enQuelBit = 0;
            const int limiteBit = 1; // 1 pour noir sur blanc
            byte assembleur = 0;

            const int valeurSeuil = 128;

            short readPixel = 0;

            short destPixel = 0;
            short ajout = 0;
            short newPix = 0;
            byte[] byteConvert = new byte[2];

            // On reparcourt l'image
            for (int i = 0; i < height; i++)
            {
                pointer = i * stride;
                // Each output row starts at its own stride offset. The 1bpp stride is rounded up
                // to a multiple of 4 bytes, so rows are not packed back to back.
                resultPointer = i * destData.Stride;
                assembleur = 0;
                enQuelBit = 128;

                for (int j = 0; j < width; j++)
                {
                    // Lecture sur 2 octets pour éviter les dépassements
                    byteConvert[0] = pixelBuffer[pointer];
                    byteConvert[1] = pixelBuffer[pointer + 1];
                    // This value already contains the error carried here from earlier pixels, so
                    // it may lie outside 0..255.
                    readPixel = System.BitConverter.ToInt16(byteConvert, 0);

                    // Seuillage noir et blanc
                    if (readPixel > valeurSeuil)
                    {
                        assembleur += (byte)enQuelBit;
                        // The quantisation error is the read value minus the level it was rounded
                        // to, 255 for white and 0 for black. A pixel that read 200 therefore
                        // spreads -55 to its neighbours.
                        newPix = (short)(readPixel - 255);
                    }
                    else
                    {
                        newPix = readPixel;
                    }

                    // Reportation des erreurs
                    if (j != width - 1)
                    {
                        byteConvert[0] = pixelBuffer[pointer + 4];
                        byteConvert[1] = pixelBuffer[pointer + 5];
                        destPixel = System.BitConverter.ToInt16(byteConvert, 0);
                        // The weights are 7, 3, 5 and 1 sixteenths. Integer division truncates
                        // toward zero, so small errors vanish. For example, -55 * 1 / 16 = -3.
                        ajout = (short)(newPix * 7 / 16);
                        destPixel += ajout;
                        // On prend la partie potentiellement occupée par l'ancien byte
                        byteConvert = System.BitConverter.GetBytes(destPixel);
                        pixelBuffer[pointer + 4] = byteConvert[0];
                        pixelBuffer[pointer + 5] = byteConvert[1];
                    }

                    // Si c'est pas la dernière ligne
                    if (i != height - 1)
                    {
                        // The first column has no lower-left neighbour.
                        if (j != 0)
                        {
                            byteConvert[0] = pixelBuffer[pointer + stride - 4];
                            byteConvert[1] = pixelBuffer[pointer + stride - 3];
                            destPixel = System.BitConverter.ToInt16(byteConvert, 0);
                            ajout = (short)(newPix * 3 / 16);
                            destPixel += ajout;
                            // On prend la partie potentiellement occupée par l'ancien byte
                            byteConvert = System.BitConverter.GetBytes(destPixel);
                            pixelBuffer[pointer + stride - 4] = byteConvert[0];
                            pixelBuffer[pointer + stride - 3] = byteConvert[1];
                        }

                        byteConvert[0] = pixelBuffer[pointer + stride];
                        byteConvert[1] = pixelBuffer[pointer + stride + 1];
                        destPixel = System.BitConverter.ToInt16(byteConvert, 0);
                        ajout = (short)(newPix * 5 / 16);
                        destPixel += ajout;
                        // On prend la partie potentiellement occupée par l'ancien byte
                        byteConvert = System.BitConverter.GetBytes(destPixel);
                        pixelBuffer[pointer + stride] = byteConvert[0];
                        pixelBuffer[pointer + stride + 1] = byteConvert[1];

                        if (j != width - 1)
                        {
                            byteConvert[0] = pixelBuffer[pointer + stride + 4];
                            byteConvert[1] = pixelBuffer[pointer + stride + 5];
                            destPixel = System.BitConverter.ToInt16(byteConvert, 0);
                            ajout = (short)(newPix / 16);
                            destPixel += ajout;
                            // On prend la partie potentiellement occupée par l'ancien byte
                            byteConvert = System.BitConverter.GetBytes(destPixel);
                            pixelBuffer[pointer + stride + 4] = byteConvert[0];
                            pixelBuffer[pointer + stride + 5] = byteConvert[1];
                        }
                    }

                    // Il s'agit de n+1 % 8 avec la particularité d'avoir une limite différente de 8 (7), donc...
                    if (enQuelBit == limiteBit)
                    {
                        destBuffer[resultPointer] = assembleur;

                        // Préparation de la prochaine valeur à enregistrer
                        resultPointer++;
                        assembleur = 0;
                        enQuelBit = 128;
                    }
                    else
                    {
                        enQuelBit = enQuelBit >> 1;
                    }

                    // L'image est en ARGB, donc 4 octets par pixel
                    pointer += 4;
                } // Fin du for parcourant les pixels à l'horizontal

                // Si on n'a pas rempli le dernier byte
                if (enQuelBit != 128)
                {
                    destBuffer[resultPointer] = assembleur;
                }
            } // Fin du for parcourant les pixels à la vertical

            // Affectation dans l'image de destination
            System.Runtime.InteropServices.Marshal.Copy(destBuffer, 0, destData.Scan0, scan);
            dest.UnlockBits(destData);


            return dest;
        }

        /// <summary>
        /// Global threshold chosen by Otsu's method, which picks the grey level that maximises the
        /// between-class variance of the histogram.
        /// </summary>
        static Bitmap ConvertirEnBitsOtsu(Bitmap original)
        {
            // Extraction des données de l'image
            int stride;
            byte[] pixelBuffer = extractBytes(original, out stride);

            // Génération d'un Bitmap au format 1bppIndexed, donc noir sur blanc désindexé
            Bitmap dest = new Bitmap(original.Width, original.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            dest.SetResolution(original.HorizontalResolution, original.VerticalResolution);
            System.Drawing.Imaging.BitmapData destData = dest.LockBits(new Rectangle(0, 0, dest.Width, dest.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            int scan = destData.Stride * destData.Height;
            byte[] destBuffer = new byte[scan];

            // Paramètres locaux pour économie de calcul
            int pointer = 0;
            int resultPointer;
            int height = dest.Height;
            int width = dest.Width;
            byte greyLevel;


            // Calcul du niveau de gris et enregistrement pendant le parcours, 
            // puis établissement de l'histogramme
            int[] histogram = new int[256];
            for (int i = 0; i < height * width; i++)
            {
                greyLevel = (byte)(0.299 * pixelBuffer[pointer + 2] +
                                   0.587 * pixelBuffer[pointer + 1] +
                                    0.114 * pixelBuffer[pointer]);
                histogram[greyLevel]++;
                // Byte 0 keeps the computed grey for the final pass. Bytes 1 to 3 are not needed
                // after this point.
                pixelBuffer[pointer] = greyLevel;
                pointer += 4; // l'image est en ARGB, donc 4 octets par pixel
            }
            


            /* * * CALCUL DU SEUIL OTSU * * */
            int total = height * width;
            float sum = 0;
            int t;
            for (t = 0; t < 256; t++)
                sum += t * histogram[t];

            float sumB = 0;
            int q1 = 0;
            int q2 = 0;
            float varMax = 0;
            int threshold = 0;

            // q1 and sumB accumulate the count and the weighted sum of the levels 0..t. The rest
            // of the histogram forms the other class.
            for (t = 0; t < 256; t++)
            {
                q1 += histogram[t];
                // Levels below the first populated grey cannot split the image, so they are
                // skipped.
                if (q1 == 0)
                {
                    continue;
                }
                q2 = total - q1;

                // Once every pixel is in the lower class, no further split is possible. For a
                // single-grey image, threshold stays 0.
                if (q2 == 0)
                {
                    break;
                }

                sumB += t * histogram[t];
                float m1 = sumB / q1;
                float m2 = (sum - sumB) / q2;

                // Calcul de la variance entre 2
                float varBetween = (float)q1 * (float)q2 * (m1 - m2) * (m1 - m2);

                // Check if it is maximum current variance
                if (varBetween > varMax)
                {
                    varMax = varBetween;
                    threshold = t;
                }
            }


            // Parcours final pour établir le seuil
            pointer = 0;
            resultPointer = 0;
            int sortieNiveauGris = 0;
            
            // Déclaration des variables temporaires
            byte destPixel = 0;
            int enQuelBit = 128;
            int limiteBit = 1; // 1 pour noir sur blanc

            for (int i = 0; i < height; i++)
            {
                pointer = i * stride;
                resultPointer = i * destData.Stride;
                destPixel = 0;
                enQuelBit = 128;

                for (int j = 0; j < width; j++)
                {
                    sortieNiveauGris = pixelBuffer[pointer];

                    // Greys equal to the threshold go to black, and only greys strictly above it
                    // become white bits.
                    if (sortieNiveauGris > threshold)
                    {
                        destPixel += (byte)enQuelBit;
                    }

                    // Il s'agit de n+1 % 8 avec la particularité d'avoir une limite différente de 8 (7), donc...
                    if (enQuelBit == limiteBit)
                    {
                        destBuffer[resultPointer] = destPixel;

                        // Préparation de la prochaine valeur à enregistrer
                        resultPointer++;
                        destPixel = 0;
                        enQuelBit = 128;
                    }
                    else
                    {
                        enQuelBit = enQuelBit >> 1;
                    }

                    // L'image est en ARGB, donc 4 octets par pixel
                    pointer += 4; 
                }
                
                // Si on n'a pas rempli le dernier byte
                if (enQuelBit != 128)
                {
                    destBuffer[resultPointer] = destPixel;
                }
            }

            // Affectation dans l'image de destination
            System.Runtime.InteropServices.Marshal.Copy(destBuffer, 0, destData.Scan0, scan);
            dest.UnlockBits(destData);

            return dest;
        }

        /// <summary>
        /// Local adaptive threshold. Each pixel is compared with a threshold built from the mean
        /// and spread of its kSauv x kSauv neighbourhood.
        /// </summary>
        static Bitmap ConvertirEnBitsSauvola(Bitmap original)
        {
            // With kSauv = 3, the offset kSauv / 2 = 1, so every window covers the pixel itself
            // plus one neighbour on each side.
            const int kSauv = 3; // width of rectangle - should be smallest stroke width
            const double rSauv = 0.2;
            // threshDiff sets the deviation scale in the threshold formula. rSauv sets how
            // strongly the deviation moves the threshold away from the local mean.
            const int threshDiff = 20;
            int stride;
            byte[] pixelBuffer = extractBytes(original, out stride);

            // Génération d'un Bitmap au format 1bppIndexed, donc noir sur blanc désindexé
            Bitmap dest = new Bitmap(original.Width, original.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            dest.SetResolution(original.HorizontalResolution, original.VerticalResolution);
            System.Drawing.Imaging.BitmapData destData = dest.LockBits(new Rectangle(0, 0, dest.Width, dest.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            int scan = destData.Stride * destData.Height;
            byte[] destBuffer = new byte[scan];
            
            // Paramètres locaux pour économie de calcul
            int pointer = 0;
            int height = dest.Height;
            int width = dest.Width;

            // Niveau de gris par pixel puis écriture en tableau
            byte greyLevel;
            // Indexed as [x, y], the reverse of the row-major loop order.
            byte[,] imagegrey = new byte[width, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    greyLevel = (byte)(0.299 * pixelBuffer[pointer + 2] +
                                        0.587 * pixelBuffer[pointer + 1] +
                                        0.114 * pixelBuffer[pointer]);
                    imagegrey[j, i] = greyLevel;
                    pointer += 4; // l'image est en ARGB, donc 4 octets par pixel
                }
            }

            // Calcul des Means
            double[,] M = new double[width, height];
            // M is the horizontal 3-pixel mean. Pixels outside the image are left out, so totalPix
            // is 2 at the edges and is never 0.
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    double sum = 0.0;
                    int totalPix = 0;
                    for (int l = (j - kSauv / 2); l < (j + kSauv / 2 + 1); l++)
                    {
                        if (l >= 0 && l < width) {
                            sum += imagegrey[l, i];
                            totalPix++;
                        }
                    }
                    M[j, i] = sum / totalPix;
                }
            }

            // Calcul des Alpha
            double[,] Alpha = new double[width, height];
            // Averaging M vertically gives Alpha, the 3 x 3 box mean. At edges and corners it is
            // computed over the clipped window only.
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    double sum = 0.0;
                    int totalPix = 0;
                    for (int k = (i - kSauv / 2); k < (i + kSauv / 2 + 1); k++) {
                        if (k >= 0 && k < height) {
                            sum += M[j, k];
                            totalPix++;
                        }
                    }

                    Alpha[j, i] = sum / totalPix;
                }
            }

            // Calcul des Standard Deviations
            double[,] STD = new double[width, height];
            // Sums the squared difference between the centre pixel and each neighbour's Alpha,
            // over the clipped 3 x 3 window. This is the spread that T uses.
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    double sum = 0.0;
                    int totalPix = 0;
                    int k;
                    int l;
                    for (k = (i - kSauv / 2); k < (i + kSauv / 2 + 1); k++) {
                        for (l = (j - kSauv / 2); l < (j + kSauv / 2 + 1); l++) {
                            if (l >= 0 && l < width && k>= 0 && k < height) {
                                sum += Math.Pow(imagegrey[j, i] - Alpha[l, k], 2);
                                totalPix++;
                            }
                        }
                    }
                    STD[j, i] = Math.Sqrt(sum / totalPix);
                }
            }


            // Calcul des T 
            double[,] T = new double[width, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // T = Alpha * (1 + r * (STD / threshDiff - 1)). With Alpha 200, STD 20 gives T
                    // = 200 and STD 0 gives T = 160, so flat areas need a brighter pixel to turn
                    // white.
                    T[j, i] = Alpha[j, i] * (1 + rSauv * (STD[j, i] / threshDiff - 1));
                }
            }

            
            
            
            int resultPointer = 0;
            int pixelEntree = 0;
            byte destPixel = 0;				
            int limiteBit = 1; // 1 pour noir sur blanc
            int enQuelBit = 128;

            // Calcul des nouvelles valeurs 
            for (int i = 0; i < height; i++)
            {
                resultPointer = i * destData.Stride;
                destPixel = 0;	
                enQuelBit = 128;
                for (int j = 0; j < width; j++)
                {
                    pixelEntree = imagegrey[j, i];

                    // Seuillage noir et blanc
                    if (pixelEntree > T[j, i])
                    {
                        destPixel += (byte)enQuelBit;
                    }

                    // Il s'agit de n+1 % 8 avec la particularité d'avoir une limite différente de 8 (7), donc...
                    if (enQuelBit == limiteBit)
                    {
                        destBuffer[resultPointer] = destPixel;

                        // Préparation de la prochaine valeur à enregistrer
                        resultPointer++;
                        destPixel = 0;
                        enQuelBit = 128;
                    }
                    else
                    {
                        enQuelBit = enQuelBit >> 1;
                    }
                }
                // Si on n'a pas rempli le dernier byte
                if (enQuelBit != 128)
                {
                    destBuffer[resultPointer] = destPixel;
                }
            }
            System.Runtime.InteropServices.Marshal.Copy(destBuffer, 0, destData.Scan0, scan);
            dest.UnlockBits(destData);

            return dest;
        }

        /// <summary>
        /// Threshold set 20 grey levels below the most frequent grey, usually the paper background.
        /// </summary>
        static Bitmap ConvertirEnBitsSeuillage(Bitmap original)
        {


            /* *************** */
            /* *            * */
            /* *            * */
            /* * NE PAS USER * */
            /* *            * */
            /* *            * */
            /* *************** */




            // Extraction des données de l'image
            int stride;
            byte[] pixelBuffer = extractBytes(original, out stride);

            // Génération d'un Bitmap au format 1bppIndexed, donc noir sur blanc désindexé
            Bitmap dest = new Bitmap(original.Width, original.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            dest.SetResolution(original.HorizontalResolution, original.VerticalResolution);
            System.Drawing.Imaging.BitmapData destData = dest.LockBits(new Rectangle(0, 0, dest.Width, dest.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            int scan = destData.Stride * destData.Height;
            byte[] destBuffer = new byte[scan];



            /* * * CALCUL DU SEUIL * * */

            // Paramètres d'exécution
            int pointer = 0;
            int height = dest.Height;
            int width = dest.Width;
            byte greyLevel; // noir = 0

            // On essaye de rattraper la perte en contraste en redimensionnant sur 0-255
            byte min = 255; // le blanc le moins blanc par défaut
            byte max = 0; // le noir le moins noir par défaut
            for (int i = 0; i < height * width; i++)
            {
                greyLevel = (byte)(0.299 * pixelBuffer[pointer + 2] +
                                   0.587 * pixelBuffer[pointer + 1] +
                                    0.114 * pixelBuffer[pointer]);

                if (greyLevel < min) min = greyLevel;
                if (greyLevel > max) max = greyLevel;

                pointer += 4; // l'image est en ARGB, donc 4 octets par pixel
            }


            // Recommencer à 0 pour reparcourir l'image en redimensionnant et en passant d'ARGB à Niveau gris
            pointer = 0;
            // Enregistrer l'histogramme au passage
            int[] Histo = new int[256];
            for (int i = 0; i < height * width; i++)
            {
                greyLevel = (byte)(0.299 * pixelBuffer[pointer + 2] +
                                   0.587 * pixelBuffer[pointer + 1] +
                                    0.114 * pixelBuffer[pointer]);
                // Byte 0 receives the stretched grey, which Histo counts, so the threshold taken
                // from Histo is on the same scale as the values it is compared with.
                pixelBuffer[pointer] = max == min ? greyLevel : (byte)((greyLevel - min) * 255 / (max - min));
                Histo[pixelBuffer[pointer]]++;

                pointer += 4; // l'image est en ARGB, donc 4 octets par pixel
            }


            int iMaxValue = 0;
            int iThresholdchoose = 0;

            // Recherche du niveau de gris le plus fréquent
            for (int i = 0; i < 256; i++)
            {
                if (Histo[i] > iMaxValue)
                {
                    iMaxValue = Histo[i];
                    iThresholdchoose = i;
                }
            }

            // Parcours final pour établir le seuil
            pointer = 0;
            int resultPointer = 0;
            int niveauGris = 0;
            
            // Déclaration des variables temporaires
            byte destPixel = 0;
            int enQuelBit = 128;
            int limiteBit = 1; // 1 pour noir sur blanc
            // With a mode below 20 this threshold is negative, and every pixel then becomes white.
            int threshold = iThresholdchoose - 20;

            for (int i = 0; i < height; i++)
            {
                pointer = i * stride;
                resultPointer = i * destData.Stride;
                destPixel = 0;
                enQuelBit = 128;

                for (int j = 0; j < width; j++)
                {
                    niveauGris = pixelBuffer[pointer];

                    if (niveauGris > threshold)
                    {
                        destPixel += (byte)enQuelBit;
                    }

                    // Il s'agit de n+1 % 8 avec la particularité d'avoir une limite différente de 8 (7), donc...
                    if (enQuelBit == limiteBit)
                    {
                        destBuffer[resultPointer] = destPixel;

                        // Préparation de la prochaine valeur à enregistrer
                        resultPointer++;
                        destPixel = 0;
                        enQuelBit = 128;
                    }
                    else
                    {
                        enQuelBit = enQuelBit >> 1;
                    }

                    // L'image est en ARGB, donc 4 octets par pixel
                    pointer += 4; 
                }
                
                // Si on n'a pas rempli le dernier byte
                if (enQuelBit != 128)
                {
                    destBuffer[resultPointer] = destPixel;
                }
            }

            // Affectation dans l'image de destination
            System.Runtime.InteropServices.Marshal.Copy(destBuffer, 0, destData.Scan0, scan);
            dest.UnlockBits(destData);

            return dest;
        }

        /// <summary>
        /// Extract the bytes from a Bitmap
        /// </summary>
        /// <param name="original">Image de départ</param>
        /// <param name="stride">Sortie de stride du nouveau Bitmap</param>
        /// <returns>Le tableau de byte en ARGB</returns>
        static byte[] extractBytes(Bitmap original, out int stride)
        {
            Bitmap temp = null;
            try
            {
                // Any other format is first drawn onto a 32bpp copy, so the callers never have to
                // handle other layouts.
                if (original.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    temp = new Bitmap(original.Width, original.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    temp.SetResolution(original.HorizontalResolution, original.VerticalResolution);
                    using (Graphics g = Graphics.FromImage(temp))
                    {
                        // DrawImageUnscaled draws at the image's own resolution, which is why the
                        // copy is given the source resolution on the line above.
                        g.DrawImageUnscaled(original, 0, 0);
                    }
                }
                else
                    temp = original;

                System.Drawing.Imaging.BitmapData data = temp.LockBits(new Rectangle(0, 0, temp.Width, temp.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                int bytes = data.Stride * data.Height;
                byte[] buffer = new byte[bytes];

                // The bytes are copied out so the bitmap can be unlocked immediately. Callers may
                // then overwrite the buffer freely.
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, buffer, 0, bytes);

                temp.UnlockBits(data);

                stride = data.Stride;
                return buffer;
            }
            finally
            {
                // Only the temporary copy is disposed. The caller's bitmap is never disposed here.
                if (temp != original)
                    temp.Dispose();
            }
        }
        #endregion

    }
}
