/*
 * Defines APIData as a UserData subtype that adds no members of its own.
 */
namespace Garsaza.CustomerPortal.Storage.EF.Model
{
    public class APIData : UserData
    {
        public APIData() : base() {
        }
    }
}
