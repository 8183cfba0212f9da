/*
 * Defines the public surface of a document-feeder scanner. BeginScan hands the device id, color
 * mode and resolution to Scan, and callers receive results through the Scanning and ScanComplete
 * events. The nested private classes hold the WIA property IDs, flag values and one error code as
 * uint constants.
 */
using System;
using WIA;
using System.Windows.Forms;

namespace LibScan
{
    /// <summary>
    /// Carries one scanned WIA ImageFile to Scanning handlers; the private setter means only the
    /// constructor assigns it.
    /// </summary>
    public class WiaImageEventArgs : EventArgs
    {
        public ImageFile ScannedImage { get; private set; }
        public WiaImageEventArgs(ImageFile img)
        {
            ScannedImage = img;
        }
    }

    public partial class ADFScan
    {
        /// <summary>
        /// Event to trigger when an image has been successfully scanned. 
        /// This will give you the Image
        /// </summary>
        public event EventHandler<WiaImageEventArgs> Scanning;

        /// <summary>
        /// Event will be triggered when all paper has been scanned. 
        /// </summary>
        public event EventHandler ScanComplete;

        public void BeginScan(string deviceId, ScanColor color, int dotsperinch)
        {
            // The arguments pass through unchanged, so deviceId and dotsperinch are not checked
            // here.
            this.Scan(deviceId, color, dotsperinch);
        }

        private class WIA_DPS_DOCUMENT_HANDLING_STATUS
        {
            public const uint FEED_READY = 0x00000001;
        }

        private class WIA_PROPERTIES
        {
            public const uint WIA_RESERVED_FOR_NEW_PROPS = 1024;
            public const uint WIA_DIP_FIRST = 2;
            /// <summary>
            /// Each base is 1024 above the previous one: DPA = 1024 + 2 = 1026, DPC = 2050 and DPS
            /// = 3074. That makes handling status 3087, handling select 3088 and page size 3097.
            /// </summary>
            public const uint WIA_DPA_FIRST = WIA_RESERVED_FOR_NEW_PROPS + WIA_DIP_FIRST;
            public const uint WIA_DPC_FIRST = WIA_RESERVED_FOR_NEW_PROPS + WIA_DPA_FIRST;
            public const uint WIA_DPS_FIRST = WIA_RESERVED_FOR_NEW_PROPS + WIA_DPC_FIRST;
            public const uint WIA_DPS_DOCUMENT_HANDLING_STATUS = WIA_DPS_FIRST + 13;
            public const uint WIA_DPS_DOCUMENT_HANDLING_SELECT = WIA_DPS_FIRST + 14;
            public const uint WIA_DPS_PAGESIZE = WIA_DPS_FIRST + 23;
        }

        private class WIA_DPS_DOCUMENT_HANDLING_SELECT
        {
            /// <summary>
            /// FEEDER and FLATBED sit on separate bits, so a bitwise OR can combine them in one
            /// value.
            /// </summary>
            public const uint FEEDER = 0x00000001;
            public const uint FLATBED = 0x00000002;
        }

        private class WIA_ERRORS
        {
            public const uint BASE_VAL_WIA_ERROR = 0x80210000;
            // WIA_ERROR_PAPER_EMPTY             (BASE_VAL_WIA_ERROR + 3)
            public const uint WIA_ERROR_PAPER_EMPTY = 0x80210003;
        }
    }
}
