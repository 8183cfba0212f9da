using System;
using System.Runtime.InteropServices;
using WIA;

namespace LibScan
{
    public partial class ADFScan
    {
        /// <summary>
        /// Scan item properties: their range starts 3 * 1024 above DPS, at 6146.
        /// </summary>
        private class WIA_IPS
        {
            public const uint WIA_IPS_FIRST = WIA_PROPERTIES.WIA_DPS_FIRST + 3 * WIA_PROPERTIES.WIA_RESERVED_FOR_NEW_PROPS;
            public const uint WIA_IPS_CUR_INTENT = WIA_IPS_FIRST;
            public const uint WIA_IPS_XRES = WIA_IPS_FIRST + 1;
            public const uint WIA_IPS_YRES = WIA_IPS_FIRST + 2;
        }

        /// <summary>
        /// Connects to the device, sets the item's colour intent and resolution, then transfers
        /// one page after another while the feeder is selected and reports FEED_READY. An empty
        /// feeder ends the scan; any other WIA error becomes an ExceptionWIA.
        /// </summary>
        private void Scan(string deviceId, ScanColor color, int dotsperinch)
        {
            try
            {
                Device device = new DeviceManager().DeviceInfos[deviceId].Connect();
                Item item = device.Items[1];
                SetProprieteWIA(item.Properties, WIA_IPS.WIA_IPS_CUR_INTENT, (int)color);
                SetProprieteWIA(item.Properties, WIA_IPS.WIA_IPS_XRES, dotsperinch);
                SetProprieteWIA(item.Properties, WIA_IPS.WIA_IPS_YRES, dotsperinch);

                bool pageSuivante = true;
                while (pageSuivante)
                {
                    ImageFile image = (ImageFile)item.Transfer(FormatID.wiaFormatPNG);
                    if (Scanning != null)
                    {
                        Scanning(this, new WiaImageEventArgs(image));
                    }
                    pageSuivante = (GetProprieteWIA(device.Properties, WIA_PROPERTIES.WIA_DPS_DOCUMENT_HANDLING_SELECT) & WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER) != 0
                        && (GetProprieteWIA(device.Properties, WIA_PROPERTIES.WIA_DPS_DOCUMENT_HANDLING_STATUS) & WIA_DPS_DOCUMENT_HANDLING_STATUS.FEED_READY) != 0;
                }
            }
            catch (COMException ex)
            {
                if ((uint)ex.ErrorCode != WIA_ERRORS.WIA_ERROR_PAPER_EMPTY)
                {
                    throw new ExceptionWIA((CodeErreurWIA)ex.ErrorCode);
                }
            }
            if (ScanComplete != null)
            {
                ScanComplete(this, EventArgs.Empty);
            }
        }

        private static void SetProprieteWIA(Properties proprietes, uint id, object valeur)
        {
            foreach (Property propriete in proprietes)
            {
                if (propriete.PropertyID == id)
                {
                    propriete.set_Value(ref valeur);
                }
            }
        }

        /// <summary>
        /// 0 when the device does not have the property.
        /// </summary>
        private static uint GetProprieteWIA(Properties proprietes, uint id)
        {
            foreach (Property propriete in proprietes)
            {
                if (propriete.PropertyID == id)
                {
                    return Convert.ToUInt32(propriete.get_Value());
                }
            }
            return 0;
        }
    }
}
