namespace Garsaza.AtHome.Business.ReferentialDomain
{
    /// <summary>
    /// Sex as kept in the referential; SexeIdsExtender maps it onto the import service's codes.
    /// </summary>
    public enum SexeIds
    {
        Inconnu = 0,
        Masculin = 1,
        Feminin = 2
    }
}
