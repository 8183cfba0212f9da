/*
 * Fills a scanned care-sheet template image with text from two property bags and returns one page
 * as a bitmap. The filling overload of remplirCerfa loads the template and opens a Graphics on it.
 * It passes that surface first to traiterEntiteCerfa for the header fields named in
 * ListeProprietes, then to traiterEntiteActes for the page's acts, subtotal and page label. The
 * page number picks the act slice, so a multi-page sheet takes one call per page. Fonts and brush
 * are static and shared by all calls. The overload taking a bool writes field names at the same
 * coordinates, so both must change together.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.IO;

using LibPDF.Trace_Exception;

using LibEntite.Tools;
using LibPDF.Tools;

using LibEntite;

namespace LibPDF.Cerfa
{
    /// <summary>
    /// Every member is static, and apart from the shared fonts and brush nothing is kept between
    /// calls, so calls for different pages do not depend on one another. Every position below is a
    /// fixed pixel coordinate on one template scan, so a template of another pixel size puts every
    /// field in the wrong place.
    /// </summary>
    public class MyCerfa
    {
        /// <summary>
        /// Fonts built from a family name and a size are measured in points, so the pixel height of
        /// the text follows the vertical resolution of the template bitmap, while all positions are
        /// plain pixels. A higher-resolution scan therefore makes text taller relative to the fixed
        /// positions. arial12 carries most single-line header fields, the page subtotal and the
        /// page label.
        /// </summary>
        private static Font arial12 = new Font("Arial", 12);
        /// <summary>
        /// arial11 is used only in the six-per-page act rows. The twelve-per-page rows, about half
        /// as far apart, drop to arial10.
        /// </summary>
        private static Font arial11 = new Font("Arial", 11);
        /// <summary>
        /// arial10 serves two places: the am_ and ps_ lines of the practitioner block, which are
        /// only 30 pixels apart, and the proportional columns of the twelve-per-page act rows.
        /// </summary>
        private static Font arial10 = new Font("Arial", 10);

        /// <summary>
        /// arial8 is kept for montant_total, montant_detail and mut_nom. The first two are stacked
        /// only 20 pixels apart.
        /// </summary>
        private static Font arial8 = new Font("Arial", 8);
        /// <summary>
        /// This is the only fixed-width font, used for the narrow _dep and _ifd act columns in both
        /// layouts, at 8 points whatever the row font. If no family by this name is installed, GDI+
        /// substitutes a default family, and the width of the drawn text changes with it.
        /// </summary>
        private static Font courrier8 = new Font("Courier", 8);
        /// <summary>
        /// Brushes.Black is a shared system brush, so it is held in a static field and never
        /// disposed here. Every string on the page is drawn in this one colour.
        /// </summary>
        private static Brush noir = Brushes.Black;

        /// <summary>
        /// Fills one page of the care sheet and returns it; the caller owns the returned bitmap and
        /// must dispose it. IndiceBoucle is the 1-based page number. It selects which acts go on
        /// this page and appears in the "Page n/N" label.
        /// </summary>
        public static Bitmap remplirCerfa(Entite infosCerfa, Entite infosActes, String cheminTemplateCerfa, int IndiceBoucle)
        {
            // The loaded bitmap keeps the template file open for as long as the bitmap lives, so
            // the template cannot be moved or rewritten while a returned page still exists.
            Bitmap bm = (Bitmap)Bitmap.FromFile(cheminTemplateCerfa);

            // Utilisation d'une instance de Graphics pour écrire dans template
            Graphics graphics = Graphics.FromImage(bm);
            // Any exception from either helper reaches the catch below, including
            // SIGNATURE_INTROUVABLE from the signature case. Header fields are drawn before the
            // acts. Because a failed page is discarded, this order only decides how much drawing
            // happens before a failure.
            try
            {
                // relevé de toutes les propriétés de infosCerfa
                traiterEntiteCerfa(infosCerfa,  graphics);

                // relevé de toutes les propriétés de infosActes
                traiterEntiteActes(infosActes, graphics,  IndiceBoucle);
            }
            catch
            {
                // No page is returned, so the bitmap and its template file are released here.
                bm.Dispose();
                // The bare throw keeps the original exception object and its stack trace, so the
                // caller receives exactly what the helper threw. The finally block still runs
                // before the exception leaves the method.
                throw;
            }
            finally
            {
                // Disposing the Graphics only releases the drawing surface. The bitmap and
                // everything drawn on it stay valid for the caller.
                graphics.Dispose();
            }
            // This is reached only when both helpers return normally, so a returned bitmap always
            // has its header fields, acts, subtotal and page label drawn.
            return bm;

        }

        /// <summary>
        /// Draws only the fields whose names appear in ListeProprietes, in the order they are
        /// listed. A field that has a value but is missing from the list is never printed. Every
        /// position here must stay in step with the test-mode overload further down.
        /// </summary>
        private static void traiterEntiteCerfa(Entite infosCerfa, Graphics graphics)
        {
            // liste des proprietes
            string[] props = infosCerfa.ListeProprietes.Split(';');
            // An empty ListeProprietes still gives one empty name, which falls to the default
            // branch and is only logged.
            foreach (string p in props)
            {
                // Matching is exact and case-sensitive, and Split does not trim. A name such as
                // "fac_num " with a trailing space therefore goes to the default branch. A name
                // listed twice is simply drawn twice at the same point, and for rempl_nom the
                // crossing lines are drawn twice too.
                switch (p)
                {
                    case "fac_num":
                        // Each position is the top-left corner of the text in template pixels.
                        // DrawString at a point neither wraps nor clips, so a long value runs on
                        // to the right of its box. fac_num and fac_date sit at the top right, 51
                        // pixels apart vertically.
                        graphics.DrawString(infosCerfa.GetProp<string>("fac_num",""), arial12, noir, 1219, 60);
                        break;
                    case "fac_date":
                        graphics.DrawString(infosCerfa.GetProp<string>("fac_date",""), arial12, noir, 1255, 111);
                        break;
                    case "benef_nom":
                        // The three beneficiary lines share x 485 and step down 60 then 57 pixels,
                        // at y 203, 263 and 320.
                        graphics.DrawString(infosCerfa.GetProp<string>("benef_nom",""), arial12, noir, 485, 203);
                        break;
                    case "benef_immat":
                        graphics.DrawString(infosCerfa.GetProp<string>("benef_immat",""), arial12, noir, 485, 263);
                        break;
                    case "benef_nele":
                        graphics.DrawString(infosCerfa.GetProp<string>("benef_nele",""), arial12, noir, 485, 320);
                        break;
                    case "caisse_num":
                        // caisse_num shares y 263 with benef_immat but sits in the right-hand
                        // column at x 1219, the same x as fac_num.
                        graphics.DrawString(infosCerfa.GetProp<string>("caisse_num",""), arial12, noir, 1219, 263);
                        break;
                    case "assure_nom":
                        // assure_nom and assure_immat keep x 485, below the beneficiary lines.
                        // assure_adr starts at x 150, so the address gets most of the page width.
                        graphics.DrawString(infosCerfa.GetProp<string>("assure_nom",""), arial12, noir, 485, 383);
                        break;
                    case "assure_immat":
                        graphics.DrawString(infosCerfa.GetProp<string>("assure_immat",""), arial12, noir, 485, 442);
                        break;
                    case "assure_adr":
                        graphics.DrawString(infosCerfa.GetProp<string>("assure_adr",""), arial12, noir, 150, 506);
                        break;
                    case "am_nom":
                        // The am_ lines on the left at x 150 and the ps_ lines on the right at x
                        // 900 share y 580, 610 and 640 in arial10. ps_ville adds a fourth line at
                        // 670.
                        graphics.DrawString(infosCerfa.GetProp<string>("am_nom",""), arial10, noir, 150, 580);
                        break;
                    case "am_spec":
                        graphics.DrawString(infosCerfa.GetProp<string>("am_spec",""), arial10, noir, 150, 610);
                        break;
                    case "am_conv":
                        graphics.DrawString(infosCerfa.GetProp<string>("am_conv",""), arial10, noir, 150, 640);
                        break;
                    // The cross is drawn at the moment rempl_nom is reached in the list. am_ and
                    // ps_ values listed before it therefore end up under the lines, while those
                    // listed after it are drawn on top. rempl_nom and rempl_num both sit at x 300,
                    // at y 734 and 786.
                    case "rempl_nom":
                        graphics.DrawString(infosCerfa.GetProp<string>("rempl_nom",""),arial12, noir, 300, 734);
                        // This reads rempl_nom without a default, and IsNullOrEmpty covers both a
                        // missing value and an empty one. The lines are drawn only when a
                        // replacement practitioner is named.
                        if (!string.IsNullOrEmpty(infosCerfa.GetProp<string>("rempl_nom")))
                        {
                            // Tracer une croix sur ps_nom

                            using (Pen black = new Pen(Color.FromArgb(255, 0, 0, 0), 4))
                            {
                                // Each line runs from a lower-left point to an upper-right point
                                // across its half of the practitioner block. The left line spans x
                                // 150 to 792 and the right line spans x 845 to 1520, with both
                                // rising to y 582.
                                graphics.DrawLine(black, 150, 702, 792, 582);
                                // The right line starts lower than the left one, y 767 against
                                // 702, so it reaches below y 734, where ps_num is drawn.
                                graphics.DrawLine(black, 845, 767, 1520, 582);
                            }
                        }
                        break;
                    case "rempl_num":
                        graphics.DrawString(infosCerfa.GetProp<string>("rempl_num",""), arial12, noir, 300, 786);
                        break;
                    case "ps_nom":
                        graphics.DrawString(infosCerfa.GetProp<string>("ps_nom",""), arial10, noir, 900, 580);
                        break;
                    case "ps_adr1":
                        graphics.DrawString(infosCerfa.GetProp<string>("ps_adr1",""), arial10, noir, 900, 610);
                        break;
                    case "ps_adr2":
                        graphics.DrawString(infosCerfa.GetProp<string>("ps_adr2",""), arial10, noir, 900, 640);
                        break;
                    case "ps_ville":
                        graphics.DrawString(infosCerfa.GetProp<string>("ps_ville",""), arial10, noir, 900, 670);
                        break;
                    case "ps_num":
                        // ps_num uses arial12 at y 734, the same row as rempl_nom on the left,
                        // rather than the arial10 used by the address lines above it.
                        graphics.DrawString(infosCerfa.GetProp<string>("ps_num",""), arial12, noir, 900, 734);
                        break;
                    case "med_nom":
                        // med_nom stands alone at y 906. med_rpps and med_num share the next row
                        // at y 952, at x 300 and 1050.
                        graphics.DrawString(infosCerfa.GetProp<string>("med_nom",""), arial12, noir, 300, 906);
                        break;
                    case "med_rpps":
                        graphics.DrawString(infosCerfa.GetProp<string>("med_rpps",""), arial12, noir, 300, 952);
                        break;
                    case "med_num":
                        graphics.DrawString(infosCerfa.GetProp<string>("med_num",""), arial12, noir, 1050, 952);
                        break;
                    case "pres_date":
                        // pres_date and ap_date share y 1027, at x 485 and 1050. The same x 1050
                        // is used by med_num above.
                        graphics.DrawString(infosCerfa.GetProp<string>("pres_date",""), arial12, noir, 485, 1027);
                        break;
                    case "ap_date":
                        graphics.DrawString(infosCerfa.GetProp<string>("ap_date",""), arial12, noir, 1050, 1027);
                        break;
                    case "sg":
                        // sg is drawn to the right of ml on the same row, y 1070. The order of the
                        // cases has no effect, because only the order in ListeProprietes decides
                        // the drawing order. Each of these values is printed as text, so the
                        // string the entity holds appears in the box unchanged.
                        graphics.DrawString(infosCerfa.GetProp<string>("sg",""), arial12, noir, 1100, 1070);
                        break;
                    case "ml":
                        graphics.DrawString(infosCerfa.GetProp<string>("ml",""), arial12, noir, 150, 1070);
                        break;
                    case "ml_ald":
                        graphics.DrawString(infosCerfa.GetProp<string>("ml_ald",""), arial12, noir, 550, 1118);
                        break;
                    case "ml_prev":
                        // ml_ald, ml_prev and ml_autre share y 1118, at x 550, 871 and 1035.
                        graphics.DrawString(infosCerfa.GetProp<string>("ml_prev",""), arial12, noir, 871, 1118);
                        break;
                    case "ml_autre":
                        graphics.DrawString(infosCerfa.GetProp<string>("ml_autre",""), arial12, noir, 1035, 1118);
                        break;
                    case "ml_acc_non":
                        // ml_acc_non and ml_acc_oui are separate properties, at x 515 and 656 on y
                        // 1168. Nothing here makes them exclusive, so both are drawn when both are
                        // listed and set.
                        graphics.DrawString(infosCerfa.GetProp<string>("ml_acc_non",""), arial12, noir, 515, 1168);
                        break;
                    case "ml_acc_oui":
                        graphics.DrawString(infosCerfa.GetProp<string>("ml_acc_oui",""), arial12, noir, 656, 1168);
                        break;
                    case "ml_acc_date":
                        graphics.DrawString(infosCerfa.GetProp<string>("ml_acc_date",""), arial12, noir, 852, 1168);
                        break;
                    case "mt":
                        // mt and at form two rows at y 1217 and 1267, both starting at x 150, with
                        // their dates at x 1225. at_num sits between them, at x 550.
                        graphics.DrawString(infosCerfa.GetProp<string>("mt",""), arial12, noir, 150, 1217);
                        break;
                    case "mt_date":
                        graphics.DrawString(infosCerfa.GetProp<string>("mt_date",""), arial12, noir, 1225, 1217);
                        break;
                    case "at":
                        graphics.DrawString(infosCerfa.GetProp<string>("at",""), arial12, noir, 150, 1267);
                        break;
                    case "at_num":
                        graphics.DrawString(infosCerfa.GetProp<string>("at_num",""), arial12, noir, 550, 1267);
                        break;
                    case "at_date":
                        graphics.DrawString(infosCerfa.GetProp<string>("at_date",""), arial12, noir, 1225, 1267);
                        break;
                    case "montant_total":
                        // montant_total and montant_detail are stacked at x 150. montant_total
                        // shares y 1990 with the subtotal and page label that traiterEntiteActes
                        // draws after this method returns.
                        graphics.DrawString(infosCerfa.GetProp<string>("montant_total",""), arial8, noir, 150, 1990);
                        break;
                    case "montant_detail":
                        graphics.DrawString(infosCerfa.GetProp<string>("montant_detail",""), arial8, noir, 150, 2010);
                        break;
                    case "amo":
                        // amo and amc share y 2050, at x 670 and 1439. ids later reuses x 1439.
                        graphics.DrawString(infosCerfa.GetProp<string>("amo",""), arial12, noir, 670, 2050);
                        break;
                    case "amc":
                        graphics.DrawString(infosCerfa.GetProp<string>("amc",""), arial12, noir, 1439, 2050);
                        break;
                    case "mut_nom":
                        // mut_nom sits at y 2090, in the small font, between the paid amounts and
                        // the signature.
                        graphics.DrawString(infosCerfa.GetProp<string>("mut_nom",""), arial8, noir, 793, 2090);
                        break;
                    case "signature_ps":
                        // A listed but absent signature is treated as an error rather than
                        // skipped. The exception leaves the page unfinished, and no bitmap is
                        // returned from remplirCerfa.
                        if (File.Exists(infosCerfa.GetProp<string>("signature_ps")))
                        {
                            // The Bitmap constructor throws if the file exists but cannot be read
                            // as an image. That exception also passes through remplirCerfa's
                            // catch, so the template page is disposed and nothing is returned.
                            Bitmap img = new Bitmap(infosCerfa.GetProp<string>("signature_ps"));
                            // DrawImage with only a position draws at the image's physical size,
                            // so the resolution set here controls how large the signature appears.
                            // For example, a 400-pixel-wide scan is drawn 2 inches wide at 200
                            // dpi.
                            img.SetResolution(200, 200);
                            // The image's top-left corner is at (360, 2130), the point where the
                            // test layout writes the signature_ps label.
                            graphics.DrawImage(img, 360, 2130);
                            // The signature bitmap is disposed right after drawing so its file is
                            // not held open.
                            img.Dispose();
                        }
                        else
                        {
                            // File.Exists returns false for a null or empty path as well as for a
                            // path that names no file. So a signature_ps value that is empty, null
                            // or points nowhere ends here.
                            throw new ExceptionsPDF(CodeErreurPDF.SIGNATURE_INTROUVABLE);
                        }
                        break;
                    // ids sits at (1439, 2150), to the right of the signature and 20 pixels below
                    // its top edge.
                    case "ids":
                        graphics.DrawString(infosCerfa.GetProp<string>("ids",""), arial12, noir, 1439, 2150);
                        break;
                    default:
                        // Unknown names are ignored apart from a console line, so a misspelt
                        // property name fails silently on the form.
                        System.Console.WriteLine("Default : " + p);
                        // The loop continues after logging, so names listed after an unknown one
                        // are still drawn.
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the acts belonging to page indiceBoucle, then the page subtotal and the page
        /// number. nb_actes_par_page must be 6 or 12. Any other value prints no acts, but the
        /// subtotal and page label are still drawn.
        /// </summary>
        private static void traiterEntiteActes(Entite infosActes, Graphics graphics, int indiceBoucle)
        {
            // This is the total number of acts across all pages, read with no default value. With
            // 0 acts, indiceActeMax clamps to 0 and the loop below does not run, but the subtotal
            // and page label are still drawn.
            int nbTotalActes = infosActes.GetProp<int>("nb_actes");
            // This value drives both the range arithmetic below and the choice of layout. With 0,
            // the range runs from act 1 to act 0, so no row is drawn.
            int nbActesParPage = infosActes.GetProp<int>("nb_actes_par_page");

            // The page count comes from Outils.CalculNbPages. It is used only for the "Page n/N"
            // label, not to limit which acts are drawn.
            int NbPages = Outils.CalculNbPages(infosActes);

            int resteActes = nbTotalActes - (indiceBoucle - 1) * nbActesParPage;
            // This is the first act number on this page. With 6 per page, page 3 starts at act 13.
            int indiceActeMin = ((indiceBoucle - 1) * nbActesParPage) + 1;
            // The last act number is clamped to the total. With 14 acts at 6 per page, page 3
            // covers acts 13 to 14, so rows 3 to 6 stay blank.
            int indiceActeMax = (indiceActeMin + (nbActesParPage - 1)) > nbTotalActes ? nbTotalActes : (indiceActeMin + (nbActesParPage - 1));

            // When indiceActeMin is above nbTotalActes, for example when asked for a page past the
            // last act, the loop does not run at all.
            for (int indice = indiceActeMin; indice <= indiceActeMax; indice++)
            {
                // The layout is chosen inside the loop for each act, but nbActesParPage stays
                // fixed for the whole page, so every act on a page goes through the same branch.
                switch (nbActesParPage)
                {
                    case 6:
                        // This turns the global act number into a row number from 1 to 6 on this
                        // page. For example, act 8 on page 2 gives 8 - 6 * 1 = 2. On page 1 the
                        // act number is already the row number.
                        int rangeCurrentActe = indice > nbActesParPage ? indice - (nbActesParPage * (indiceBoucle - 1)) : indice;
                        // The loop only visits this page's acts, so the result is always 1 to 6
                        // and each act matches exactly one case. On page 1 the subtraction would
                        // remove 0, so both sides of the ternary give the same row.
                        switch (rangeCurrentActe)
                        {
                            case 1:
                                // The value keys are "acte" followed by the global act number, not
                                // the row number. On page 2 the first row therefore reads
                                // acte7_date and so on.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial11, noir, 150, 1445);
                                // Each row draws nine values. After _date, _code and _lib at x
                                // 150, 390 and 630, the amount starts at x 950, which leaves the
                                // label 320 pixels before it.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial11, noir, 390, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial11, noir, 630, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial11, noir, 950, 1445);
                                // The two narrow columns use a smaller font and sit 7 pixels lower
                                // than the row's other fields. This keeps the 8-point text on the
                                // same line as the 11-point text.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1452);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1452);
                                // _ik_nb at x 1285 and _ik_montant at x 1359 leave 74 pixels for
                                // the count.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial11, noir, 1285, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial11, noir, 1359, 1445);
                                // _dd at x 1480 is the rightmost column, 41 pixels right of the x
                                // 1439 used by amc and ids.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial11, noir, 1480, 1445);
                                break;
                            case 2:
                                // In the six-row layout the rows are 85 pixels apart, from y 1445
                                // to 1870.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial11, noir, 150, 1530);
                                // Rows 2 to 6 repeat row 1's x positions and fonts exactly. Only y
                                // changes, by the same amount for every column in the row.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial11, noir, 390, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial11, noir, 630, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial11, noir, 950, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1537);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1537);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial11, noir, 1285, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial11, noir, 1359, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial11, noir, 1480, 1530);
                                break;
                            case 3:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial11, noir, 150, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial11, noir, 390, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial11, noir, 630, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial11, noir, 950, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1622);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1622);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial11, noir, 1285, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial11, noir, 1359, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial11, noir, 1480, 1615);
                                break;
                            case 4:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial11, noir, 150, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial11, noir, 390, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial11, noir, 630, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial11, noir, 950, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1707);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1707);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial11, noir, 1285, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial11, noir, 1359, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial11, noir, 1480, 1700);
                                break;
                            case 5:
                                // Row y follows 1445 + 85 × (row − 1). Row 5 gives 1445 + 340 =
                                // 1785, with its Courier columns at 1792.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial11, noir, 150, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial11, noir, 390, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial11, noir, 630, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial11, noir, 950, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1792);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1792);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial11, noir, 1285, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial11, noir, 1359, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial11, noir, 1480, 1785);
                                break;
                            case 6:
                                // Row 6 at 1870 is the last six-row line. With 6 per page, act 7
                                // becomes row 1 of page 2, back at y 1445.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial11, noir, 150, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial11, noir, 390, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial11, noir, 630, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial11, noir, 950, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1877);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1877);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial11, noir, 1285, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial11, noir, 1359, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial11, noir, 1480, 1870);
                                break;
                        }
                        // This ends the six-row branch. The inner switch has no default, but its
                        // value is always 1 to 6 here.
                        break;

                    // Twelve per page keeps the same band of the form as six, from y 1445 down to
                    // 1913, with about half the room for each row.
                    case 12:
                        // The same mapping as the six-act layout applies, with 12 rows. For
                        // example, act 15 on page 2 gives 15 - 12 * 1 = 3.
                        int rangeCurrentActeDouze = indice > nbActesParPage ? indice - (nbActesParPage * (indiceBoucle - 1)) : indice;
                        // On page 3 with 12 per page, acts 25 to 36 give rows 1 to 12. For
                        // example, act 30 maps to 30 − 24 = 6.
                        switch (rangeCurrentActeDouze)
                        {
                            case 1:
                                // The twelve-row layout uses a 10-point font and shifts the code
                                // and label columns 10 and 20 pixels right. Its rows alternate
                                // between 43 and 42 pixels apart, from y 1445 to 1913, which fits
                                // 12 rows into the same band as 6.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1445);
                                // _date stays at x 150, and the columns from _montant rightwards
                                // keep the same x as in the six-row layout, so only the code and
                                // label columns move.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1445);
                                // Here the small-font columns sit only 3 pixels lower, because the
                                // surrounding text is 10 point instead of 11.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1448);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1448);
                                // _ik_nb, _ik_montant and _dd keep x 1285, 1359 and 1480 here too,
                                // in arial10 instead of arial11.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1445);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1445);
                                break;
                            case 2:
                                // Odd rows in this layout land exactly on the six-row positions:
                                // rows 1, 3, 5, 7, 9 and 11 sit at 1445, 1530, 1615, 1700, 1785
                                // and 1870. Even rows such as this one fall between them, each 43
                                // pixels below the row before.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1488);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1488);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1488);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1488);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1491);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1491);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1488);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1488);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1488);
                                break;
                            case 3:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1533);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1533);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1530);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1530);
                                break;
                            case 4:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1573);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1573);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1573);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1573);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1576);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1576);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1573);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1573);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1573);
                                break;
                            case 5:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1618);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1618);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1615);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1615);
                                break;
                            case 6:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1658);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1658);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1658);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1658);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1661);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1661);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1658);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1658);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1658);
                                break;
                            case 7:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1703);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1703);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1700);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1700);
                                break;
                            case 8:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1743);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1743);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1743);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1743);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1746);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1746);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1743);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1743);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1743);
                                break;
                            case 9:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1788);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1788);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1785);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1785);
                                break;
                            case 10:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1828);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1828);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1828);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1828);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1831);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1831);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1828);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1828);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1828);
                                break;
                            case 11:
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1873);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1873);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1870);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1870);
                                break;
                            case 12:
                                // Row 12 at 1913 is the lowest act line, 43 pixels below row 11
                                // and 77 pixels above the totals line at y 1990.
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_date",""), arial10, noir, 150, 1913);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_code",""), arial10, noir, 400, 1913);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_lib",""), arial10, noir, 650, 1913);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_montant",""), arial10, noir, 950, 1913);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dep",""), courrier8, noir, 1167, 1916);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ifd",""), courrier8, noir, 1214, 1916);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_nb",""), arial10, noir, 1285, 1913);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_ik_montant",""), arial10, noir, 1359, 1913);
                                graphics.DrawString(infosActes.GetProp<string>("acte" + indice + "_dd",""), arial10, noir, 1480, 1913);
                                break;
                        }
                        break;
                }
            }

            // Both values go on the same line as montant_total, y 1990, but further right, so the
            // three do not overlap. The subtotal key is built from the page number, for example
            // montant_partiel_page2 for page 2.
            graphics.DrawString(infosActes.GetProp<string>("montant_partiel_page" + indiceBoucle,""), arial12, noir, 850, 1990);
            // NbPages is whatever CalculNbPages returns. If it disagrees with the acts actually
            // split across pages, the label can show a page number higher than the total.
            graphics.DrawString("Page " + indiceBoucle +"/"+ NbPages, arial12, noir, 1285, 1990);
        }

        /// <summary>
        /// Pour les tests unitaires
        /// </summary>
        /// <param name="cheminTemplateCerfa"></param>
        /// <param name="sixActes"></param>
        /// <returns></returns>
        public static Bitmap remplirCerfa(String cheminTemplateCerfa, bool sixActes)
        {
            // Test layout: it writes each field's own name at the position the filling code uses,
            // to check the template's alignment. The caller owns and disposes the returned bitmap.
            Bitmap bm = (Bitmap)Bitmap.FromFile(cheminTemplateCerfa);

            // Utilisation d'une instance de Graphics pour écrire dans template
            Graphics graphics = Graphics.FromImage(bm);
            ///Partie 1 a 3
            /// Partie Facture

            graphics.DrawString("fac_num", arial12, noir, 1219, 60);
            // Each label here matches one case in traiterEntiteCerfa in font and point. Comparing
            // the image with the template shows where real values will start, but not how wide
            // they may run.
            graphics.DrawString("fac_date", arial12, noir, 1255, 111);


            /// Partie Identification de l'assuré
            graphics.DrawString("benef_nom", arial12, noir, 485, 203);
            // The text drawn is the property name itself, so this layout needs no Entite and draws
            // every field, regardless of any ListeProprietes.
            graphics.DrawString("benef_immat", arial12, noir, 485, 263);
            graphics.DrawString("benef_nele", arial12, noir, 485, 320);

            ///Partie 3
            ///Régime et Caisse gestionnaire
            graphics.DrawString("caisse_num", arial12, noir, 1219, 263);
            graphics.DrawString("assure_nom", arial12, noir, 485, 383);
            graphics.DrawString("assure_immat", arial12, noir, 485, 442);
            graphics.DrawString("assure_adr", arial12, noir, 150, 506);

            ///Partie 4 a 9
            /// Praticien Ayant Droit Exclusif Remplaçant
            graphics.DrawString("am_nom", arial10, noir, 150, 580);
            graphics.DrawString("am_spec", arial10, noir, 150, 610);
            graphics.DrawString("am_conv", arial10, noir, 150, 640);
            // The rempl_nom label is drawn as plain text. The crossing lines that real output adds
            // when a replacement is named are not drawn here, so the am_ and ps_ labels stay
            // readable.
            graphics.DrawString("rempl_nom", arial12, noir, 300, 734);
            graphics.DrawString("rempl_num", arial12, noir, 300, 786);
            graphics.DrawString("ps_nom", arial10, noir, 900, 580);
            graphics.DrawString("ps_adr1", arial10, noir, 900, 610);
            graphics.DrawString("ps_adr2", arial10, noir, 900, 640);
            graphics.DrawString("ps_ville", arial10, noir, 900, 670);
            graphics.DrawString("ps_num", arial12, noir, 900, 734);
            // As in the filling code, med_num shares its row with med_rpps and shares its x 1050
            // with ap_date below.
            graphics.DrawString("med_nom", arial12, noir, 300, 906);
            graphics.DrawString("med_rpps", arial12, noir, 300, 952);
            graphics.DrawString("med_num", arial12, noir, 1050, 952);


            /// Prestations
            /// Partie 10 et 11
            /// Date de la prestation et date de paiement de l'indu si concerné
            graphics.DrawString("pres_date", arial12, noir, 485, 1027);
            graphics.DrawString("ap_date", arial12, noir, 1050, 1027);


            ///Partie AC
            /// Soins et menus frais ou honoraires sauf prothèses dentaires / cépec soins dentaires prothétiques
            /// Ici tout est à 1 : Plusieurs cases à cocher sont disponibles
            graphics.DrawString("sg", arial12, noir, 1100, 1070);
            graphics.DrawString("ml", arial12, noir, 150, 1070);
            graphics.DrawString("ml_ald", arial12, noir, 550, 1118);
            graphics.DrawString("ml_prev", arial12, noir, 871, 1118);
            graphics.DrawString("ml_autre", arial12, noir, 1035, 1118);
            /// Soins liés à un accident
            graphics.DrawString("ml_acc_non", arial12, noir, 515, 1168);
            // Both accident labels are drawn together here. The filling code draws both as well
            // when both properties are listed and set.
            graphics.DrawString("ml_acc_oui", arial12, noir, 656, 1168);
            graphics.DrawString("ml_acc_date", arial12, noir, 852, 1168);

            /// Partie AD
            /// Médicament
            /// Partie AE
            /// Appareils
            graphics.DrawString("mt", arial12, noir, 150, 1217);
            graphics.DrawString("mt_date", arial12, noir, 1225, 1217);

            graphics.DrawString("at", arial12, noir, 150, 1267);
            graphics.DrawString("at_num", arial12, noir, 550, 1267);
            graphics.DrawString("at_date", arial12, noir, 1225, 1267);

            /// Partie AG
            /// Detail des actes pratiqués aux numéros de référence
            /// 6 actes par pages
            if (sixActes)
            {
                // These labels use act numbers 1 to 6, which match the real keys only on page 1.
                // On later pages the same rows carry higher act numbers in their keys.
                graphics.DrawString("acte1_date", arial11, noir, 150, 1445);
                graphics.DrawString("acte1_code", arial11, noir, 390, 1445);
                graphics.DrawString("acte1_lib", arial11, noir, 630, 1445);
                graphics.DrawString("acte1_montant", arial11, noir, 950, 1445);
                // The _dep and _ifd labels start only 47 pixels apart, so these long labels can
                // overlap each other. Here the image shows starting points, not usable widths.
                graphics.DrawString("acte1_dep", courrier8, noir, 1167, 1452);
                graphics.DrawString("acte1_ifd", courrier8, noir, 1214, 1452);
                graphics.DrawString("acte1_ik_nb", arial11, noir, 1285, 1445);
                graphics.DrawString("acte1_ik_montant", arial11, noir, 1359, 1445);
                graphics.DrawString("acte1_dd", arial11, noir, 1480, 1445);

                graphics.DrawString("acte2_date", arial11, noir, 150, 1530);
                graphics.DrawString("acte2_code", arial11, noir, 390, 1530);
                graphics.DrawString("acte2_lib", arial11, noir, 630, 1530);
                graphics.DrawString("acte2_montant", arial11, noir, 950, 1530);
                graphics.DrawString("acte2_dep", courrier8, noir, 1167, 1537);
                graphics.DrawString("acte2_ifd", courrier8, noir, 1214, 1537);
                graphics.DrawString("acte2_ik_nb", arial11, noir, 1285, 1530);
                graphics.DrawString("acte2_ik_montant", arial11, noir, 1359, 1530);
                graphics.DrawString("acte2_dd", arial11, noir, 1480, 1530);

                graphics.DrawString("acte3_date", arial11, noir, 150, 1615);
                graphics.DrawString("acte3_code", arial11, noir, 390, 1615);
                graphics.DrawString("acte3_lib", arial11, noir, 630, 1615);
                graphics.DrawString("acte3_montant", arial11, noir, 950, 1615);
                graphics.DrawString("acte3_dep", courrier8, noir, 1167, 1622);
                graphics.DrawString("acte3_ifd", courrier8, noir, 1214, 1622);
                graphics.DrawString("acte3_ik_nb", arial11, noir, 1285, 1615);
                graphics.DrawString("acte3_ik_montant", arial11, noir, 1359, 1615);
                graphics.DrawString("acte3_dd", arial11, noir, 1480, 1615);

                graphics.DrawString("acte4_date", arial11, noir, 150, 1700);
                graphics.DrawString("acte4_code", arial11, noir, 390, 1700);
                graphics.DrawString("acte4_lib", arial11, noir, 630, 1700);
                graphics.DrawString("acte4_montant", arial11, noir, 950, 1700);
                graphics.DrawString("acte4_dep", courrier8, noir, 1167, 1707);
                graphics.DrawString("acte4_ifd", courrier8, noir, 1214, 1707);
                graphics.DrawString("acte4_ik_nb", arial11, noir, 1285, 1700);
                graphics.DrawString("acte4_ik_montant", arial11, noir, 1359, 1700);
                graphics.DrawString("acte4_dd", arial11, noir, 1480, 1700);

                graphics.DrawString("acte5_date", arial11, noir, 150, 1785);
                graphics.DrawString("acte5_code", arial11, noir, 390, 1785);
                graphics.DrawString("acte5_lib", arial11, noir, 630, 1785);
                graphics.DrawString("acte5_montant", arial11, noir, 950, 1785);
                graphics.DrawString("acte5_dep", courrier8, noir, 1167, 1792);
                graphics.DrawString("acte5_ifd", courrier8, noir, 1214, 1792);
                graphics.DrawString("acte5_ik_nb", arial11, noir, 1285, 1785);
                graphics.DrawString("acte5_ik_montant", arial11, noir, 1359, 1785);
                graphics.DrawString("acte5_dd", arial11, noir, 1480, 1785);

                graphics.DrawString("acte6_date", arial11, noir, 150, 1870);
                graphics.DrawString("acte6_code", arial11, noir, 390, 1870);
                graphics.DrawString("acte6_lib", arial11, noir, 630, 1870);
                graphics.DrawString("acte6_montant", arial11, noir, 950, 1870);
                graphics.DrawString("acte6_dep", courrier8, noir, 1167, 1877);
                graphics.DrawString("acte6_ifd", courrier8, noir, 1214, 1877);
                graphics.DrawString("acte6_ik_nb", arial11, noir, 1285, 1870);
                graphics.DrawString("acte6_ik_montant", arial11, noir, 1359, 1870);
                graphics.DrawString("acte6_dd", arial11, noir, 1480, 1870);
            }

            /// Les douze actes maximum en considérant 12 par pages
            else
            {
                // The labels acte1 to acte12 match the real keys only on page 1 of a
                // twelve-per-page sheet. Their positions mirror the twelve-row case of
                // traiterEntiteActes one for one.
                graphics.DrawString("acte1_date", arial10, noir, 150, 1445);
                graphics.DrawString("acte1_code", arial10, noir, 400, 1445);
                graphics.DrawString("acte1_lib", arial10, noir, 650, 1445);
                graphics.DrawString("acte1_montant", arial10, noir, 950, 1445);
                graphics.DrawString("acte1_dep", courrier8, noir, 1167, 1448);
                graphics.DrawString("acte1_ifd", courrier8, noir, 1214, 1448);
                graphics.DrawString("acte1_ik_nb", arial10, noir, 1285, 1445);
                graphics.DrawString("acte1_ik_montant", arial10, noir, 1359, 1445);
                graphics.DrawString("acte1_dd", arial10, noir, 1480, 1445);

                graphics.DrawString("acte2_date", arial10, noir, 150, 1488);
                graphics.DrawString("acte2_code", arial10, noir, 400, 1488);
                graphics.DrawString("acte2_lib", arial10, noir, 650, 1488);
                graphics.DrawString("acte2_montant", arial10, noir, 950, 1488);
                graphics.DrawString("acte2_dep", courrier8, noir, 1167, 1491);
                graphics.DrawString("acte2_ifd", courrier8, noir, 1214, 1491);
                graphics.DrawString("acte2_ik_nb", arial10, noir, 1285, 1488);
                graphics.DrawString("acte2_ik_montant", arial10, noir, 1359, 1488);
                graphics.DrawString("acte2_dd", arial10, noir, 1480, 1488);

                graphics.DrawString("acte3_date", arial10, noir, 150, 1530);
                graphics.DrawString("acte3_code", arial10, noir, 400, 1530);
                graphics.DrawString("acte3_lib", arial10, noir, 650, 1530);
                graphics.DrawString("acte3_montant", arial10, noir, 950, 1530);
                graphics.DrawString("acte3_dep", courrier8, noir, 1167, 1533);
                graphics.DrawString("acte3_ifd", courrier8, noir, 1214, 1533);
                graphics.DrawString("acte3_ik_nb", arial10, noir, 1285, 1530);
                graphics.DrawString("acte3_ik_montant", arial10, noir, 1359, 1530);
                graphics.DrawString("acte3_dd", arial10, noir, 1480, 1530);

                graphics.DrawString("acte4_date", arial10, noir, 150, 1573);
                graphics.DrawString("acte4_code", arial10, noir, 400, 1573);
                graphics.DrawString("acte4_lib", arial10, noir, 650, 1573);
                graphics.DrawString("acte4_montant", arial10, noir, 950, 1573);
                graphics.DrawString("acte4_dep", courrier8, noir, 1167, 1576);
                graphics.DrawString("acte4_ifd", courrier8, noir, 1214, 1576);
                graphics.DrawString("acte4_ik_nb", arial10, noir, 1285, 1573);
                graphics.DrawString("acte4_ik_montant", arial10, noir, 1359, 1573);
                graphics.DrawString("acte4_dd", arial10, noir, 1480, 1573);

                graphics.DrawString("acte5_date", arial10, noir, 150, 1615);
                graphics.DrawString("acte5_code", arial10, noir, 400, 1615);
                graphics.DrawString("acte5_lib", arial10, noir, 650, 1615);
                graphics.DrawString("acte5_montant", arial10, noir, 950, 1615);
                graphics.DrawString("acte5_dep", courrier8, noir, 1167, 1618);
                graphics.DrawString("acte5_ifd", courrier8, noir, 1214, 1618);
                graphics.DrawString("acte5_ik_nb", arial10, noir, 1285, 1615);
                graphics.DrawString("acte5_ik_montant", arial10, noir, 1359, 1615);
                graphics.DrawString("acte5_dd", arial10, noir, 1480, 1615);

                graphics.DrawString("acte6_date", arial10, noir, 150, 1658);
                graphics.DrawString("acte6_code", arial10, noir, 400, 1658);
                graphics.DrawString("acte6_lib", arial10, noir, 650, 1658);
                graphics.DrawString("acte6_montant", arial10, noir, 950, 1658);
                graphics.DrawString("acte6_dep", courrier8, noir, 1167, 1661);
                graphics.DrawString("acte6_ifd", courrier8, noir, 1214, 1661);
                graphics.DrawString("acte6_ik_nb", arial10, noir, 1285, 1658);
                graphics.DrawString("acte6_ik_montant", arial10, noir, 1359, 1658);
                graphics.DrawString("acte6_dd", arial10, noir, 1480, 1658);

                // acte7 at y 1700 falls on the same line as acte4 in the six-row branch, following
                // the odd-row pattern of the twelve-row layout.
                graphics.DrawString("acte7_date", arial10, noir, 150, 1700);
                graphics.DrawString("acte7_code", arial10, noir, 400, 1700);
                graphics.DrawString("acte7_lib", arial10, noir, 650, 1700);
                graphics.DrawString("acte7_montant", arial10, noir, 950, 1700);
                graphics.DrawString("acte7_dep", courrier8, noir, 1167, 1703);
                graphics.DrawString("acte7_ifd", courrier8, noir, 1214, 1703);
                graphics.DrawString("acte7_ik_nb", arial10, noir, 1285, 1700);
                graphics.DrawString("acte7_ik_montant", arial10, noir, 1359, 1700);
                graphics.DrawString("acte7_dd", arial10, noir, 1480, 1700);

                graphics.DrawString("acte8_date", arial10, noir, 150, 1743);
                graphics.DrawString("acte8_code", arial10, noir, 400, 1743);
                graphics.DrawString("acte8_lib", arial10, noir, 650, 1743);
                graphics.DrawString("acte8_montant", arial10, noir, 950, 1743);
                graphics.DrawString("acte8_dep", courrier8, noir, 1167, 1746);
                graphics.DrawString("acte8_ifd", courrier8, noir, 1214, 1746);
                graphics.DrawString("acte8_ik_nb", arial10, noir, 1285, 1743);
                graphics.DrawString("acte8_ik_montant", arial10, noir, 1359, 1743);
                graphics.DrawString("acte8_dd", arial10, noir, 1480, 1743);

                graphics.DrawString("acte9_date", arial10, noir, 150, 1785);
                graphics.DrawString("acte9_code", arial10, noir, 400, 1785);
                graphics.DrawString("acte9_lib", arial10, noir, 650, 1785);
                graphics.DrawString("acte9_montant", arial10, noir, 950, 1785);
                graphics.DrawString("acte9_dep", courrier8, noir, 1167, 1788);
                graphics.DrawString("acte9_ifd", courrier8, noir, 1214, 1788);
                graphics.DrawString("acte9_ik_nb", arial10, noir, 1285, 1785);
                graphics.DrawString("acte9_ik_montant", arial10, noir, 1359, 1785);
                graphics.DrawString("acte9_dd", arial10, noir, 1480, 1785);

                graphics.DrawString("acte10_date", arial10, noir, 150, 1828);
                graphics.DrawString("acte10_code", arial10, noir, 400, 1828);
                graphics.DrawString("acte10_lib", arial10, noir, 650, 1828);
                graphics.DrawString("acte10_montant", arial10, noir, 950, 1828);
                graphics.DrawString("acte10_dep", courrier8, noir, 1167, 1831);
                graphics.DrawString("acte10_ifd", courrier8, noir, 1214, 1831);
                graphics.DrawString("acte10_ik_nb", arial10, noir, 1285, 1828);
                graphics.DrawString("acte10_ik_montant", arial10, noir, 1359, 1828);
                graphics.DrawString("acte10_dd", arial10, noir, 1480, 1828);

                graphics.DrawString("acte11_date", arial10, noir, 150, 1870);
                graphics.DrawString("acte11_code", arial10, noir, 400, 1870);
                graphics.DrawString("acte11_lib", arial10, noir, 650, 1870);
                graphics.DrawString("acte11_montant", arial10, noir, 950, 1870);
                graphics.DrawString("acte11_dep", courrier8, noir, 1167, 1873);
                graphics.DrawString("acte11_ifd", courrier8, noir, 1214, 1873);
                graphics.DrawString("acte11_ik_nb", arial10, noir, 1285, 1870);
                graphics.DrawString("acte11_ik_montant", arial10, noir, 1359, 1870);
                graphics.DrawString("acte11_dd", arial10, noir, 1480, 1870);

                // acte12 at y 1913 is the lowest act label. Because all twelve rows are labelled
                // at once, this branch shows the tightest spacing the form receives.
                graphics.DrawString("acte12_date", arial10, noir, 150, 1913);
                graphics.DrawString("acte12_code", arial10, noir, 400, 1913);
                graphics.DrawString("acte12_lib", arial10, noir, 650, 1913);
                graphics.DrawString("acte12_montant", arial10, noir, 950, 1913);
                graphics.DrawString("acte12_dep", courrier8, noir, 1167, 1916);
                graphics.DrawString("acte12_ifd", courrier8, noir, 1214, 1916);
                graphics.DrawString("acte12_ik_nb", arial10, noir, 1285, 1913);
                graphics.DrawString("acte12_ik_montant", arial10, noir, 1359, 1913);
                graphics.DrawString("acte12_dd", arial10, noir, 1480, 1913);
            }
            /// Calcul montant
            graphics.DrawString("montant_total", arial8, noir, 150, 1990);
            // montant_detail sits 20 pixels under montant_total in the same small font, as in the
            // filling code.
            graphics.DrawString("montant_detail", arial8, noir, 150, 2010);
            // Only page 1's subtotal key is shown here, because this layout always represents a
            // single page.
            graphics.DrawString("montant_partiel_page1", arial12, noir, 850, 1990);
            // In real output this position holds "Page n/N".
            graphics.DrawString("page", arial12, noir, 1285, 1990);

            /// Partie AU Montant Payé
            graphics.DrawString("amo", arial12, noir, 670, 2050);
            // amo and amc sit on one row at y 2050, as in the filling code.
            graphics.DrawString("amc", arial12, noir, 1439, 2050);
            /// Mutuelle choisi
            graphics.DrawString("mut_nom", arial8, noir, 793, 2090);

            /// Partie AS
            /// Signature du professionnel de santé
            graphics.DrawString("signature_ps", arial12, noir, 360, 2130);
            // In real output, signature_ps is an image whose top-left corner is where that label
            // starts. The label therefore shows only where the image begins, not its size, which
            // depends on the image's pixels at 200 dpi.
            graphics.DrawString("ids", arial12, noir, 1439, 2150);

            // The Graphics is released before returning, and the drawn labels remain in the
            // bitmap.
            graphics.Dispose();
            // As with the filling overload, the returned bitmap keeps the template file open until
            // the caller disposes it.
            return bm;
        }
    }
}
