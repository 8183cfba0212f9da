using System;
using System.Runtime.InteropServices;

namespace WIA
{
    /// <summary>
    /// Predefined WIA image format GUIDs, defining the format sent to the requesting application
    /// </summary>
    [Guid("9090D2F0-250B-45BF-AC03-5F8225AFA1F0")]
    abstract class FormatID
    {
        /// <summary>
        /// Specifies the bitmap (BMP) format for the scanned image
        /// </summary>
        public const string wiaFormatBMP = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Specifies the graphics interchange format (GIF) for the scanned image
        /// </summary>
        public const string wiaFormatGIF = "{B96B3CB0-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Specifies the joint photographic experts group (JPEG) format for the scanned image
        /// </summary>
        public const string wiaFormatJPEG = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Specifies the portable network graphics (PNG) format for the scanned image
        /// </summary>
        public const string wiaFormatPNG = "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Specifies the tagged image file format (TIFF) for the scanned image
        /// </summary>
        public const string wiaFormatTIFF = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";
    }
}
