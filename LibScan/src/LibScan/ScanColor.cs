namespace LibScan
{
    //https://msdn.microsoft.com/en-us/library/windows/desktop/ms630445(v=vs.85).aspx
    //Color format, values in hex are for MSB only. For deeper value, 
    //always apply to bit depth (for example, WIA_IPA_DEPTH = 16,
    //WIA_IPA_CHANNELS_PER_PIXEL = 1,and WIA_IPA_COLOR_PROFILE = WIA_COLOR_GRAYSCALE).
    public enum ScanColor
    {
        /// <summary>
        /// The enum values 1, 2 and 4 are the low bits of the WIA data types in the comments, for
        /// example Gray 0x00020002 has low word 2; keep them distinct single bits.
        /// </summary>
        Color  /*0x00010001: Pixel is represented by an RGB value.*/ = 1 ,
        Gray /*0x00020002: Pixel is represented by a gray shade between white 
           and black. Usually represented by a 2 bytes per channel.*/ = 2,
        BlackWhite /*0x00040004: Pixel is represented by a black value if the 
             bit is set to 1, or a white value if the bit is set to 0.*/ = 4
    }
}
