namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    /// <summary>
    /// Title of a patient; the numbers are the ids CiviliteExtender.ParseFromId reads.
    /// </summary>
    public enum Civilite
    {
        Inconnu = 0,
        Mr = 1,
        Mme = 2,
        Mlle = 3
    }
}
