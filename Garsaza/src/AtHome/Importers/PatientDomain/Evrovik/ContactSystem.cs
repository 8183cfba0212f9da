namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    /// <summary>
    /// Kind of a patient contact.
    /// </summary>
    public enum ContactSystem
    {
        Tel = 0,
        Email = 1
    }
}
