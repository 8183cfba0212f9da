namespace Garsaza.AtHome.MedicalDomain.IO.Enum
{
    /// <summary>
    /// Time of day of a dose.
    /// </summary>
    public enum Moment
    {
        Matin = 0,
        Midi = 1,
        Soir = 2,
        Coucher = 3
    }
}
