namespace Garsaza.AtHome.MedicalDomain.IO.Enum
{
    /// <summary>
    /// State of a dose: planned and not yet reported, given, or not given.
    /// </summary>
    public enum EtatPrise
    {
        NonRenseignee = 0,
        Administree = 1,
        NonAdministree = 2
    }
}
