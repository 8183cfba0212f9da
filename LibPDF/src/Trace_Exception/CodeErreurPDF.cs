namespace LibPDF.Trace_Exception
{
    /// <summary>
    /// Error codes stored as short: 0 means success and every error is negative.
    /// </summary>
    public enum CodeErreurPDF : short
    {
        SUCCES = 0,
        SIGNATURE_INTROUVABLE = -1,
    }
}
