// Stand-in for the WIA automation library (Windows Image Acquisition, wiaaut.dll, reached through
// its interop assembly Interop.WIA), which does not exist here. A plain managed scanner: it serves
// the scanners given to Scanners.Brancher, each with a document feeder holding a stack of pages
// (image files, or pages drawn at start). Only the WIA objects and members that LibScan calls are
// here, under their WIA automation names; WIA errors are raised as COMException with their HRESULT.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WIA
{
    /// <summary>
    /// The scanners the stand-in serves, by device id, each with the pages left in its feeder.
    /// </summary>
    public static class Scanners
    {
        internal const int WIA_ERROR_PAPER_EMPTY = unchecked((int)0x80210003);
        internal const int WIA_S_NO_DEVICE_AVAILABLE = unchecked((int)0x80210015);

        internal static readonly Dictionary<string, Queue<Bitmap>> s_Chargeurs = new Dictionary<string, Queue<Bitmap>>();

        /// <summary>
        /// Plugs a scanner whose feeder holds these image files, the first file on top.
        /// </summary>
        public static void Brancher(string deviceId, params string[] fichiers)
        {
            var pages = new Queue<Bitmap>();
            foreach (string fichier in fichiers)
            {
                using (Image image = Image.FromFile(fichier))
                {
                    var page = new Bitmap(image);
                    page.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                    pages.Enqueue(page);
                }
            }
            s_Chargeurs[deviceId] = pages;
        }

        /// <summary>
        /// Plugs a scanner whose feeder holds nombrePages A4 pages drawn now (100 dpi), each
        /// showing its number.
        /// </summary>
        public static void Brancher(string deviceId, int nombrePages)
        {
            var pages = new Queue<Bitmap>();
            for (int i = 1; i <= nombrePages; i++)
            {
                var page = new Bitmap(827, 1169, PixelFormat.Format24bppRgb);
                page.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(page))
                using (var police = new Font(FontFamily.GenericSansSerif, 40))
                {
                    g.Clear(Color.White);
                    g.DrawRectangle(Pens.Black, 50, 50, 727, 1069);
                    g.DrawString("Page " + i + " / " + nombrePages, police, Brushes.Black, 100, 100);
                }
                pages.Enqueue(page);
            }
            s_Chargeurs[deviceId] = pages;
        }
    }

    public class DeviceManager
    {
        public DeviceInfos DeviceInfos
        {
            get { return new DeviceInfos(); }
        }
    }

    public class DeviceInfos
    {
        /// <summary>
        /// The scanner of this device id; an id that no scanner has gives WIA_S_NO_DEVICE_AVAILABLE.
        /// </summary>
        public DeviceInfo this[object Index]
        {
            get
            {
                string id = Convert.ToString(Index);
                if (!Scanners.s_Chargeurs.ContainsKey(id))
                {
                    throw new COMException("No WIA device " + id, Scanners.WIA_S_NO_DEVICE_AVAILABLE);
                }
                return new DeviceInfo(id);
            }
        }
    }

    public class DeviceInfo
    {
        internal DeviceInfo(string id)
        {
            DeviceID = id;
        }

        public string DeviceID { get; private set; }

        public Device Connect()
        {
            return new Device(Scanners.s_Chargeurs[DeviceID]);
        }
    }

    public class Device
    {
        const int WIA_DPS_DOCUMENT_HANDLING_STATUS = 3087;
        const int WIA_DPS_DOCUMENT_HANDLING_SELECT = 3088;
        const int FEED_READY = 1;
        const int FEEDER = 1;

        private readonly Queue<Bitmap> m_Pages;
        private readonly Property m_Statut = new Property(WIA_DPS_DOCUMENT_HANDLING_STATUS, 0);
        private readonly Properties m_Proprietes;
        private readonly Items m_Items;

        internal Device(Queue<Bitmap> pages)
        {
            m_Pages = pages;
            m_Proprietes = new Properties(m_Statut, new Property(WIA_DPS_DOCUMENT_HANDLING_SELECT, FEEDER));
            m_Items = new Items(new Item(pages));
        }

        /// <summary>
        /// The feeder reports FEED_READY while pages are left in it.
        /// </summary>
        public Properties Properties
        {
            get
            {
                object statut = m_Pages.Count > 0 ? FEED_READY : 0;
                m_Statut.set_Value(ref statut);
                return m_Proprietes;
            }
        }

        public Items Items
        {
            get { return m_Items; }
        }
    }

    public class Items
    {
        private readonly Item[] m_Items;

        internal Items(params Item[] items)
        {
            m_Items = items;
        }

        /// <summary>
        /// Numbered from 1, as in WIA.
        /// </summary>
        public Item this[int Index]
        {
            get { return m_Items[Index - 1]; }
        }
    }

    /// <summary>
    /// The feeder's scan item: each Transfer takes the top page, scanned at the item's intent and
    /// resolution, and gives it as an ImageFile in the format asked for.
    /// </summary>
    public class Item
    {
        const int WIA_IPS_CUR_INTENT = 6146;
        const int WIA_IPS_XRES = 6147;
        const int WIA_IPS_YRES = 6148;
        const int WIA_INTENT_IMAGE_TYPE_GRAYSCALE = 2;
        const int WIA_INTENT_IMAGE_TYPE_TEXT = 4;

        private readonly Queue<Bitmap> m_Pages;
        private readonly Properties m_Proprietes = new Properties(
            new Property(WIA_IPS_CUR_INTENT, 1),
            new Property(WIA_IPS_XRES, 100),
            new Property(WIA_IPS_YRES, 100));

        internal Item(Queue<Bitmap> pages)
        {
            m_Pages = pages;
        }

        public Properties Properties
        {
            get { return m_Proprietes; }
        }

        public object Transfer(string FormatID)
        {
            if (m_Pages.Count == 0)
            {
                throw new COMException("Paper empty", Scanners.WIA_ERROR_PAPER_EMPTY);
            }
            ImageFormat format = Format(FormatID);
            int intention = Convert.ToInt32(m_Proprietes.Valeur(WIA_IPS_CUR_INTENT));
            int dpiX = Convert.ToInt32(m_Proprietes.Valeur(WIA_IPS_XRES));
            int dpiY = Convert.ToInt32(m_Proprietes.Valeur(WIA_IPS_YRES));

            using (Bitmap page = m_Pages.Dequeue())
            {
                int largeur = (int)Math.Round(page.Width * dpiX / page.HorizontalResolution);
                int hauteur = (int)Math.Round(page.Height * dpiY / page.VerticalResolution);
                using (var image = new Bitmap(largeur, hauteur, PixelFormat.Format24bppRgb))
                {
                    image.SetResolution(dpiX, dpiY);
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        g.DrawImage(page, 0, 0, largeur, hauteur);
                    }
                    if ((intention & (WIA_INTENT_IMAGE_TYPE_GRAYSCALE | WIA_INTENT_IMAGE_TYPE_TEXT)) != 0)
                    {
                        Desaturer(image, (intention & WIA_INTENT_IMAGE_TYPE_TEXT) != 0);
                    }
                    using (var flux = new MemoryStream())
                    {
                        image.Save(flux, format);
                        return new ImageFile(flux.ToArray(), format);
                    }
                }
            }
        }

        /// <summary>
        /// WIA format ids are the GDI+ image format GUIDs.
        /// </summary>
        private static ImageFormat Format(string FormatID)
        {
            Guid guid = new Guid(FormatID);
            foreach (ImageFormat format in new[] { ImageFormat.Bmp, ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Tiff, ImageFormat.Gif })
            {
                if (format.Guid == guid)
                {
                    return format;
                }
            }
            throw new COMException("Unsupported format " + FormatID, unchecked((int)0x80070057));
        }

        /// <summary>
        /// Gray shades, or only black and white for text.
        /// </summary>
        private static void Desaturer(Bitmap image, bool noirEtBlanc)
        {
            var zone = new Rectangle(0, 0, image.Width, image.Height);
            BitmapData donnees = image.LockBits(zone, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte[] octets = new byte[donnees.Stride * image.Height];
            Marshal.Copy(donnees.Scan0, octets, 0, octets.Length);
            for (int y = 0; y < image.Height; y++)
            {
                for (int i = y * donnees.Stride; i < y * donnees.Stride + image.Width * 3; i += 3)
                {
                    int gris = (octets[i] * 114 + octets[i + 1] * 587 + octets[i + 2] * 299) / 1000;
                    if (noirEtBlanc)
                    {
                        gris = gris < 128 ? 0 : 255;
                    }
                    octets[i] = octets[i + 1] = octets[i + 2] = (byte)gris;
                }
            }
            Marshal.Copy(octets, 0, donnees.Scan0, octets.Length);
            image.UnlockBits(donnees);
        }
    }

    public class Properties : IEnumerable
    {
        private readonly List<Property> m_Proprietes;

        internal Properties(params Property[] proprietes)
        {
            m_Proprietes = new List<Property>(proprietes);
        }

        internal object Valeur(int PropertyID)
        {
            return m_Proprietes.Find(p => p.PropertyID == PropertyID).get_Value();
        }

        public IEnumerator GetEnumerator()
        {
            return m_Proprietes.GetEnumerator();
        }
    }

    public class Property
    {
        private object m_Valeur;

        internal Property(int id, object valeur)
        {
            PropertyID = id;
            m_Valeur = valeur;
        }

        public int PropertyID { get; private set; }

        public object get_Value()
        {
            return m_Valeur;
        }

        public void set_Value(ref object Value)
        {
            m_Valeur = Value;
        }
    }

    /// <summary>
    /// A scanned page, in the format it was transferred in.
    /// </summary>
    public class ImageFile
    {
        private readonly byte[] m_Octets;

        internal ImageFile(byte[] octets, ImageFormat format)
        {
            m_Octets = octets;
            FileExtension = format.Equals(ImageFormat.Jpeg) ? "jpg" : format.Equals(ImageFormat.Tiff) ? "tif" : format.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Without the dot, e.g. "png".
        /// </summary>
        public string FileExtension { get; private set; }

        public void SaveFile(string Filename)
        {
            File.WriteAllBytes(Filename, m_Octets);
        }
    }
}
