namespace Garsaza.CustomerPortal.Storage.EF.Model
{
    /// <summary>
    /// A customer's account; APIData is the API kind.
    /// </summary>
    public class UserData
    {
    }
}
