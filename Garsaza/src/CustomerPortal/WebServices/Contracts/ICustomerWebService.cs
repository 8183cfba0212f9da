using System.ServiceModel;
using Garsaza.CustomerPortal.Web.Models;

namespace Garsaza.CustomerPortal.WebServices.Contracts
{
    /// <summary>
    /// Customer portal SOAP service (CustomerWebService.svc).
    /// </summary>
    [ServiceContract]
    public interface ICustomerWebService
    {
        /// <summary>
        /// The customer with its modules, or null when the code is unknown.
        /// </summary>
        [OperationContract]
        CustomerDTO_V1 GetCustomerByUniqueCode(string uniqueCode);
    }
}
