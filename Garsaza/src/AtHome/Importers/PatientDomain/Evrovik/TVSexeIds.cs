namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    /// <summary>
    /// Sex codes of the import service; UN when not known.
    /// </summary>
    public enum TVSexeIds
    {
        UN = 0,
        M = 1,
        F = 2
    }
}
